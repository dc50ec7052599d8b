/*
 * Waiting state whose entry, exit and update do nothing, so a character placed in it stays there
 * until another call changes the core's state.
 */
using UnityEngine;
using Game;
using VeldaVel.Skill;

namespace VeldaVel.Base.AI
{
    public class AIStateWEWait : ABaseAIState
    {
        private float m_fTimeLastIdle1 = 0.0f;
        private float m_fTimeLastSearch = 0.0f;

        #region implemented interfaces
        public AIStateWEWait() : base() { }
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
        }
        #endregion
    }

}
