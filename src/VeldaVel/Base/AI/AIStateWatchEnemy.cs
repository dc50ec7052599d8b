/*
 * Faces the attack target every frame and decides what to do next. After 10 seconds of watching it
 * starts to chase. At each think tick it attacks if the target is in range, or else rolls to
 * strafe or to chase using the speciality's factors.
 */
using UnityEngine;
using VeldaVel.Util;

namespace VeldaVel.Base.AI
{
    public class AIStateWatchEnemy : ABaseAIState
    {
        private float m_fThinkDelay = 1.0f;
        private const float const_fThinkDelay = 1.0f;

        private float m_fWatchEnemyDelay = 10.0f;

        #region implemented interfaces
        public AIStateWatchEnemy() : base() { }
        public override void Create(IAICoreControl core)
        {
            base.Create(core);
        }

        public override void OnEnter()
        {
            m_fWatchEnemyDelay = 10.0f;
            // The first decision comes 3 seconds after entry; later ones come every
            // const_fThinkDelay, which is 1 second.
            m_fThinkDelay = 3.0f;
        }

        public override void OnLeave()
        {
        }

        public override void OnBeAttacked(GameChar charAttacker)
        {
            aiCore.TraceCurTarget();
        }
        public override void Update()
        {
            //转向当前目标点
            GameChar mon = aiCore.GetAttackTarget();
            // Expects the core to hold an attack target, because the result is used with no null
            // check.
            Vector3 targetPos = mon.transform.position;
            Turn.TurnUpdate(aiCore.GetOwner(), targetPos);

            //是否长时间在注视状态
            m_fWatchEnemyDelay -= Time.deltaTime;
            if(m_fWatchEnemyDelay <= 0)
            {
                aiCore.TraceCurTarget();
                return;
            }
            m_fThinkDelay -= Time.deltaTime;
            if (m_fThinkDelay > 0)
                return;

            m_fThinkDelay = const_fThinkDelay;

            Think();
        }
        #endregion

        private void Think()
        {
            if (aiCore.IsInAttackRange(aiCore.GetAttackTarget()))
            {
                m_aiCore.ChangeState(AIState.enumAIState.AIState_AttackTarget);
                return;
            }
            // Range(1, 99) on ints yields 1 to 98, so with WatchToWalkAround at 30, values 1 to 29
            // pass, 29 times in 98. The trace roll draws a fresh number, and when both rolls fail
            // the state keeps watching.
            if (UnityEngine.Random.Range(1, 99) < m_aiCore.GetSpeciality().WatchToWalkAround)
            {
                m_aiCore.ChangeState(AIState.enumAIState.AIState_WETurnAround);
                return;
            }
            else if (UnityEngine.Random.Range(1, 99) < m_aiCore.GetSpeciality().WatchToTraceFactor)
            {
                // Set before TraceCurTarget, which reads it as the trace limit. The round core
                // keeps this value for later traces too.
                aiCore.SetTraceTimeOut(m_aiCore.GetSpeciality().fTraceTimeout);
                aiCore.TraceCurTarget();
                return;
            }
        }
    }
}
