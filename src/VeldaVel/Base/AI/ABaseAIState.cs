/*
 * AI states for the core controller's state machine. Each state is bound to an IAICoreControl in
 * Create, gets OnEnter and OnLeave around its lifetime, and gets Update once per tick. The attack
 * state waits out a cooldown and a prepare timer before it starts skill 0. The freeze state adds
 * and removes the freeze char-state and asks the core to return to normal when its timer ends. The
 * dead state destroys its owner after ten seconds. The follow state steers a NavMeshAgent to a
 * point near a target transform while the move controller stays disabled.
 */
using UnityEngine;

namespace VeldaVel.Base.AI
{
    /// <summary>
    /// Base for these states. It exposes the core bound by AIState.Create as aiCore.
    /// </summary>
    public class ABaseAIState : AIState
    {
        public ABaseAIState() { }

        protected IAICoreControl aiCore
        {
            get { return m_aiCore; }
        }
    }

    /// <summary>
    /// 攻击目标
    /// </summary>
    public class AIStateAttackTarget : ABaseAIState
    {
        public AIStateAttackTarget() { }

        public override void Create(IAICoreControl core)
        {
            base.Create(core);
        }

        public override void OnEnter()
        { }
        public override void OnLeave()
        { }

        /// <summary>
        /// Cooldown left before the next attack. It is set to the fight controller's attack
        /// interval after each attack and counts down every Update, even out of range, so chasing
        /// the target also waits for it.
        /// </summary>
        float m_fTimeAttacked = 0f;
        /// <summary>
        /// Time spent in range with the cooldown over. An attack fires once this reaches the
        /// speciality's AttackPrepareTime, which is 3 s on a default BaseSpeciality.
        /// </summary>
        float m_fTimePrepared = 0f;

        public override void Update()
        {
            GameChar charTarget = aiCore.GetAttackTarget();

            //找不到目标;
            if (charTarget == null)
            {
                // ChangeState leaves this state, so nothing more in this Update may touch it.
                aiCore.ChangeState(aiCore.GetIdleState());
                return;
            }

            m_fTimeAttacked -= Time.deltaTime;

            if (aiCore.IsInAttackRange(charTarget))
            {
                if (m_fTimeAttacked > 0f)
                    return;

                // For example, with an attack interval of 1 s and a prepare time of 3 s, attacks
                // come about every 4 s while the target stays in range.
                m_fTimePrepared += Time.deltaTime;
                if (m_fTimePrepared >= aiCore.GetSpeciality().AttackPrepareTime)
                {
                    //生成技能
                    Attack();
                    m_fTimeAttacked = aiCore.GetFightController().GetAttackInterval();
                    m_fTimePrepared = 0f;
                }
            }
            else
            {
                if (m_fTimeAttacked > 0f)
                    return;
                //追踪
                aiCore.TraceCurTarget();
            }
        }

        private void Attack()
        {
            GameChar charTarget = aiCore.GetAttackTarget();
            if (charTarget == null)
                return;

            // Turns the owner to face the target before skill 0 starts.
            aiCore.GetOwner().transform.LookAt(charTarget.transform.position);
            aiCore.GetSkillCtrl().StartSkill(0);
        }
    }

    /// <summary>
    /// 受击石化
    /// </summary>
    public class AIStateBeAttackFreeze : ABaseAIState
    {
        /// <summary>
        /// A value of -1 means no timer: the freeze then lasts until something else changes the
        /// state.
        /// </summary>
        private float m_fFreezeTime = -1f;

        public AIStateBeAttackFreeze() { }

        public override void Create(IAICoreControl core)
        {
            base.Create(core);
        }

        public void SetFreezeTime(float fTime)
        {
            m_fFreezeTime = fTime;
        }

        public override void OnEnter()
        {
            aiCore.GetOwner().GetStateCtrl().AddState(Game.CharState.enumCharState.CharState_BeAttackFreeze);
        }

        public override void OnLeave()
        {
            aiCore.GetOwner().GetStateCtrl().RemoveState(Game.CharState.enumCharState.CharState_BeAttackFreeze);
        }

        public override void Update()
        {
            // Exact comparison with the -1 sentinel set in the field or passed to SetFreezeTime.
            if (m_fFreezeTime != -1f)
            {
                m_fFreezeTime -= Time.deltaTime;
                // BackToNormal resumes combat if the core still has a target, and goes to idle
                // otherwise.
                if (m_fFreezeTime <= 0f)
                    aiCore.BackToNormal();
            }
        }
    }


    /// <summary>
    /// 受击后仰
    /// </summary>
    public class AIStateBeAttackRaise : ABaseAIState
    {
        public AIStateBeAttackRaise() { }

        public override void Create(IAICoreControl core)
        {
            base.Create(core);
        }

        public override void OnEnter()
        { }

        public override void OnLeave()
        { }

        public override void Update()
        { }
    }

    /// <summary>
    /// 尸体
    /// </summary>
    public class AIStateDead : ABaseAIState
    {
        /// <summary>
        /// Seconds since this state was created.
        /// </summary>
        float m_fDeadTime = 0f;

        public AIStateDead() { }

        public override void Create(IAICoreControl core)
        {
            base.Create(core);
        }

        public override void OnEnter()
        { }

        public override void OnLeave()
        { }

        public override void Update()
        {
            m_fDeadTime += Time.deltaTime;
            if (m_fDeadTime >= 10.0f)
            {
                Object.Destroy(aiCore.GetOwner().gameObject);
            }
        }
    }

    /// <summary>
    /// 死亡
    /// </summary>
    public class AIStateDeath : ABaseAIState
    {
        public AIStateDeath() { }

        public override void Create(IAICoreControl core)
        {
            base.Create(core);
        }

        public override void OnEnter()
        { }

        public override void OnLeave()
        { }

        public override void Update()
        { }
    }

    /// <summary>
    /// 跟随对象
    /// </summary>
    public class AIStateFollow : ABaseAIState
    {
        private Transform m_tranTarget;
        private NavMeshAgent m_agent;
        private MoveController m_ctrlMove;
        public AIStateFollow() { }

        public override void Create(IAICoreControl core)
        {
            base.Create(core);
            // Without a NavMeshAgent, UpdateFollow returns at once and the state does nothing.
            // When an agent is present, its speed is fixed at 1.
            m_agent = aiCore.GetOwner().gameObject.GetComponent<NavMeshAgent>();
            Debug.Log(m_agent);
            if (m_agent != null)
            {
                m_agent.speed = 1f;
            }
            m_ctrlMove = aiCore.GetOwner().GetMoveCtrl();
            // The move controller is disabled while following, so the nav agent moves the
            // character; MoveTo and Stop here only change whether IsMoving reports true. Leaving
            // the state drops the dummy target and enables it again.
            m_ctrlMove.SetEnable(false);
        }

        public override void OnEnter()
        { }

        public override void OnLeave()
        {
            m_ctrlMove.Stop();
            m_ctrlMove.SetEnable(true);
        }

        public override void Update()
        {
            UpdateFollow();
        }

        public void SetFollowTarget(Transform tran)
        {
            m_tranTarget = tran;
        }

        private void MoveToTarget(Vector3 vTar)
        {
                m_agent.SetDestination(vTar);
        }

        /// <summary>
        /// 更新跟踪
        /// </summary>
        private void UpdateFollow()
        {
            if (m_agent == null)
                return;


            if(m_ctrlMove == null){
                return;
            }

            // An agent speed above 0.1 counts as moving, so the move controller keeps a target and
            // IsMoving, which the animation reads, stays true.
            Vector3 vVelocity = m_agent.velocity;
            if(vVelocity.magnitude>0.1f)
            {
                m_ctrlMove.MoveTo(Vector3.zero);
            }
            else
            {
                m_ctrlMove.Stop();
            }

            //距离目标位置过远
            Vector3 vTarPos = m_tranTarget.position;
            Vector3 vOwnerPos = aiCore.GetOwner().transform.position;
            
            // A new destination is set only when the owner is more than 2.4 units from the target.
            // GetTargetPos puts it at most 2 units from the target, on the owner's side, so the
            // follower stops short of the target.
            if ((vOwnerPos - vTarPos).magnitude > 2.4f)
            {
                bool bHit = false;
                Vector3 vTargetPoint = GetTargetPos(out bHit);
                MoveToTarget(vTargetPoint);
            }
        }

        /// <summary>
        /// 获取目标点(采用射线检测)
        /// </summary>
        /// <param name="bHit"></param>
        /// <returns></returns>
        private Vector3 GetTargetPos(out bool bHit)
        {
            Vector3 vTarPos = m_tranTarget.position;
            Vector3 vOwnerPos = aiCore.GetOwner().transform.position;
            Vector3 vDir = vOwnerPos - vTarPos;
            vDir.Normalize();
            Ray ray = new Ray();
            ray.origin = vTarPos;
            ray.direction = vDir;
            RaycastHit hitInfo;
            // Casts up to 1.2 units from the target toward the owner. If something is hit, its hit
            // point becomes the destination.
            if (Physics.Raycast(ray, out hitInfo, 1.2f))
            {
                bHit = true;
                return hitInfo.point;
            }
            bHit = false;
            // For example, a target at the origin and an owner at (5,0,0) give a destination of
            // (2,0,0).
            return vTarPos + vDir * 2.0f;
        }
    }
}
