/*
 * Drives one character's AI in round-based combat. It caches the owner's controllers and keeps the
 * current state object and its enum, the attack target and the skill id; it switches states only
 * through ChangeState. Player commands arrive through the Cmd_ methods and wait in a
 * COperCmdQueue. They run through OperCmd.Execute when the character is in a waiting state, or
 * when an attack state finishes and calls Combat_BackToWait. Scripted move, act and return
 * sequences go through a separate task queue, which Update ticks after the current state. Init
 * must run before any other call.
 */
using UnityEngine;
using Game;
using VeldaVel.Skill;
using VeldaVel.Util;
using VeldaVel.Base.Oper;

namespace VeldaVel.Base.AI
{
    public class RoundAICoreControl : IAICoreControl
    {
        private GameChar m_charOwner;
        private AnimController m_ctrlAnim;
        private MoveController m_ctrlMove;
        private FightController m_ctrlFight;
        private SkillController m_ctrlSkill;
        private OperController m_ctrlOper;

        private BaseSpeciality m_speciality;

        private AIState m_aiState = null;
        /// <summary>
        /// Starting at AIState_null means the first ChangeState, made by Init, is not skipped as a
        /// repeat unless that call itself asks for AIState_null.
        /// </summary>
        private AIState.enumAIState m_state = AIState.enumAIState.AIState_null;
        private AIState.enumAIState m_stateIdle = AIState.enumAIState.AIState_Idle;
        /// <summary>
        /// Where attacks, round ends and finished actions send the character; SetCombatState
        /// replaces it.
        /// </summary>
        private AIState.enumAIState m_stateCombat = AIState.enumAIState.AIState_TraceTarget;

        private GameChar m_charTarget;
        private COperCmdQueue m_queueOPCmd = new COperCmdQueue();
        /// <summary>
        /// Stored by SetTraceTimeOut; until then GetTraceTimeOut reads the speciality.
        /// </summary>
        private float m_fTraceTimeOut = -1.0f;

        /// <summary>
        /// The skill chosen by the last melee or stay attack command, read back through GetSkillID
        /// when the attack starts.
        /// </summary>
        private object _skillID;

        /// <summary>
        /// Holds the move, act and return tasks built by AQMoveToAttack, and is ticked on each
        /// Update after the state.
        /// </summary>
        private QueuedTaskQueue.TaskQueue m_queueAIState = new QueuedTaskQueue.TaskQueue();

        /// <summary>
        /// Set by a queued round-end command and cleared by a begin-round command;
        /// Combat_BackToWait reads it.
        /// </summary>
        private bool _bIsRoundEnd = false;
        #region implemented abstract members of IAICoreControl
        public override AnimController GetAnimCtrl()
        {
            return m_ctrlAnim;
        }

        public override MoveController GetMoveCtrl()
        {
            return m_ctrlMove;
        }

        public override FightController GetFightController() {
            return m_ctrlFight;
        }
        
        public override SkillController GetSkillCtrl()
        {
            return m_ctrlSkill;
        }
        
        public override GameChar GetOwner()
        {
            return m_charOwner;
        }

        public override GameChar GetAttackTarget()
        {
            return m_charTarget;
        }

        public object GetSkillID()
        {
            return _skillID;
        }

        public override BaseSpeciality GetSpeciality()
        {
            return m_speciality;
        }

        public override AIState.enumAIState GetIdleState()
        {
            return m_stateIdle;
        }

        public AIState.enumAIState GetCombatState()
        {
            return m_stateCombat;
        }

        public void SetCombatState(AIState.enumAIState state)
        {
            m_stateCombat = state;
        }

        public bool IsState(AIState.enumAIState state)
        {
            return m_state == state;
        }

        public override void SetTraceTimeOut(float fTimeOut)
        {
            m_fTraceTimeOut = fTimeOut;
        }

        /// <summary>
        /// Returns m_fTraceTimeOut once set, else the speciality's value.
        /// </summary>
        public float GetTraceTimeOut()
        {
            // Example: after SetTraceTimeOut(4) this returns 4, and before any call it returns
            // m_speciality.fTraceTimeout. Passing -1 to SetTraceTimeOut brings back the
            // speciality's value.
            return m_fTraceTimeOut != -1.0f ? m_fTraceTimeOut : m_speciality.fTraceTimeout;
        }

        public override void ChangeState(AIState.enumAIState aiIn)
        {
            // A request for the current state does nothing: OnLeave and OnEnter are not run, and
            // the state object keeps its data.
            if (m_state == aiIn)
                return;

            if (m_aiState != null)
                m_aiState.OnLeave();

            // m_state and m_aiState are set before OnEnter, so a state that changes the state
            // again from its OnEnter leaves both pointing at that later state.
            m_state = aiIn;
            m_aiState = AIState.CreateAIState(this, aiIn);
            m_aiState.OnEnter();
        }

        public override void Init(GameChar charIn, AIState.enumAIState stateIdle)
        {
            m_charOwner = charIn;
            m_ctrlAnim = charIn.GetAnimCtrl();
            m_ctrlMove = charIn.GetMoveCtrl();
            m_ctrlFight = charIn.GetFightCtrl();
            m_ctrlSkill = charIn.GetSkillCtrl();
            m_ctrlOper = charIn.GetOperCtrl();

            m_speciality = new BaseSpeciality();

            m_stateIdle = stateIdle;
            // Enters the idle state last, after the controllers are cached, because OnEnter may
            // use them.
            ChangeState(stateIdle);

        }

        public override void Update()
        {
            // The state updates before the task queue, so a task that checks IsState sees changes
            // the state made in this frame.
            if (m_aiState != null)
                m_aiState.Update();

            if (m_queueAIState != null)
                m_queueAIState.Update();
        }

        public override void OnDead()
        {
        }

        public override void OnBeAttacked(GameChar charAttacker)
        {
            if (m_aiState != null)
                m_aiState.OnBeAttacked(charAttacker);
        }
        #endregion

        public override void BackToNormal()
        {
            if (m_charTarget != null)
            {
                AttackCurTarget();
                return;
            }

            ChangeState(GetIdleState());
        }

        public override void BeAttackFreeze(float fFreezeTime)
        {
            ChangeState(AIState.enumAIState.AIState_BeAttackFreeze);
            // If entering the freeze state led straight to another state, the cast is null and no
            // time is set.
            AIStateBeAttackFreeze BAState = m_aiState as AIStateBeAttackFreeze;
            if (BAState == null)
                return;

            BAState.SetFreezeTime(fFreezeTime);
        }

        public void FollowTarget(UnityEngine.Transform tran)
        {
            ChangeState(AIState.enumAIState.AIState_FollowTarget);
            AIStateFollow FState = m_aiState as AIStateFollow;
			UnityEngine.Debug.Log ("AICorControl FollowTarget:");
			UnityEngine.Debug.Log (FState);
            FState.SetFollowTarget(tran);
        }
        
        public override void ReqMoveTo(UnityEngine.Vector3 vPos)
        {
            // Unlike MoveTo, this only forwards the point to the operation controller and does not
            // change the AI state.
            m_ctrlOper.MoveTo(vPos);
        }

        public override void MoveTo(UnityEngine.Vector3 vPos)
        {
            ClearAttackTarget();

            // MoveTo runs on the new state instance. If the state was already MoveTo,
            // ChangeState returns early and the existing instance gets the new point.
            ChangeState(AIState.enumAIState.AIState_MoveTo);
            AIStateMoveTo AMState = m_aiState as AIStateMoveTo;
            AMState.MoveTo(vPos);
        }

        public override void TraceCurTarget()
        {
            ChangeState(AIState.enumAIState.AIState_TraceTarget);
            // The cast is null when TraceTarget's OnEnter has already moved on, for example to the
            // attack state because the target was in range, so the time limit is set only on a
            // trace that continues.
            AIStateTraceTarget ATState = m_aiState as AIStateTraceTarget;
            if (ATState == null)
                return;

            // The timeout set with SetTraceTimeOut, else the speciality's.
            ATState.SetTimeOut(GetTraceTimeOut());
        }

        public override void AttackTarget(GameObject obj)
        {
            // Ignores objects without a GameChar, non-enemies, and calls made while the owner
            // itself is dead. Otherwise it stores the target and enters the combat state.
            GameChar charTar = obj.GetComponent<GameChar>();
            if (charTar == null)
                return;
            if (!GetFightController().IsEnemy(charTar.GetFightCtrl()))
                return;

            if (GetFightController().IsDead())
                return;

            m_charTarget = charTar;
            ChangeState(GetCombatState());
        }

        public void ClearAttackTarget()
        {
            m_charTarget = null;
        }

        public override void AttackCurTarget()
        {
            // Without a target nothing changes, not even the state.
            if (m_charTarget == null)
                return;

            ChangeState(GetCombatState());
        }

        public override bool IsInAttackRange(GameChar charTarget)
        {
            UnityEngine.Vector3 vDist = GetOwner().transform.position;
            vDist -= charTarget.transform.position;
            // Compares squared 3D distances to skip a square root: with an attack range of 2, a
            // target 1.9 units away gives 3.61, which is within 4.
            return vDist.sqrMagnitude <= (m_ctrlFight.GetAttackRange() * m_ctrlFight.GetAttackRange());
        }

        public bool IsDoingSkill()
        {
            return GetSkillCtrl().IsDoingSkill();
        }

        public bool HasNewOP()
        {
            return m_queueOPCmd.HasNewOper();
        }

        public void BeginNewRound()
        {
            _bIsRoundEnd = false;
        }

        public void SetRoundEnd()
        {
            _bIsRoundEnd = true;
            ChangeState(GetCombatState());
        }

        public bool IsRoundEnd()
        {
            return _bIsRoundEnd;
        }

        public void Combat_BackToWait()
        {
            // ChangeState ignores repeats, so once the first call has run, the combat-state calls
            // below change nothing. What matters is that a queued command, if there is one, runs
            // after the combat state has been entered.
            ChangeState(GetCombatState());
            if (IsRoundEnd())
            {
                ChangeState(GetCombatState());
            }
            else if (HasNewOP())
            {
                ContinueNextCmd();
            }
            else
            {
                ChangeState(GetCombatState());
            }
        }

        public bool IsWaitCmd()
        {
            // Only these two states let Cmd_Attack run queued commands straight away.
            if (m_state == AIState.enumAIState.RAIState_CombatWait ||
                m_state == AIState.enumAIState.RAIState_Idle)
            {
                return true;
            }
            return false;
        }

        private void ContinueNextCmd()
        {
            // Callers check HasNewOP first, because PopCmd returns null on an empty queue.
            OperCmd oper = m_queueOPCmd.PopCmd();
            oper.Execute(this);
        }
        #region OperCMD
        public void Cmd_Attack(object skillID, GameChar cTarget)
        {
            // Queued before the wait check, so order is kept. A waiting character runs the queued
            // commands in order until one of them takes it out of waiting.
            m_queueOPCmd.PushMeleeAttack(skillID, cTarget);
            while (IsWaitCmd() && HasNewOP())
                ContinueNextCmd();
        }

        public void Cmd_StayAttack(object skillID, GameChar cTarget)
        {

        }

        public void Cmd_BeginRound()
        {
            // Begin-round and end-of-round are only queued here; they take effect when Cmd_Attack
            // or Combat_BackToWait next drains the queue.
            m_queueOPCmd.PushBeginRound();
        }

        public void Cmd_RoundEnd()
        {
            m_queueOPCmd.PushRoundEnd();
        }

        public void MeleeAttackTarget(object skillID, GameChar cTarget)
        {
            if (cTarget == null)
                return;

            // Target and skill are stored before the state change, so the entered state can read
            // them through GetAttackTarget and GetSkillID. A null target leaves both, and the
            // state, unchanged.
            m_charTarget = cTarget;
            _skillID = skillID;

            ChangeState(AIState.enumAIState.RAIState_MeleeTraceTarget);
        }

        public void StayAttackTarget(object skillID, GameChar cTarget)
        {
            if (cTarget == null)
                return;

            m_charTarget = cTarget;
            _skillID = skillID;

            ChangeState(AIState.enumAIState.RAIState_AttackTarget);
        }

        public float GetMeleeAttackRange()
        {
            // Depends on the core's current target, not on the argument passed to the melee
            // checks: with no target the reach is 0.
            if (GetAttackTarget() == null)
                return 0.0f;

            return 1.5f;
        }

        public bool Melee_RangeCanAttack(GameChar cTarget)
        {
            Vector3 vPosSelf = GetOwner().transform.position;
            Vector3 vPosTarget = cTarget.transform.position;
            Vector3 dist = vPosTarget - vPosSelf;
            dist.y = 0;
            // Uses horizontal distance only, because y is dropped. With a target set, 1.5 units or
            // less counts as within reach.
            float fDist = dist.magnitude;

            float fAttackMaxRange = GetMeleeAttackRange();
            if (fAttackMaxRange >= fDist)
                return true;
            else
                return false;
        }

        public bool Melee_IsInAttackRange(GameChar cTarget)
        {
            Vector3 vPosSelf = GetOwner().transform.position;
            Vector3 vPosTarget = cTarget.transform.position;
            Vector3 dist = vPosTarget - vPosSelf;
            dist.y = 0;
            float fDist = dist.magnitude;

            // Adds 0.3 units of slack over Melee_RangeCanAttack: at 1.7 units that method returns
            // false while this one returns true, up to 1.8.
            float fAttackMaxRange = GetMeleeAttackRange() + 0.3f;
            if (fAttackMaxRange >= fDist)
                return true;
            else
                return false;
        }

        #endregion

        #region AQ
        /// <summary>
        /// Registers one task template per key in the shared factory. AQMoveToAttack looks up these
        /// keys, so this must run first.
        /// </summary>
        public static void InitAQ()
        {
            RAITaskFactory.factory.RegisterCreator("action", new VeldaVel.Base.AI.ActionTaskDoAction());
            RAITaskFactory.factory.RegisterCreator("movetopos", new VeldaVel.Base.AI.ActionTaskMoveTo());
        }

        public void AQMoveToAttack(Vector3 vPosTar, string strAction)
        {
            QueuedTaskQueue.ITask taskMoveToAttack = RAITaskFactory.factory.CreateTask("movetopos");
            QueuedTaskQueue.ITask taskAction = RAITaskFactory.factory.CreateTask("action");
            QueuedTaskQueue.ITask taskMoveBack = RAITaskFactory.factory.CreateTask("movetopos");
            // Without registered templates, the null check stops here before anything is queued.
            if (taskMoveToAttack == null || taskAction == null)
                return;

            ActionTaskMoveTo taskMove = taskMoveToAttack as ActionTaskMoveTo;
            taskMove.aiCore = this;
            taskMove.vMoveTarget = vPosTar;
            m_queueAIState.AddTask(taskMoveToAttack);

            ActionTaskDoAction taskDoAction = taskAction as ActionTaskDoAction;
            taskDoAction.aiCore = this;
            taskDoAction.strAction = strAction;
            m_queueAIState.AddTask(taskAction);

            taskMove = taskMoveBack as ActionTaskMoveTo;
            taskMove.aiCore = this;
            // The return point is the owner's position when the sequence is built, not when the
            // return task starts.
            taskMove.vMoveTarget = GetOwner().transform.position;
            m_queueAIState.AddTask(taskMoveBack);

            // The tasks were added in this order: move to vPosTar, play strAction, then move back.
            m_queueAIState.TryStart();
        }

        public void AQMoveTo(Vector3 vPos)
        {
            ClearAttackTarget();

            // If the core is already in RAIState_MoveTo, ChangeState keeps the existing instance
            // and only the destination changes.
            ChangeState(AIState.enumAIState.RAIState_MoveTo);
            RAIStateMoveTo ATState = m_aiState as RAIStateMoveTo;
            ATState.MoveTo(vPos);
        }

        public void AQDoAction(string strAction)
        {
            ChangeState(AIState.enumAIState.RAIState_DoAction);
            RAIStateDoAction ATState = m_aiState as RAIStateDoAction;
            ATState.DoAction(strAction);
        }
        #endregion
    }

    public class RAITaskFactory
    {
        private static QueuedTaskQueue.TaskFactory s_instance = null;
        /// <summary>
        /// Created on first access and shared by every core, so InitAQ registrations apply to all
        /// of them.
        /// </summary>
        public static QueuedTaskQueue.TaskFactory factory
        {
            get
            {
                if (s_instance == null)
                    s_instance = new QueuedTaskQueue.TaskFactory();

                return s_instance;
            }
        }
    }

    public class ActionAutoSkip : QueuedTaskQueue.ITask
    {
        public bool bSkipWhenNewOperCome = false;
        public RoundAICoreControl aiCore;

        public override bool IsOver()
        {
            // By default, a task of this kind counts as finished as soon as it is checked.
            return true;
        }
    }
    
    public class ActionTaskDoAction : ActionAutoSkip
    {
        public string strAction;

        public ActionTaskDoAction() : base()
        {
        }

        public override QueuedTaskQueue.ITask Clone()
        {
            ActionTaskDoAction action = new ActionTaskDoAction();
            action.aiCore = aiCore;
            action.strAction = strAction;
            return action;
        }

        public override void Start()
        {
            aiCore.AQDoAction(strAction);
        }

        public override bool IsOver()
        {
            // Finishes once the core has left RAIState_DoAction. RAIStateDoAction leaves it when
            // the animation stops, and any other state change ends it too.
            return !aiCore.IsState(AIState.enumAIState.RAIState_DoAction);

        }
    }

    public class ActionTaskMoveTo : ActionAutoSkip
    {
        public Vector3 vMoveTarget;
        public ActionTaskMoveTo() : base()
        {
            vMoveTarget = new Vector3();
        }

        public override QueuedTaskQueue.ITask Clone()
        {
            ActionTaskMoveTo action = new ActionTaskMoveTo();
            action.aiCore = aiCore;
            // Copies the core reference and the destination; vMoveTarget is a struct, so the copy
            // is independent of the original.
            action.vMoveTarget = vMoveTarget;
            return action;
        }

        public override void Start()
        {
            aiCore.AQMoveTo(vMoveTarget);
        }

        public override bool IsOver()
        {
            // Finishes once the core leaves RAIState_MoveTo, which RAIStateMoveTo does when
            // movement stops.
            return !aiCore.IsState(AIState.enumAIState.RAIState_MoveTo);
        }
    }

    public class ActionWhetherSkipBack : QueuedTaskQueue.ITask
    {
        public RoundAICoreControl aiCore;

        public ActionWhetherSkipBack() : base()
        {
        }

        public override QueuedTaskQueue.ITask Clone()
        {
            ActionWhetherSkipBack action = new ActionWhetherSkipBack();
            action.aiCore = aiCore;

            return action;
        }

        public override void Start()
        {
        }

        public override bool IsOver()
        {
            return true;
        }
    }
}
