/*
 * Keeps one shared list of game characters and answers range queries over it. Callers register and
 * unregister characters with AddChar and RemoveChar. Each search scans the whole list and returns
 * a new array of matches. The fan search first runs the cylinder search, then filters that result
 * by angle around the centre character's facing. FindEnemyComparer can be passed as the filter to
 * keep only living characters on the other side.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CharacterManager
{
    /// <summary>
    /// Filter called as compare(centre, candidate); returning false drops the candidate.
    /// </summary>
    public delegate bool GameCharComparer(GameChar c1, GameChar c2);

    /// <summary>
    /// List.Add keeps duplicates, so a character added twice shows up twice in every search, and
    /// RemoveChar takes out only one copy.
    /// </summary>
    protected List<GameChar> m_listChar = new List<GameChar>();

    /// <summary>
    /// 添加角色
    /// </summary>
    public void AddChar(GameChar c)
    {
        m_listChar.Add(c);
    }

    /// <summary>
    /// 删除角色
    /// </summary>
    /// <param name="c"></param>
    public void RemoveChar(GameChar c)
    {
        m_listChar.Remove(c);
    }

    /// <summary>
    /// 寻找敌人的比较
    /// </summary>
    /// <param name="c1"></param>
    /// <param name="c2"></param>
    /// <returns></returns>
    public static bool FindEnemyComparer(GameChar c1, GameChar c2)
    {
        return c1.GetFightCtrl().GetSide() != c2.GetFightCtrl().GetSide()
            && !c2.GetFightCtrl().IsDead();
    }

    /// <summary>
    /// 寻找指定范围内 目标
    /// </summary>
    /// <param name="vCenter"></param>
    /// <param name="fRadius"></param>
    /// <returns></returns>
    public GameChar[] SearchTargets(Vector3 vCenter, float fRadius)
    {
        List<GameChar> lst = new List<GameChar>();
        int i;
        for (i = 0; i < m_listChar.Count; i++)
        {
            GameChar c = m_listChar[i];
            Vector3 v = c.transform.position - vCenter;
            // Height is ignored, so the test is an endless vertical cylinder, and a point at
            // exactly fRadius is kept. Example: centre (0,0,0) and a character at (3,9,4) give a
            // horizontal distance of 5, which is kept for fRadius 5.
            v.y = 0;
            if (v.magnitude > fRadius)
            {
                continue;
            }
            lst.Add(c);
        }
        return lst.ToArray();
    }

    /// <summary>
    /// 寻找指定范围内 目标
    /// </summary>
    /// <param name="cCenter"> 中心的人  </param>
    /// <param name="vCenter"> config范围起点 </param>
    /// <param name="fRadiusHori">配置的水平范围 </param>
    /// <param name="fHeightVert"> 配置的垂直范围</param>
    /// <param name="compare"> 回调函数</param>
    /// <returns></returns>
    public GameChar[] SearchTargets(GameChar cCenter, Vector3 vCenter, float fRadiusHori, float fHeightVert,
        GameCharComparer compare = null)
    {
        List<GameChar> lst = new List<GameChar>();
        int i;
        for (i = 0; i < m_listChar.Count; i++)
        {
            GameChar c = m_listChar[i];
            // The centre character itself is never returned. When a filter is given, it runs
            // before the distance tests.
            if (c == cCenter)
            {
                continue;
            }
            if ((null != compare) && !compare(cCenter, c))
            {
                continue;
            }
            Vector3 v = c.transform.position - vCenter;
            // Keeps only a vertical band of fHeightVert above and below vCenter, bounds included;
            // the horizontal test then works as in the first overload.
            if (v.y > fHeightVert || v.y < -fHeightVert)
            {
                continue;
            }
            v.y = 0;
            if (v.magnitude > fRadiusHori)
            {
                continue;
            }
            lst.Add(c);
        }
        return lst.ToArray();
    }

    /// <summary>
    /// 在一扇形范围内查找
    /// </summary>
    /// <param name="cCenter"></param>
    /// <param name="vCenter"></param>
    /// <param name="fRadiusHori"></param>
    /// <param name="fHeightVert"></param>
    /// <param name="fAngle"></param>
    /// <param name="compare"></param>
    /// <returns></returns>
    public GameChar[] SearchTargets_InFan(GameChar cCenter, Vector3 vCenter, float fRadiusHori, float fHeightVert,
        float fAngle, GameCharComparer compare = null)
    {
        // fAngle is the full opening in radians, clamped to 0..2π. The fan is measured from
        // cCenter's position and facing, not from vCenter.
        fAngle = Mathf.Clamp(fAngle, 0.0f, Mathf.PI * 2.0f);
        GameChar[] cNearby = SearchTargets(cCenter, vCenter, fRadiusHori, fHeightVert, compare);
        List<GameChar> lstSearch = new List<GameChar>();
        if (cNearby.Length == 0)
        {
            return lstSearch.ToArray();
        }
        Vector3 v1 = cCenter.transform.forward;
        Vector3 v2;
		GameChar c;
        float fExcludeCos;
        // Both branches give cos(fAngle/2), since -cos(π - x) equals cos x. Example: fAngle π/2
        // gives about 0.707, keeping targets within 45° of forward; fAngle 2π gives -1, keeping
        // all.
        bool fS = (fAngle >= Mathf.PI);
        if (!fS)
        {
            fExcludeCos = Mathf.Cos(fAngle * 0.5f);
        }
        else
        {
            fExcludeCos = -Mathf.Cos(Mathf.PI - fAngle * 0.5f);
        }

        for (int i = 0; i < cNearby.Length; i++)
        {
            c = cNearby[i];
            v2 = c.transform.position - cCenter.transform.position;
            v2.y = 0;
            // A target at the same horizontal spot as cCenter normalizes to zero, so its dot is 0
            // and it is kept only when fAngle is at least π.
            v2.Normalize();
            float fCos = Vector3.Dot(v2, v1);
            if (fCos < fExcludeCos)
            {
                continue;
            }
            lstSearch.Add(c);
        }

        return lstSearch.ToArray();
    }

    #region insance & singleton

    private static CharacterManager s_instance;

    #endregion insance & singleton

    /// <summary>
    /// Created on first read and shared after that.
    /// </summary>
    public static CharacterManager Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = new CharacterManager();
            }
            return s_instance;
        }
    }
}
