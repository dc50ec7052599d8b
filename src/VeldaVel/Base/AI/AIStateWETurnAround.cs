/*
 * Short strafe around the attack target: on entry it starts a move around the target by a random
 * angle within ±π/10 radians (±18°) with a 2.5-second limit. The state returns to watching when
 * the move ends or when the limit runs out.
 */
using UnityEngine;
using Game;
using VeldaVel.Util;

namespace VeldaVel.Base.AI
{
    public class AIStateWETurnAround : ABaseAIState
    {
        private float m_fTimeOut = 0.0f;

        #region implemented interfaces
        public AIStateWETurnAround() : base() { }
        public override void Create(IAICoreControl core)
        {
            base.Create(core);
        }

        public override void OnEnter()
        {
            aiCore.GetMoveCtrl().MoveAroundTarget(aiCore.GetAttackTarget(), 0.0f, UnityEngine.Random.Range(-Mathf.PI / 10, Mathf.PI / 10));
            m_fTimeOut = 2.5f;
        }

        public override void OnLeave()
        {
        }

        public override void OnBeAttacked(GameChar charAttacker)
        {
            // Being hit breaks off the strafe and starts a chase of the current target.
            aiCore.TraceCurTarget();
        }
        public override void Update()
        {
            m_fTimeOut -= Time.deltaTime;
            if (!aiCore.GetMoveCtrl().IsMoving())
            {
                aiCore.ChangeState(AIState.enumAIState.AIState_WatchEnemy);
                return;
            }
            if (m_fTimeOut <= 0.0f)
            {
                // Stops the unfinished move before it switches states.
                aiCore.GetMoveCtrl().Stop();
                aiCore.ChangeState(AIState.enumAIState.AIState_WatchEnemy);
                return;
            }
        }
        #endregion
    }

}
