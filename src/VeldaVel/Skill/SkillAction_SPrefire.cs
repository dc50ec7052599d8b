/*
 * Wind-up skill action: Start plays m_strAnim on the caster and records the start time. Execute,
 * on later calls, sets m_bPrefireHitted once Time.time is at least m_fPrefireTime past that start.
 * For example, a start at 10.0 with a prefire time of 0.5 sets the flag on the first Execute at or
 * after 10.5.
 */
using UnityEngine;

namespace VeldaVel.Skill
{
    /// SingleHitPreFire
    public class SkillAction_SPrefire : BaseSkillAction
    {
        /// Prefire时,播放的动画
        public string m_strAnim;
        /// Prefire持续时间,此时间内预计造成伤害
        public float m_fPrefireTime = 0f;
        float m_fStartTime = 0f;

        bool m_bPrefireHitted = false;

        public SkillAction_SPrefire(  )
        {

        }



        public override void Start( Skill skill )
        {
            GameChar owner = skill.GetChar();
            owner.GetAnimCtrl().PlayAnim( m_strAnim, m_fDuration );
            m_fStartTime = Time.time;
            // Reset here so a pooled or reused action can trigger its wind-up again.
            m_bPrefireHitted = false;
        }

        public override void Execute( Skill skill )
        {
            base.Execute( skill );
            if (!m_bPrefireHitted && Time.time - m_fStartTime >= m_fPrefireTime)
            {
                m_bPrefireHitted = true;
            }
        }
    }
}
