/// <summary>
/// Keeps one character's combat numbers (side, HP and its cap, attack, defence, range, attack
/// interval and a prepare-attack flag) and applies damage and HP changes to them. Init must be
/// called with the owning GameChar before BeAttack or any HP change, because those paths call back
/// into the owner for the hit notice, the death notice and the "OnHPChanged" event. BeAttack takes
/// the attacker's attack minus this side's defence, clamps the remaining HP at zero and passes it
/// to ChangeHP. ChangeHP fires the event and then calls the owner's OnDead whenever the new HP is
/// zero. OffsetHP clamps into 0..HPMax and lets the caller choose whether reaching zero counts as
/// death.
/// </summary>
public class FightController
{
    //从属
    GameChar m_charOwner;

    //阵营
    private int m_iSide = 0;

    //血量
    int m_iHP = 100;
    int m_iHPMax = 100;

    //攻击力
    int m_iAttack = 30;

    //防御
    int m_iDefend = 0;

    //攻击范围
    float m_fAttackRange = 3;

    //攻击间隔
    float m_fAttackInterval = 3;

    bool m_bPrepareAttack = false;

    public FightController()
    { }


    public int GetSide()
    {
        return m_iSide;
    }

    //设置阵营
    public void SetSide(int iSide)
    {
        m_iSide = iSide;
    }

    public int GetHP()
    {
        return m_iHP;
    }

    public void SetHP(int iHP)
    {
        m_iHP = iHP;
    }

    public void SetHPMax(int iValue)
    {
        m_iHPMax = iValue;
    }

    public int GetHPMax()
    {
        return m_iHPMax;
    }

    //取得攻击力
    public int GetAttack()
    {
        return m_iAttack;
    }

    //设定攻击力
    public void SetAttack(int iValue)
    {
        m_iAttack = iValue;
    }

    //取得防御力
    private int GetDefend()
    {
        return m_iDefend;
    }

    //设置防御力
    void SetDefend(int iValue)
    {
        m_iDefend = iValue;
    }

    //取得攻击范围
    public float GetAttackRange()
    {
        return m_fAttackRange;
    }

    //设置攻击间隔
    public void SetAttackInterval(float fInterval)
    {
        m_fAttackInterval = fInterval;
    }

    //取得攻击间隔
    public float GetAttackInterval()
    {
        return m_fAttackInterval;
    }

    //设置攻击准备
    public void SetPrepareAttack(bool bValue)
    {
        m_bPrepareAttack = bValue;
    }

    //取得攻击准备
    public bool IsPrepareAttack()
    {
        return m_bPrepareAttack;
    }

    //判断是否已经死亡
    public bool IsDead()
    {
        // Death means HP of exactly zero. The damage and offset paths clamp at zero, so they land
        // on that value.
        return (m_iHP == 0);
    }

    //是否为敌军
    public bool IsEnemy(FightController other)
    {

        // Any two different side values are enemies and equal sides are allies, including the
        // default side 0 on both.
        return (GetSide() != other.GetSide());
    }

    #region 从属
    public GameChar GetOwner()
    {
        return m_charOwner;
    }

    //初始化
    public void Init(GameChar charIn)
    {
        m_charOwner = charIn;
    }
    #endregion

    #region 伤害处理
    //受使用技能伤害
    public int BeAttack(FightController attacker)
    {
        // A dead target takes no damage, sends no hit notice and reports 0.
        if (IsDead())
            return 0;

        //计算伤害
        int iDamage = attacker.GetAttack() - GetDefend();
        int iHPRes = m_iHP - iDamage;
        if (iHPRes < 0)
            iHPRes = 0;

        //通知本人被攻击，传入攻击者
        m_charOwner.OnBeAttacked(attacker.GetOwner());

        ChangeHP(iHPRes);


        return iDamage;
    }

    //死亡
    void OnDead()
    {
        m_charOwner.OnDead();
    }

    public void OffsetHP(int iOffset, bool bCheckDead = false)
    {
        int iHP = m_iHP + iOffset;

        if (iHP < 0)
            iHP = 0;

        if (iHP > this.m_iHPMax)
        {
            iHP = this.m_iHPMax;
        }

        // With the flag off, dropping to zero HP updates the value and the event but does not call
        // OnDead.
        if (bCheckDead)
            ChangeHP(iHP);
        else
            ChangeHPNoCheckDead(iHP);
    }

    //血量变更
    public void ChangeHPNoCheckDead(int iHP)
    {
        if (m_iHP != iHP)
        {
            SetHP(iHP);
        }

        // The event fires even when the value did not change, and it carries the current HP and
        // the max.
        this.m_charOwner.eventd.dispatchEvent(new VeldaVel.Events.HEventWithParams("OnHPChanged", m_iHP, m_iHPMax));
    }

    //血量变更
    public void ChangeHP(int iHP)
    {
        ChangeHPNoCheckDead(iHP);

        // This runs after the event, so listeners see zero HP before the owner's death handling
        // starts.
        if (IsDead())
        {
            OnDead();
        }
    }

    #endregion
}
