/*
 * Skill action that throws a fly effect from a named hand node of the caster at cTarget and tells
 * the caster's owner of the hit when the effect lands. DoHit saves the caster and skill ID and
 * takes a reference with AddRef while the effect is in flight. OnFlyHit releases it with Free
 * before any check, so the reference is released even when the target is gone.
 */
using UnityEngine;
using VeldaVel.Base.Effect;

namespace VeldaVel.Skill
{
    /// Throw
    public class SkillAction_Throw : BaseSkillAction
    {
        public GameChar cTarget;
        public string strFlyEffect = "fly";
        public string strHitEffect = "hit";
        public string strHitSound = "";

        // Taken when the throw starts: the skill may have ended and let go of its caster by the
        // time the fly effect lands.
        GameChar m_caster;
        object m_skillID;

        public SkillAction_Throw(  )
        {
        }

        public override void Start( Skill skill )
        {
            DoHit( skill );
        }

        protected void DoHit( Skill skill )
        {
            if ( cTarget == null )
            {
                return;
            }

            m_caster = skill.GetChar();
            m_skillID = skill.GetSkillID();
            BaseFlyEffect eff = m_caster.GetEffectCtrl().PlayFlyEffect( strFlyEffect, "Bip001 R Hand", cTarget, "Bip001", 20f );
            // If no effect is created, no reference is taken and no hit callback will run.
            if ( eff != null )
            {
                AddRef();
                eff.AddHitCallback( new FlyEffectHitCallback.HitCallback( OnFlyHit ), skill );
            }
        }

        void OnFlyHit( object arg )
        {
            Free();
            if ( cTarget == null )
            {
                return;
            }

            m_caster.GetCharOwner().OnSkillHit( m_skillID );
        }
    }
}
