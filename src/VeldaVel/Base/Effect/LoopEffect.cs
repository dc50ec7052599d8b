/*
 * Drives a three-stage effect (begin clip, then loop, then end) and reports itself over once the
 * end stage finishes. OnBinded plays "begin". Each Update pins the effect to its position
 * provider, and when the timer set by PlayAnim passes, it moves begin to loop or end to ended. The
 * loop stage lasts until Stop or ToEndEffect. PlayAnim sets the timer from the clip's length, to
 * zero when the clip is missing, or to fixed waits when there is no Animation component.
 * spoCleanup resets the stage, the timer and the provider so a pooled instance starts fresh.
 */
using UnityEngine;

namespace VeldaVel.Base.Effect
{
    public class LoopEffect : BaseEffectAnimationable
    {
        private const string strAnimBegin = "begin";
        private const string strAnimLoop = "loop";
        const string strAnimEnd = "end";

        public IPosProvider pos = null;

        /// <summary>
        /// Absolute Time.time at which the current stage may advance. It is 0 when the requested
        /// clip is missing, which lets the stage advance at once.
        /// </summary>
        private float m_fTimeToNextState = 0.0f;
        private enumLEStatus m_status = enumLEStatus.status_begin;

        public LoopEffect()
        {
        }

        public override void spoCleanup()
        {
            m_status = enumLEStatus.status_begin;
            m_fTimeToNextState = 0f;
            base.spoCleanup();
            pos = null;
        }

        public override Vector3 GetStartPos()
        {
            if (pos == null)
                return Vector3.zero;

            return pos.GetPos();
        }

        #region IEffect接口
        public override void OnBinded()
        {
            this.PlayAnim(strAnimBegin);
        }

        public override bool IsOver()
        {
            return m_status == enumLEStatus.status_ended;
        }

        public override void Stop(bool bForce)
        {
            this.ToEndEffect(bForce);
        }

        bool CanDelayEnd()
        {
            // An effect not loaded yet ends at once. Without an Animation the end stage lasts a
            // fixed time while the particles die out; with one it needs an "end" clip.
            return m_effect != null && (m_animation == null || m_animation.GetClip(strAnimEnd) != null);
        }
        /// <summary>
        /// 收尾循环特效，播放一定时间后再移除
        /// </summary>
        public void ToEndEffect(bool bForce = false)
        {
            //指定end动画后，就顺播，然后停止所有粒子节点即为结束
            if (!bForce && this.CanDelayEnd())
            {
                // The stage is set before PlayAnim because, without an Animation, PlayAnim picks
                // its wait from the current stage, and the end stage gets 3 seconds.
                m_status = enumLEStatus.status_end;
                this.PlayAnim(strAnimEnd);

                // Particles stop at the start of the end stage, so they die out while the end clip
                // or fixed wait runs.
                this.StopAllParticle();

                //如果终结状态时间为0，直接结束
                if (m_fTimeToNextState == 0.0f)
                {
                    m_status = enumLEStatus.status_ended;
                }
            }
            else
            {
                // Forced or undelayable ends skip the end clip and finish at once, so IsOver is
                // true on the next check.
                m_fTimeToNextState = 0.0f;
                m_status = enumLEStatus.status_ended;
            }
        }

        /// <summary>
        /// Acts only when an effect object exists, with or without an Animation component.
        /// </summary>
        void StopAllParticle()
        {
            if (this.m_effect == null)
                return;
            EffectManager.StopAllParticle(m_effect);
        }

        private void PlayAnim(string strAnim)
        {
            if (m_animation == null)
            {
                //无动画时按固定时长切换状态
                if (m_status == enumLEStatus.status_loop)
                    m_fTimeToNextState = Time.time + 99.0f;
                else
                    m_fTimeToNextState = Time.time + 3.0f;

                return;
            }

            AnimationClip clip = m_animation.GetClip(strAnim);
            if (clip == null)
            {
                // A missing clip gives 0, so the begin stage moves to loop on the next Update.
                m_fTimeToNextState = 0.0f;
                return;
            }

            m_fTimeToNextState = Time.time + clip.length;
            m_animation.Play(strAnim);
        }
        #endregion

        public override void Update()
        {
            if (m_effect == null)
                return;

            //绑定位置
            if (pos != null)
            {
                // Position follows the provider every frame in every stage, including end, before
                // the stage check runs.
                m_effect.transform.position = pos.GetPos();
                if (pos.NeedUpdateRot())
                {
                    m_effect.transform.rotation = pos.GetRot();
                }
            }

            switch (m_status)
            {
                case enumLEStatus.status_begin:
                    {
                        // Once begin's time passes, the loop clip starts. PlayAnim then sets a new
                        // timer, which the loop case does not read.
                        if (Time.time >= m_fTimeToNextState)
                        {
                            m_status = enumLEStatus.status_loop;
                            this.PlayAnim(strAnimLoop);
                        }
                    }
                    break;
                case enumLEStatus.status_loop:
                    break;
                case enumLEStatus.status_end:
                    {
                        if (Time.time >= m_fTimeToNextState)
                        {
                            m_status = enumLEStatus.status_ended;
                        }
                    }
                    break;
            }
        }
    }
}
