/*
 * Keeps the character idle at the end of a melee round; on the first Update that finds no attack
 * target, it switches the core to its combat state, and while a target exists it does nothing.
 */
using UnityEngine;
using VeldaVel.Log;

namespace VeldaVel.Base.AI
{
    public class RAIMeleeRoundEnd : RBaseAIState
    {
        public RAIMeleeRoundEnd()
        {
        }


        public override void Create(IAICoreControl core)
        {
            base.Create(core);
        }

        public override void OnEnter()
        {
        }

        public override void OnLeave()
        {

        }

        public override void Update()
        {
            GameChar charTarget = aiCore.GetAttackTarget();
            if (charTarget == null)
            {
                m_aiCore.ChangeState(aiCore.GetCombatState());
                return;
            }
        }
    }
}
