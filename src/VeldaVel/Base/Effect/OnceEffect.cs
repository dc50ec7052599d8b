/*
 * Plays a single "once" clip on bind and reports itself over when that clip's length has passed,
 * or after a fixed life when there is no clip. IsOver requires the effect to be bound, except
 * after Stop, which marks it over at once whatever time is left. While it is bound and has an
 * effect object and a position provider, Update keeps the effect on the provider's position and,
 * when asked, on its rotation. spoInit clears the forced flag and spoCleanup drops the provider
 * for pooled reuse.
 */
namespace VeldaVel.Base.Effect
{
    public class OnceEffect : BaseEffectAnimationable
    {
        private const string strAnimOnce = "once";
        private const float DEFAULT_LIFE = 5.0f;

        public IPosProvider pos = null;

        /// <summary>
        /// Life in seconds used when there is no Animation, where 0 becomes DEFAULT_LIFE. A missing
        /// "once" clip always uses DEFAULT_LIFE.
        /// </summary>
        public float m_fLife = 0f;

        private float m_fTimeToEnd = 0f;
        //是否被强制结束了
        private bool _bForceOver = false;

        public OnceEffect()
        {
        }

        public override void spoCleanup()
        {
            base.spoCleanup();
            pos = null;
        }

        public override void spoInit()
        {
            base.spoInit();
            _bForceOver = false;
        }

        public override UnityEngine.Vector3 GetStartPos()
        {
            if (pos == null)
                return UnityEngine.Vector3.zero;
            return pos.GetPos();
        }

        public override UnityEngine.Quaternion GetStartRot()
        {
            if (pos == null)
                return UnityEngine.Quaternion.identity;
            return pos.GetRot();
        }

        #region IEffect接口
        public override void OnBinded()
        {
            PlayAnim(strAnimOnce);
        }

        public override bool IsOver()
        {
            if (_bForceOver)
                return true;

            // Example: an effect bound at time 10 with a 1.5 s clip is over from time 11.5.
            return _bBinded && UnityEngine.Time.time >= m_fTimeToEnd;
        }

        public override void Stop(bool bForce)
        {
            _bForceOver = true;
        }
        #endregion

        public override void Update()
        {
            if (!_bBinded)
                return;

            if (pos == null)
                return;

            if (m_effect == null)
                return;

            //绑定位置
            m_effect.transform.position = pos.GetPos();
            if (pos.NeedUpdateRot())
            {
                m_effect.transform.rotation = pos.GetRot();
            }
        }

        private void PlayAnim(string strAnim)
        {
            if (m_animation == null)
            {
                if (m_fLife == 0f)
                {
                    m_fLife = DEFAULT_LIFE;
                }

                m_fTimeToEnd = UnityEngine.Time.time + m_fLife;
                return;
            }

            UnityEngine.AnimationClip clip = m_animation.GetClip(strAnim);
            if (clip == null)
            {
                m_fLife = DEFAULT_LIFE;
                m_fTimeToEnd = UnityEngine.Time.time + m_fLife;
                return;
            }

            m_fTimeToEnd = UnityEngine.Time.time + clip.length;
            m_animation.Play(strAnim);
        }

    }
}
