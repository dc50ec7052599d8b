/*
 * Chases the core's attack target. Each update leaves for the idle state when there is no target
 * and switches to attacking once the target is in range. It also counts down an optional time
 * limit, and otherwise re-sends the move only when the target has shifted horizontally.
 */
using UnityEngine;

namespace VeldaVel.Base.AI
{
    public class AIStateTraceTarget : ABaseAIState
    {
        private Vector3 m_vLastTarget = new Vector3();
        /// <summary>
        /// -1 means no time limit; the core's TraceCurTarget sets a real value after this state has
        /// been entered.
        /// </summary>
        private float m_fTimeOut = -1.0f;

        #region implemented interfaces
        public AIStateTraceTarget() : base() { }
        public override void Create(IAICoreControl core)
        {
            base.Create(core);
        }

        public void SetTimeOut(float fTimeOut)
        {
            m_fTimeOut = fTimeOut;
        }

        public override void OnEnter()
        {
            // Runs one update at once, so a target that is already in range, or missing, changes
            // the state on entry; the new state can replace this one before the caller's code
            // after ChangeState runs.
            Update();
        }

        public override void OnLeave()
        {
        }

        public override void Update()
        {
            GameChar charTar = aiCore.GetAttackTarget();
            if (charTar == null)
            {
                m_aiCore.ChangeState(aiCore.GetIdleState());
                return;
            }

            // if in attack range
            if (CheckCanAttack())
                return;

            // out of time
            if (m_fTimeOut != -1.0f)
            {
                m_fTimeOut -= Time.deltaTime;
                if (m_fTimeOut <= 0.0f)
                {
                    aiCore.GetMoveCtrl().Stop();
                    aiCore.AttackCurTarget();
                    m_fTimeOut = 0.0f;
                    return;
                }
            }

            TryTraceTarget();
        }
        #endregion

        private void TryTraceTarget()
        {
            GameChar charTar = aiCore.GetAttackTarget();
            if (charTar == null)
                return;

            bool bTrace = false;
            // Zero x and z mark that no move has been sent yet, so a target standing at the origin
            // is also re-sent on every frame.
            if (m_vLastTarget.x == 0 && m_vLastTarget.z == 0)
            {
                bTrace = true;
            }
            else
            {
                Vector3 vDist = m_vLastTarget;
                vDist -= charTar.transform.position;
                vDist.y = 0;
                // Uses the squared horizontal distance, so the threshold is 0.1 units: going from
                // (3,0,4) to (3.05,0,4.05) gives 0.005 and no new move, while going to (3.2,0,4)
                // gives 0.04 and one new move.
                if (vDist.sqrMagnitude >= 0.01f)
                    bTrace = true;
            }

            if (bTrace)
                TraceTarget();
        }

        private void TraceTarget()
        {
            GameChar charTar = aiCore.GetAttackTarget();
            if (charTar == null)
                return;

            aiCore.GetMoveCtrl().MoveTo(charTar.transform.position);
            m_vLastTarget = charTar.transform.position;
        }

        private bool CheckCanAttack()
        {
            GameChar charTar = aiCore.GetAttackTarget();
            if (charTar == null)
                return false;

            if (aiCore.IsInAttackRange(charTar))
            {
                aiCore.GetMoveCtrl().Stop();
                aiCore.ChangeState(AIState.enumAIState.AIState_AttackTarget);
                return true;
            }

            return false;
        }
    }
}
