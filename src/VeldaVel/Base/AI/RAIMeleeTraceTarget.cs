/*
 * Chases the attack target and switches to the melee attack state once it is in range. Each Update
 * first falls back to the combat state if the target is gone, then checks range, then counts down
 * the timeout, which also forces the attack state when it runs out. Otherwise it moves toward a
 * point one melee range short of the target. A move is issued again only when that point changes
 * or the mover has stopped.
 */
using UnityEngine;

using VeldaVel.Log;

namespace VeldaVel.Base.AI
{
    public class RAIMeleeTraceTarget : RBaseAIState
    {
        /// <summary>
        /// The last point passed to MoveTo. It is compared only on x and z, so a height change
        /// alone does not restart the move.
        /// </summary>
        Vector3 _vLastTarget = Vector3.zero;

        public RAIMeleeTraceTarget()
        {

        }


        public override void Create(IAICoreControl core)
        {
            base.Create(core);
        }

        public override void OnEnter()
        {
            _fTimeOut = 1;
        }

        public override void OnLeave()
        {

        }

        /// <summary>
        /// Seconds left before the chase gives up and attacks anyway; -1 turns the timeout off. Each
        /// entry starts it again.
        /// </summary>
        float _fTimeOut = 1;

        public override void Update()
        {
            GameChar charTarget = aiCore.GetAttackTarget();
            if (charTarget == null)
            {
                m_aiCore.ChangeState(aiCore.GetCombatState());
                return;
            }

            if (CheckCanAttack())
            {
                return;
            }

            if (_fTimeOut != -1)
            {
                _fTimeOut -= Time.deltaTime;

                if (_fTimeOut <= 0)
                {
                    aiCore.GetMoveCtrl().Stop();
                    aiCore.ChangeState(AIState.enumAIState.RAIState_MeleeAttackTarget);
                    // Stays at 0 until the next entry starts the timer again.
                    _fTimeOut = 0;
                    return;
                }
            }

            TryTraceTarget();

        }

        Vector3 GetMovePos()
        {
            Vector3 vPos = Vector3.zero;

            GameChar charTarget = aiCore.GetAttackTarget();
            if (charTarget == null)
            {
                // TryTraceTarget checks for a target first, so this zero vector is not used for a
                // move there.
                return vPos;
            }

            Vector3 vMyPos = m_aiCore.GetOwner().transform.position;
            vPos = charTarget.transform.position;
            Vector3 vDir = vPos - vMyPos;

            float fDis = vDir.magnitude;

            float fAttackDis = GetMeleeAttackRange();
            // Already within range, so it returns its own position and MoveTo targets where it
            // stands.
            if (GetMeleeAttackRange() >= fDis)
            {
                return vMyPos;
            }


            vDir.Normalize();
            Vector3 vAttackDir = vDir * fAttackDis;

            // Example: with the target 5 units away and a range of 2, the point lies 2 units short
            // of the target on the line from the owner, so the owner moves 3.
            vPos = vPos - vAttackDir;

            return vPos;
        }

        void TryTraceTarget()
        {
            GameChar charTarget = aiCore.GetAttackTarget();
            if (charTarget == null)
            {
                return;
            }

            Vector3 vPos = GetMovePos();
            if (aiCore.GetMoveCtrl().IsMoving())
            {
                // The repeat check applies only while moving; once stopped, the same point is sent
                // again.
                if (vPos.x == _vLastTarget.x && vPos.z == _vLastTarget.z)
                    return;
            }

            _vLastTarget = vPos;
            aiCore.GetMoveCtrl().MoveTo(vPos);
        }


        float GetMeleeAttackRange()
        {
            return aiCore.GetMeleeAttackRange();
        }

        bool IsInAttackRange(GameChar cTarget)
        {
            // The switch to attack uses the core's Melee_RangeCanAttack, which is separate from
            // the distance test in GetMovePos.
            return aiCore.Melee_RangeCanAttack(cTarget);
        }

        bool CheckCanAttack()
        {
            GameChar charTarget = aiCore.GetAttackTarget();
            if (charTarget == null)
            {
                return false;
            }
            if (IsInAttackRange(charTarget))
            {
                // Stopping first means the owner is not left walking when the attack state begins.
                aiCore.GetMoveCtrl().Stop();
                aiCore.ChangeState(AIState.enumAIState.RAIState_MeleeAttackTarget);
                return true;
            }
            return false;
        }
    }
}
