/*
 * Runs one melee strike. On entry it starts the core's skill against the attack target, waits
 * while the skill plays, then jumps the owner back to the battle position taken from its
 * GetCharOwner() and returns the core to waiting. Update steps through two phases held in _state.
 * Facing changes are locked during the jump-back and unlocked when it ends or the state is left.
 */
using UnityEngine;
using VeldaVel.Log;

namespace VeldaVel.Base.AI
{
    public class RAIMeleeAttackTarget : RBaseAIState
    {
        enum enumState
        {
            State_Attack,
            State_AttackBack,
        }

        private enumState _state = enumState.State_Attack;
        float _fAttackDelay = 0;
        float _fDelay = 0;

        public RAIMeleeAttackTarget()
        {
        }


        public override void Create(IAICoreControl core)
        {
            base.Create(core);
        }

        public override void OnEnter()
        {
            _state = enumState.State_Attack;
            // With no target, no skill starts, and Update goes straight to the jump-back once
            // IsDoingSkill reports false.
            Attack();
        }

        public override void OnLeave()
        {
            // Leaving mid jump-back (a hit freeze, say) must not leave the facing locked.
            aiCore.GetMoveCtrl().SetChangeDir(true);
        }

        public override void Update()
        {
            if (_state == enumState.State_Attack)
            {
                if (aiCore.IsDoingSkill())
                {
                    return;
                }
                aiCore.GetMoveCtrl().SetChangeDir(false);
                aiCore.GetMoveCtrl().JumpTo(aiCore.GetOwner().GetCharOwner().GetCharBattlePos(), 0, 0.15f);
                _state = enumState.State_AttackBack;
                // This matches the 0.15 passed to JumpTo, so IsMoving is checked only after the
                // jump should have ended.
                _fDelay = 0.15f;
                return;
            }
            else
            {
                _fDelay -= Time.deltaTime;

                if (_fDelay <= 0)
                {
                    // If it is still moving after the delay, it waits more frames rather than
                    // returning to waiting in mid-move.
                    if (aiCore.GetMoveCtrl().IsMoving())
                    {
                        return;
                    }
                    aiCore.GetMoveCtrl().SetChangeDir(true);
                    aiCore.Combat_BackToWait();
                }
            }
        }

        float GetMeleeAttackRange()
        {
            return aiCore.GetMeleeAttackRange();
        }

        bool IsInAttackRange(GameChar cTarget)
        {
            return aiCore.Melee_IsInAttackRange(cTarget);
        }

        void Attack()
        {
            GameChar charTarget = aiCore.GetAttackTarget();
            if (charTarget == null)
            {
                return;
            }

            aiCore.GetSkillCtrl().WF_StartSkill(aiCore.GetSkillID(), charTarget);
        }
    }
}
