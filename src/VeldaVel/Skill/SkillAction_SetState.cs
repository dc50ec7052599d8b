/*
 * Skill action that applies a list of character states for the skill's life. Start adds each
 * listed state to the caster's StateController. OnEnd and OnBreak both remove the same list, so a
 * finished skill and an interrupted one each give back the state references that Start took.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.CharState;

namespace VeldaVel.Skill
{
    ///SetState
    public class SkillAction_SetState : BaseSkillAction
    {
        public List<enumCharState> m_listStates = new List<enumCharState>();

        public SkillAction_SetState(  )
        {
        }

        public override void spoInit()
        {
            // Emptied on pool init so that a reused action does not carry over states from an
            // earlier use before base init runs.
            m_listStates.Clear();
            base.spoInit();
        }

        public override void Start( Skill skill )
        {
            GameChar owner = skill.GetChar();
            StateController ctrl = owner.GetStateCtrl();
            for ( int i = 0; i < m_listStates.Count; ++i )
            {
                ctrl.AddState( m_listStates[i] );

            }
        }

        void ClearStates( Skill skill )
        {
            GameChar owner = skill.GetChar();
            StateController ctrl = owner.GetStateCtrl();
            for ( int i = 0; i < m_listStates.Count; ++i )
            {
                ctrl.RemoveState( m_listStates[i] );

            }
        }

        public override void OnEnd( Skill skill )
        {
            ClearStates( skill );
        }

        public override void OnBreak( Skill skill )
        {
            ClearStates( skill );
        }


    }
}
