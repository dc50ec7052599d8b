/*
 * Wander state: on entry it sends the owner toward a random point near its current x and z. On
 * each frame after that, it returns to the core's idle state once the move controller reports no
 * movement.
 */
using UnityEngine;
using Game;
using VeldaVel.Skill;

namespace VeldaVel.Base.AI
{
    public class AIStateIdleMove : ABaseAIState {

        #region implemented interfaces
        public AIStateIdleMove() : base() { }
        public override void Create(IAICoreControl core)
        {
            base.Create(core);
        }

        public override void OnEnter()
        {
            Vector3 targetPos = new Vector3();
            Vector3 curPos = aiCore.GetOwner().transform.position;
            // The offsets lie from -10 to 9.99 units on x and z. The target y is left at 0.
            targetPos.x = curPos.x + Random.RandomRange(-1000, 1000) / 100.0f;
            targetPos.z = curPos.z + Random.RandomRange(-1000, 1000) / 100.0f;

            aiCore.GetMoveCtrl().MoveTo(targetPos);
        }

        public override void OnLeave()
        {
        }

        public override void Update()
        {
            if (!aiCore.GetMoveCtrl().IsMoving())
            {
                // Uses the core's idle state, so the character returns to whichever idle state the
                // core was set up with.
                aiCore.ChangeState(aiCore.GetIdleState());
            }
        }
        #endregion
    }
}
