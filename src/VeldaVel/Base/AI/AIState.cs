/*
 * Base class for AI states, and their factory. CreateAIState turns an enum value into a new state
 * instance, records the requested type, and calls Create to bind the core; it returns null for a
 * value with no case. The base hooks do nothing, so a subclass overrides only what it needs.
 * AICoreControl calls OnLeave on the old state, creates the next one, calls OnEnter on it, and
 * then calls Update on the current state each tick.
 */
namespace VeldaVel.Base.AI
{
    public class AIState
    {
        public enum enumAIState
        {
            /// <summary>
            /// Has no case in CreateAIState, so asking for it yields null. AICoreControl also uses
            /// it as the value before any state exists.
            /// </summary>
            AIState_null,
            AIState_Idle,
            AIState_IdleMove,
            AIState_MoveTo,
            AIState_Dead,
            AIState_FollowTarget,
            AIState_RoleIdle,

            AIState_AttackTarget,
            AIState_TraceTarget,
            AIState_WatchEnemy,
            AIState_WETurnAround,
            AIState_BeAttackFreeze,
            AIState_BeAttackRaise,

            RAIState_Idle,
            RAIState_Dead,
            RAIState_CombatWait,

            RAIState_MoveTo,
            RAIState_DoAction,

            RAIState_MeleeTraceTarget,
            RAIState_MeleeAttackTarget,

            RAIState_AttackTarget,
        }

        /// <summary>
        /// Set by Create. The ABaseAIState subclasses read it through their aiCore property.
        /// </summary>
        protected IAICoreControl m_aiCore;

        /// <summary>
        /// Set by the factory before Create, so GetStateType already works inside an overriding
        /// Create.
        /// </summary>
        private enumAIState m_stateType;

        public AIState()
        {
        }

        public static AIState CreateAIState(IAICoreControl aiCore, enumAIState state)
        {
            AIState aiState = null;
            switch (state)
            {
                case enumAIState.AIState_Idle:
                    {
                        aiState = new AIStateIdle();
                        break;
                    }
                case enumAIState.AIState_IdleMove:
                    {
                        aiState = new AIStateIdleMove();
                        break;
                    }
                case enumAIState.AIState_FollowTarget:
                    {
                        aiState = new AIStateFollow();
                        break;
                    }
                case enumAIState.AIState_RoleIdle:
                    {
                        aiState = new AIStateRoleIdle();
                        break;
                    }
                case enumAIState.AIState_MoveTo:
                    {
                        aiState = new AIStateMoveTo();
                        break;
                    }

                case enumAIState.AIState_AttackTarget:
                    {
                        aiState = new AIStateAttackTarget();
                        break;
                    }
                case enumAIState.AIState_TraceTarget:
                    {
                        aiState = new AIStateTraceTarget();
                        break;
                    }
                case enumAIState.AIState_Dead:
                    {
                        aiState = new AIStateDead();
                        break;
                    }
                case enumAIState.AIState_WatchEnemy:
                    {
                        aiState = new AIStateWatchEnemy();
                        break;
                    }
                case enumAIState.AIState_WETurnAround:
                    {
                        aiState = new AIStateWETurnAround();
                        break;
                    }
                case enumAIState.AIState_BeAttackFreeze:
                    {
                        aiState = new AIStateBeAttackFreeze();
                        break;
                    }
                case enumAIState.AIState_BeAttackRaise:
                    {
                        aiState = new AIStateBeAttackRaise();
                        break;
                    }
                case enumAIState.RAIState_Idle:
                // RAIState_Dead builds the same class as RAIState_Idle. GetStateType still reports
                // RAIState_Dead, because SetStateType records the requested value.
                case enumAIState.RAIState_Dead:
                    {
                        aiState = new RAIStateIdle();
                        break;
                    }
                case enumAIState.RAIState_MoveTo:
                    {
                        aiState = new RAIStateMoveTo();
                        break;
                    }
                case enumAIState.RAIState_DoAction:
                    {
                        aiState = new RAIStateDoAction();
                        break;
                    }
                case enumAIState.RAIState_CombatWait:
                    {
                        aiState = new RAIStateCombatWait();
                        break;
                    }
                case enumAIState.RAIState_MeleeAttackTarget:
                    {
                        aiState = new RAIMeleeAttackTarget();
                        break;
                    }
                case enumAIState.RAIState_MeleeTraceTarget:
                    {
                        aiState = new RAIMeleeTraceTarget();
                        break;
                    }
                case enumAIState.RAIState_AttackTarget:
                    {
                        aiState = new RAIStayAttackTarget();
                        break;
                    }
                default:
                    break;
            }
            if (aiState != null)
            {
                // The type is set before Create, so an overriding Create can read it.
                aiState.SetStateType(state);
                aiState.Create(aiCore);
            }
            return aiState;
        }

        protected void SetStateType(enumAIState state)
        {
            m_stateType = state;
        }

        public enumAIState GetStateType()
        {
            return m_stateType;
        }

        /// <summary>
        /// Overrides must call base.Create, as the states in ABaseAIState do; otherwise m_aiCore
        /// stays null.
        /// </summary>
        public virtual void Create(IAICoreControl core)
        {
            m_aiCore = core;
        }

        public virtual void OnEnter()
        {

        }

        public virtual void OnLeave()
        {

        }

        public virtual void Update()
        {

        }

        /// <summary>
        /// The default ignores hits. AICoreControl.OnBeAttacked forwards every hit to the current
        /// state here.
        /// </summary>
        public virtual void OnBeAttacked(GameChar charAttacker)
        {

        }

    }
}
