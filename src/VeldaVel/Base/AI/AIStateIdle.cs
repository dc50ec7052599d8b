/*
 * Runs two independent timers: every 5 seconds it rolls to wander or to play a special idle
 * animation, and every second it looks for the nearest enemy within 30 units and asks the core to
 * attack it.
 */
using UnityEngine;
using Game;
using VeldaVel.Base.Oper;

namespace VeldaVel.Base.AI
{
    public class AIStateIdle : ABaseAIState
    {
        private float m_fTimeLastIdle1 = 0.0f;
        private float m_fTimeLastSearch = 0.0f;

        #region implemented interfaces
        public AIStateIdle() : base() { }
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
            m_fTimeLastIdle1 += Time.deltaTime;
            if (m_fTimeLastIdle1 >= 5)
            {
                // Range(1, 100) on ints yields 1 to 99, so this passes 79 times in 99. The else
                // branch draws a fresh number, which gives the special idle about 20/99 × 19/99,
                // near 4% per roll.
                if (UnityEngine.Random.Range(1, 100) < 80)
                {
                    aiCore.ChangeState(AIState.enumAIState.AIState_IdleMove);
                }
                else if (UnityEngine.Random.Range(1, 100) < 20)
                {
                    aiCore.GetAnimCtrl().PlayAnim("bat_specialidle", 0.0f);
                }

                m_fTimeLastIdle1 = 0;
            }

            m_fTimeLastSearch += Time.deltaTime;
            if (m_fTimeLastSearch >= 1.0f)
            {
                m_fTimeLastSearch = 0.0f;

                GameChar objEnemy = SearchEnemyNearest();
                if (objEnemy != null)
                {
                    // The target checks and the switch to the combat state happen inside the core.
                    aiCore.AttackTarget(objEnemy.gameObject);
                }
            }
        }
        #endregion

        private GameChar SearchEnemyNearest()
        {
            return VeldaVel.Util.SearchTarget.SearchEnemyNearest(aiCore.GetOwner(), 30.0f);
        }
    }
}
