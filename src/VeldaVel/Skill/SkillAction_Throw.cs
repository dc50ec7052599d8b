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

        public SkillAction_Throw(  )
        {
        }

        public override void Start( Skill skill )
        {
            DoHit( skill );
        }

        protected void DoHit( Skill skill )
        {
            // With no target nothing is thrown and no reference is taken.
            if ( cTarget == null )
            {
                return;
            }

            BaseFlyEffect eff = skill.GetChar().GetEffectCtrl().PlayFlyEffect( strFlyEffect, "Bip001 R Hand", cTarget, "Bip001", 20f );
            if ( eff != null )
            {
                // Keeps this action referenced until the fly effect reports its hit; OnFlyHit
                // releases it.
                AddRef();
                eff.AddHitCallback( new FlyEffectHitCallback.HitCallback( OnFlyHit ), skill );
            }
        }

        /// <summary>
        /// Free runs first so the reference is released even when the target has since gone.
        /// </summary>
        void OnFlyHit( object arg )
        {
            Free();
            Skill skill = (Skill)arg;
            if ( cTarget == null )
            {
                return;
            }

            skill.GetChar().GetCharOwner().OnSkillHit( skill.GetSkillID() );
        }
    }
}
