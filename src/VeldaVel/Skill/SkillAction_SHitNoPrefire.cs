/*
 * Single-hit skill action with no wind-up: Start may first play m_strAnim on the caster, then
 * calls DoHit right away in the same call.
 */
using System.Collections.Generic;
using UnityEngine;
using VeldaVel.Base.Effect;

namespace VeldaVel.Skill
{
    /// SingleHitNoPreFire
    public class SkillAction_SHitNoPrefire : BaseSkillAction
    {
        public string m_strAnim = "";
        float m_fAnimTime = 0;
        List<SkillDamage> m_listDamage = new List<SkillDamage>();

        public SkillAction_SHitNoPrefire(  )
        {
        }

        public override void Start( Skill skill )
        {
            // An empty animation name skips playback entirely; m_fAnimTime is passed to PlayAnim
            // as it is.
            if ( m_strAnim.Length != 0 )
            {
                GameChar owner = skill.GetChar();
                owner.GetAnimCtrl().PlayAnim( m_strAnim, m_fAnimTime );
            }

            DoHit( skill );
        }

        void DoHit( Skill skill )
        {
        }
    }
}
