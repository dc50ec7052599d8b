/*
 * Drives a character's animation through two players: a SACGameChar that plays clips named by
 * model path, and a NormalAnimController used when that fails or when asked directly. _bNormalAnim
 * records which player took the last request, and _bOnceAnim whether the last SAC clip was a once
 * clip, so IsOnceAnimPlaying asks the right player. Init must run before any play call, and Update
 * forwards each frame to both players.
 */
using System.Text;
using UnityEngine;
using VeldaVel.Struct;

namespace VeldaVel.Anim
{
    /// <summary>
    /// superanimController的封装类
    /// </summary>
    public class SuperAnimController
    {
        private GameChar _char;
        private bool _bOnceAnim = false;
        private SACGameChar _sac = new SACGameChar();
        private bool _bNormalAnim = false;
        private NormalAnimController _normal = new NormalAnimController();
        public SuperAnimController()
        {
        }

        /// <summary>
        /// 初始化
        /// </summary>
        public void Init(GameChar c)
        {
            _char = c;
            // The SAC player receives the shared event handler before the character is set.
            _sac.Init(Singleton<SAnimEventHandler>.It.GetHandler());
            _sac.SetGameChar(c);
            _normal.Init(c.GetAnimation());
            _bNormalAnim = false;
        }

        public void Clear()
        {
            // Drops both players, so no method may be called on this instance afterwards.
            _char = null;
            _sac = null;
            _normal.Clear();
            _normal = null;
        }

        /// <summary>
        /// 根据人名组装完整动画名
        /// </summary>
        /// <param name="anim"></param>
        /// <returns></returns>
        private string MakeAnimName(string anim)
        {
            StringBuilder sb = new StringBuilder(200);
            // Example: strModelName hero and anim run give models/hero/run.
            sb.AppendFormat("models/{0}/{1}", _char.strModelName, anim);
            return sb.ToString();
        }

        /// <summary>
        ///  播放炫酷出招动画
        /// </summary>
        /// <param name="anim"></param>
        /// <param name="fTime"></param>
        public void PlaySuperAnim(string anim, float fTime)
        {
            // The name takes the model path, as in implPlayAnim; a started anim is the once anim.
            if (_sac.PlayAnim(MakeAnimName(anim), false))
            {
                _bOnceAnim = true;
                _bNormalAnim = false;
            }
        }

        /// <summary>
        /// 播放简单普通动画
        /// </summary>
        /// <param name="anim"></param>
        public void SimplePlayAnim(string anim, float fTime)
        {
            _normal.PlayAnim(anim, fTime);
            _bNormalAnim = true;
        }

        /// <summary>
        /// sac通知播放动画
        /// </summary>
        /// <param name="anim"></param>
        /// <param name="fTime"></param>
        public void SAnimCall_PlayAnim(string anim, float fTime)
        {
            // Plays on the normal player but leaves _bNormalAnim unchanged, so IsOnceAnimPlaying
            // still asks the SAC player.
            _normal.PlayAnim(anim, fTime);
        }

        /// <summary>
        /// 播放
        /// </summary>
        /// <param name="anim"></param>
        /// <param name="fTime"></param>
        public void PlayAnim(string anim, float fTime)
        {
            implPlayAnim(anim, fTime, true);
        }

        private void implPlayAnim(string anim, float fTime, bool bOnceAnim = true)
        {
            // The second argument is true for state clips. If SAC cannot play the named clip, the
            // bare name goes to the normal player instead, and any SAC clip is stopped.
            if (!_sac.PlayAnim(MakeAnimName(anim), !bOnceAnim))
            {
                if (bOnceAnim)
                {
                    _normal.PlayAnim(anim, fTime);
                }
                else
                {
                    _normal.PlayStateAnim(anim);
                }
                _bNormalAnim = true;
                _sac.StopAnim();
            }
            else
            {
                _bOnceAnim = bOnceAnim;
                _bNormalAnim = false;
            }
        }

        /// <summary>
        /// 动画是否在播放
        /// </summary>
        /// <returns></returns>
        public bool IsOnceAnimPlaying()
        {
            // When the normal player is in charge, its countdown decides; a SAC state clip never
            // counts as a once clip.
            if (_bNormalAnim)
            {
                return _normal.IsOnceAnimPlaying();
            }
            if (!_bOnceAnim)
            {
                return false;
            }
            return _sac.IsPlaying();
        }

        public void PlayStateAnim(string anim)
        {
            // A state clip never cuts into a running once clip; the request is dropped, not
            // queued.
            if (IsOnceAnimPlaying())
            {
                return;
            }
            implPlayAnim(anim, -1.0f, false);
        }

        /// <summary>
        /// 权利往下放
        /// </summary>
        public void Update()
        {
            _normal.Update();
            _sac.Update();
        }
    }
}
