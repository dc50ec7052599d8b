/*
 * CoreControl is an empty virtual base. RoleCoreControl only forwards MoveTo to the move
 * controller and holds a default speciality. AICoreControl runs a state machine: it keeps one
 * current AIState, builds a fresh one through AIState.CreateAIState on every change, updates it
 * each tick, and turns events (death, hits, freeze, follow, move and attack requests) into state
 * changes. The target stored by AttackTarget decides whether BackToNormal goes to the combat state
 * or to idle. BaseSpeciality holds tuning values that states read, and BaseSpecialityB exposes the
 * owner core's speciality as component properties.
 */
using UnityEngine;
using VeldaVel.Base.Oper;

namespace VeldaVel.Base.AI
{
    /// <summary>
    /// 核心控制器
    /// </summary>
    public class CoreControl
    {
        public CoreControl() { }
        /// <summary>
        /// The base ignores both arguments. Subclasses decide whether stateIdle starts a state
        /// machine.
        /// </summary>
        public virtual void Init(GameChar charIn, AIState.enumAIState stateIdle) { }
        public virtual void Update() { }
        public virtual void MoveTo(UnityEngine.Vector3 vTar) { }
        public virtual void ReqMoveTo(UnityEngine.Vector3 vTar) { }
        public virtual void AttackTarget(UnityEngine.GameObject obj) { }
        public virtual BaseSpeciality GetSpeciality() { return null; }

        public virtual void OnDead(){}
        public virtual void OnBeAttacked(GameChar charAttacker) { }
        public virtual void BeAttackFreeze(float fFreezeTime) { }
    }

    /// <summary>
    /// 角色控制器
    /// </summary>
    public class RoleCoreControl : CoreControl
    {
        private GameChar m_charOwner;
        private MoveController m_ctrlMove;
        private BaseSpeciality m_speciality;

        public RoleCoreControl() { }
        /// <summary>
        /// The stateIdle argument is not used here. This class runs no state machine.
        /// </summary>
        public override void Init(GameChar charIn , AIState.enumAIState stateIdle)
        {
            m_charOwner = charIn;
            m_ctrlMove = charIn.GetMoveCtrl();
            m_speciality = new BaseSpeciality();
        }

        public override BaseSpeciality GetSpeciality()
        {
            return m_speciality;
        }

        public override void ReqMoveTo(Vector3 vTar) { 
            
        }
        public override void MoveTo(UnityEngine.Vector3 vPos)
        { 
            m_ctrlMove.MoveTo(vPos);
        }
        public override void AttackTarget(UnityEngine.GameObject obj) { }
    }

    /// <summary>
    /// AI
    /// </summary>

    public class AICoreControl : IAICoreControl
    {
        private GameChar m_charOwner;

        private AnimController m_ctrlAnim;
        private MoveController m_ctrlMove;
        private FightController m_ctrlFight;
        private VeldaVel.Skill.SkillController m_ctrlSkill;
        private OperController m_ctrlOper;
        
        private BaseSpeciality m_speciality;
        private GameChar m_charTarget;

        private AIState m_aiState = null;
        /// <summary>
        /// Starts as AIState_null, so the first ChangeState in Init always goes through.
        /// </summary>
        private AIState.enumAIState m_state = AIState.enumAIState.AIState_null;
        private AIState.enumAIState m_stateIdle = AIState.enumAIState.AIState_Idle;
        /// <summary>
        /// State entered by AttackTarget and AttackCurTarget. It is TraceTarget unless
        /// SetCombatState changes it.
        /// </summary>
        private AIState.enumAIState m_stateCombat = AIState.enumAIState.AIState_TraceTarget;

        /// <summary>
        /// A value of -1 means no timeout has been set, and GetTraceTimeOut then falls back to the
        /// speciality.
        /// </summary>
        private float m_fTraceTimeOut = -1f;

        public AICoreControl() { }

        public override AnimController GetAnimCtrl()
        {
            return m_ctrlAnim;
        }

        public override MoveController GetMoveCtrl()
        {
            return m_ctrlMove;
        }

        public override FightController GetFightController()
        {
            return m_ctrlFight;
        }
        public override VeldaVel.Skill.SkillController GetSkillCtrl()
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

        public override void SetTraceTimeOut(float fTimeOut)
        {
            m_fTraceTimeOut = fTimeOut;
        }

        public float GetTraceTimeOut()
        {
            // The value stored by SetTraceTimeOut, or the speciality's until one is set.
            return m_fTraceTimeOut != -1f ? m_fTraceTimeOut : m_speciality.fTraceTimeout;
        }

        /// <summary>
        /// Asking for the current type does nothing, so a running state keeps its timers. Any real
        /// change builds a new instance, so per-state fields never carry over. OnLeave runs on the
        /// old state first, and the new state's Create runs inside CreateAIState before its
        /// OnEnter.
        /// </summary>
        public override void ChangeState(AIState.enumAIState aiIn)
        {
            if (m_state == aiIn)
                return;

            if (m_aiState != null)
                m_aiState.OnLeave();

            m_state = aiIn;

            m_aiState = AIState.CreateAIState(this, aiIn);

            m_aiState.OnEnter();
        }

        /// <summary>
        /// The controllers are fetched before ChangeState, because the first state's Create may
        /// read them through the core; the follow state, for example, reads the owner's move
        /// controller.
        /// </summary>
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
            ChangeState(stateIdle);
        }
        public override void Update()
        {
            // No state exists until Init has run ChangeState.
            if (m_aiState != null)
                m_aiState.Update();
        }

        public override void OnDead()
        {
            ChangeState(AIState.enumAIState.AIState_Dead);
        }

        public override void OnBeAttacked(GameChar charAttacker)
        {
            // Forwarded to the current state. The base AIState ignores hits.
            if (m_aiState != null)
                m_aiState.OnBeAttacked(charAttacker);
        }

        /// <summary>
        /// 返回正常
        /// </summary>
        public override void BackToNormal()
        {
            // A target that is still set sends the core back to the combat state instead of idle.
            if (m_charTarget != null)
            {
                AttackCurTarget();
                return;
            }
            ChangeState(GetIdleState());
        }

        //////////////////////////////////////////////////////////////////////////
        ///  事件
        //////////////////////////////////////////////////////////////////////////

        public override void BeAttackFreeze(float fFreezeTime)
        {
            // If the core is already frozen, ChangeState does nothing and only the timer below is
            // replaced.
            ChangeState(AIState.enumAIState.AIState_BeAttackFreeze);
            AIStateBeAttackFreeze freezeState = m_aiState as AIStateBeAttackFreeze;
            if (freezeState == null)
                return;

            freezeState.SetFreezeTime(fFreezeTime);
        }

        /// <summary>
        /// 跟随某物体
        /// </summary>
        /// <param name="tran"></param>
        public void FollowTarget(Transform tran)
        {
            // If the core is already following, ChangeState does nothing and only the followed
            // transform is replaced.
            ChangeState(AIState.enumAIState.AIState_FollowTarget);
            AIStateFollow follow = m_aiState as AIStateFollow;
            Debug.Log("AICorControl FollowTarget:"); 
            Debug.Log(follow);
                follow.SetFollowTarget(tran);
        }

        //////////////////////////////////////////////////////////////////////////
        ///  接口
        //////////////////////////////////////////////////////////////////////////
        /// <summary>
        /// 直接请求向某个位置移动
        /// </summary>
        /// <param name="vPos"></param>
        public override void ReqMoveTo(Vector3 vPos)
        {
            // Hands the request to the operation controller without changing the AI state.
            m_ctrlOper.MoveTo(vPos);
        }

        /// <summary>
        /// 请求移动
        /// </summary>
        /// <param name="vPos"></param>
        public override void MoveTo(Vector3 vPos)
        {
            // The target is cleared first so that a later BackToNormal goes to idle instead of
            // back to combat.
            ClearAttackTarget();
            ChangeState(AIState.enumAIState.AIState_MoveTo);
            AIStateMoveTo moveState = m_aiState as AIStateMoveTo;
            moveState.MoveTo(vPos);
        }

        public override void TraceCurTarget()
        {
            // If the core is already tracing, only the timeout is set again on the existing state.
            ChangeState(AIState.enumAIState.AIState_TraceTarget);
            AIStateTraceTarget attackState = m_aiState as AIStateTraceTarget;
            if (attackState == null)
                return;
            // The timeout set with SetTraceTimeOut, else the speciality's fTraceTimeout (2 s by default).
            attackState.SetTimeOut(GetTraceTimeOut());
        }

        public override void AttackTarget(GameObject obj)
        {
            // Objects without a GameChar component are ignored.
            GameChar charEnemy = obj.GetComponent<GameChar>();
            if (charEnemy == null)
                return;

            //是否是敌人
            if (!GetFightController().IsEnemy(charEnemy.GetFightCtrl()))
                return;

            //是否攻击对方能力
            if (GetFightController().IsDead())
                return;

            // The target is stored only after both checks pass. Note that IsDead is asked of this
            // core's own fight controller.
            m_charTarget = charEnemy;
            ChangeState(GetCombatState());
        }

        public void ClearAttackTarget()
        {
            m_charTarget = null;
        }

        public override void AttackCurTarget()
        {
            if (m_charTarget == null)
                return;
            ChangeState(GetCombatState());
        }

        /// <summary>
        /// 是否在攻击范围内
        /// </summary>
        /// <param name="charTarget"></param>
        /// <returns></returns>
        public override bool IsInAttackRange(GameChar charTarget)
        {
            Vector3 vDir = GetOwner().transform.position;
            vDir -= charTarget.transform.position;
            // Squared distances are compared, so no square root is needed. For example, a range of
            // 2 and a distance of 1.5 give 2.25 ≤ 4, which is in range. Height difference counts
            // toward the distance.
            return (vDir.sqrMagnitude <= m_ctrlFight.GetAttackRange() * m_ctrlFight.GetAttackRange());
        }
    }

    /// <summary>
    /// AI特性基类
    /// </summary>
    public class BaseSpeciality
    {
        private GameChar m_owner;

        /// <summary>
        /// The attack state compares this with time it adds up from deltaTime, so it is in seconds.
        /// </summary>
        public float AttackPrepareTime = 3f;
        public float AttackInterval = 1f;
        public float WatchToWalkAround = 10f;
        public float WatchToTraceFactor = 30f;

        /// <summary>
        /// Used by AICoreControl.GetTraceTimeOut while no timeout has been set through
        /// SetTraceTimeOut.
        /// </summary>
        public float fTraceTimeout = 2f;

        public BaseSpeciality() { }

        public virtual void Init(GameChar c)
        {
            m_owner = c;
        }

        public virtual int SelectSkill() { return 0; }
    }

    /// <summary>
    /// 基础大脑, 不要想太多, 思考未来
    /// </summary>
    public class BaseSpecialityB : MonoBehaviour
    {
        private BaseSpeciality m_speciality;

        public BaseSpecialityB() { }

        /// <summary>
        /// Each property reads and writes through to the bound speciality. Before Start binds one,
        /// reads give 0 and writes are dropped.
        /// </summary>
        public float AttackPrepareTime
        {
            get
            {
                if (m_speciality != null)
                    return m_speciality.AttackPrepareTime;
                return 0f;
            }
            set
            {
                if (m_speciality != null)
                    m_speciality.AttackPrepareTime = value;
            }
        }

        public float AttackInterval
        {
            get
            {
                if (m_speciality != null)
                    return m_speciality.AttackInterval;
                return 0f;
            }
            set
            {
                if (m_speciality != null)
                    m_speciality.AttackInterval = value;
            }
        }

        public float WatchToWalkAround
        {
            get
            {
                if (m_speciality != null)
                    return m_speciality.WatchToWalkAround;
                return 0f;
            }
            set
            {
                if (m_speciality != null)
                    m_speciality.WatchToWalkAround = value;
            }
        }

        public float WatchToTraceFactor
        {
            get
            {
                if (m_speciality != null)
                    return m_speciality.WatchToTraceFactor;
                return 0f;
            }
            set
            {
                if (m_speciality != null)
                    m_speciality.WatchToTraceFactor = value;
            }
        }

        public float fTraceTimeout
        {
            get
            {
                if (m_speciality != null)
                    return m_speciality.fTraceTimeout;
                return 0f;
            }
            set
            {
                if (m_speciality != null)
                    m_speciality.fTraceTimeout = value;
            }
        }

        public void Start()
        {
            // Binds only once, to the object that the owner's core controller returns.
            // BaseSpeciality is a class, so writes here change the values that core's states read.
            if (m_speciality == null)
            {
                GameChar charOwner = GetComponent<GameChar>();
                if (charOwner == null)
                    return;
                m_speciality = charOwner.GetCoreCtrl().GetSpeciality();
            }
        }
    }
}
