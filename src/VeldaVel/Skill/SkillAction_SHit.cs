/*
 * Single-hit skill action whose Start passes the skill straight to DoHit, with no animation or
 * wait before the hit.
 */
using System.Collections.Generic;
using UnityEngine;
using VeldaVel.Base.Effect;

namespace VeldaVel.Skill
{
    ///SingleHit
    public class SkillAction_SHit : BaseSkillAction
    {
        bool m_bHitEffectPlayed = false;
        List<SkillDamage> m_listDamage = new List<SkillDamage>();

        public SkillAction_SHit(  )
        {
        }

        public override void Start( Skill skill )
        {
            DoHit( skill );
        }

        void DoHit( Skill skill )
        {
        }
    }
}
