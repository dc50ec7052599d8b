/*
 * States used by the round-based core. Each reaches the core through RBaseAIState's aiCore cast.
 * When its work ends, each returns to the core's combat state or, after an attack, calls
 * Combat_BackToWait so the next queued command can run. RAIStateCombatWait and RAIStateIdle are
 * the states in which queued commands run straight away.
 */
using UnityEngine;
using VeldaVel.Skill;

namespace VeldaVel.Base.AI
{
    public class RAIStateCombatWait : RBaseAIState
    {
        private float _fInterval = 0.0f;
        private float _fTimeOut = 0.0f;
        public RAIStateCombatWait()
            : base()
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
            // Any circling move started here is cut off when the state is left.
            aiCore.GetMoveCtrl().Stop();
        }

        public override void OnBeAttacked(GameChar charAttacker)
        {
            aiCore.TraceCurTarget();
        }

        public override void Update()
        {
            if (!aiCore.GetMoveCtrl().IsMoving())
            {
                // The interval grows only while the owner stands still: every full second without
                // movement gives a 30% chance to circle the target, and the timer restarts either
                // way.
                _fInterval += Time.deltaTime;
                if (_fInterval >= 1.0f)
                {
                    if (Random.Range(0.0f, 1.0f) < 0.3f)
                        MoveAround();
                    _fInterval = 0.0f;
                }
            }
        }
        private void MoveAround()
        {
            // A move order clears the target, as the other round states allow for.
            if (aiCore.GetAttackTarget() == null)
                return;
            // The config angle is in radians; the angles here are in degrees.
            float fAngle = Game.GameCharCfg.GetEnemyForwardAngel() * Mathf.Rad2Deg;
            // The direction from the target to the owner. Atan2 times Rad2Deg gives degrees,
            // wrapped into 0 to 360.
            Vector3 vTarGameCharPos = aiCore.GetOwner().transform.position - aiCore.GetAttackTarget().transform.position;
            float angleTarget = Mathf.Atan2(vTarGameCharPos.z, vTarGameCharPos.x) * Mathf.Rad2Deg;
            while (angleTarget > 360)
            {
                angleTarget -= 360;
            }
            while (angleTarget < 0)
            {
                angleTarget += 360;
            }

            float angleDelt = Random.Range(-10.0f, 10.0f);
            if (angleDelt > 0)
            {
                angleDelt += 5;
            }
            else
            {
                angleDelt -= 5;
            }
            float angleSelf = angleTarget + angleDelt;
            float angleDiff = angleSelf - fAngle;
            if (angleDiff > 180)
            {
                angleDiff -= 360;
            }
            if (angleDiff < -180)
            {
                angleDiff += 360;
            }
            // The random shift of 5 to 15 degrees only picks a side: unless the landing angle is
            // within 1 degree of fAngle, it is replaced by fAngle plus or minus 1. With fAngle 90,
            // angleTarget 80 and a draw of 3, the shift is 8, angleSelf is 88 and angleDiff is -2,
            // so angleDelt becomes 89 - 80 = 9.
            if (angleDiff > 1)
            {
                angleDelt = fAngle + 1 - angleTarget;
            }
            else if (angleDiff < -1)
            {
                angleDelt = fAngle - 1 - angleTarget;
            }
            // Wraps the shift into -180 to 180 so it stays within half a turn: with fAngle 90 and
            // angleTarget 300, a shift of 89 - 300 = -211 becomes 149.
            while (angleDelt > 180)
            {
                angleDelt -= 360;

            }
            while (angleDelt < -180)
            {
                angleDelt += 360;
            }

            // The shift is converted to radians, as MoveAroundTarget
            // expects.
            aiCore.GetMoveCtrl().MoveAroundTarget(aiCore.GetAttackTarget(), 0.0f, angleDelt * Mathf.Deg2Rad);
        }
    }

    public class RAIStateDoAction : RBaseAIState
    {
        private float m_fTimeAttacked = 0.0f;
        private float m_fTimePrepared = 0.0f;
        public RAIStateDoAction()
            : base()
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
            if (!aiCore.GetAnimCtrl().IsActionPlaying())
            {
                // Once the action animation stops, returns to the combat state, which also ends
                // any ActionTaskDoAction waiting on it.
                aiCore.ChangeState(aiCore.GetCombatState());
                return;
            }
        }

        /// <summary>
        /// The core calls this after entering the state.
        /// </summary>
        public void DoAction(string strAction)
        {
            aiCore.GetAnimCtrl().PlayAnim(strAction, 0.0f);
        }
    }

    public class RAIStateIdle : RBaseAIState
    {

        public RAIStateIdle()
            : base()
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

        /// <summary>
        /// Does nothing; the core treats this state as waiting, so Cmd_Attack runs queued commands
        /// while the character is in it.
        /// </summary>
        public override void Update()
        {
        }
    }

    public class RAIStateMoveTo : RBaseAIState
    {

        public RAIStateMoveTo()
            : base()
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
            if (!aiCore.GetMoveCtrl().IsMoving())
            {
                // Returns to the combat state, not to idle, once the move controller reports no
                // movement.
                aiCore.ChangeState(aiCore.GetCombatState());
            }
        }

        public void MoveTo(Vector3 vPos)
        {
            aiCore.GetMoveCtrl().MoveTo(vPos);
        }
    }

    public class RAIStayAttackTarget : RBaseAIState
    {
        float _fAttackDelay = 0.0f;
        public RAIStayAttackTarget()
            : base()
        {
        }

        public override void Create(IAICoreControl core)
        {
            base.Create(core);
        }

        public override void OnEnter()
        {
            GameChar charTar = aiCore.GetAttackTarget();
            if (charTar == null)
            {
                // Without a target, the state is left during entry, before any skill starts.
                aiCore.ChangeState(aiCore.GetCombatState());
                return;
            }

            Attack();
        }

        public override void OnLeave()
        {
        }

        public override void Update()
        {
            // Waits for the skill to finish; then Combat_BackToWait re-enters the combat state and
            // may run the next queued command.
            if (!aiCore.IsDoingSkill())
            {
                aiCore.Combat_BackToWait();
            }
        }

        private float GetMeleeAttackRange()
        {
            return aiCore.GetMeleeAttackRange();
        }
        private bool IsInAttackRange(GameChar cTarget)
        {
            // Uses the melee reach plus 0.3 units of slack.
            return aiCore.Melee_IsInAttackRange(cTarget);
        }

        private void Attack()
        {
            GameChar charTar = aiCore.GetAttackTarget();
            if (charTar == null)
                return;

            // Faces the target, then starts the skill stored by the last attack command.
            aiCore.GetOwner().transform.LookAt(charTar.transform.position);
            aiCore.GetSkillCtrl().WF_StartSkill(aiCore.GetSkillID(), charTar);
        }
    }

    public class RBaseAIState : AIState
    {
        public RBaseAIState()
            : base()
        {
        }
        protected RoundAICoreControl aiCore
        {
            get
            {
                // Null when the state belongs to a core that is not a RoundAICoreControl.
                return m_aiCore as RoundAICoreControl;
            }
        }
    }
}
