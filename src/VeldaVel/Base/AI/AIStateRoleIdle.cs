/*
 * Idle state with no wandering and no enemy search: every 5 seconds it plays the special idle
 * animation when Range(1, 100), which yields 1 to 99, comes out below 20, which is 19 times in 99.
 */
using UnityEngine;
using VeldaVel.Util;

namespace VeldaVel.Base.AI
{
    public class AIStateRoleIdle : ABaseAIState
    {

        private float m_fTimeLastIdle1 = 0.0f;

        public AIStateRoleIdle()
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
            m_fTimeLastIdle1 += Time.deltaTime;
            if (m_fTimeLastIdle1 >= 5)
            {
                if (UnityEngine.Random.Range(1, 100) < 20)
                {
                    aiCore.GetAnimCtrl().PlayAnim("bat_specialidle", 0.0f);
                }

                m_fTimeLastIdle1 = 0;
            }
        }
    }
}
