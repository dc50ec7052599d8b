/*
 * Keeps a reference count per character state, so several skills can hold the same state at once.
 * StateRef is one counter, and StateController owns one per enumCharState value and passes enter
 * and leave notices on to the owning GameChar. Init must set the owner before AddState or
 * RemoveState runs, because both notify through m_owner.
 */
namespace Game.CharState
{
	public class StateRef
	{
		private int m_iState = 0;

		public void AddRef(  )
		{
			++m_iState;
		}

		public void ReleaseRef(  )
		{
			--m_iState;
		}

		public bool IsInState(  )
		{
			return m_iState > 0;
		}
	}
    
	public class StateController
	{
	    private const enumCharState const_stateBegin = enumCharState.CharState_CanNotMove;
		public GameChar m_owner;

		/// <summary>
		/// Indexed by the enum's integer value; the constructor fills every slot, so no lookup ever
		/// meets a null entry.
		/// </summary>
		protected StateRef[] m_states = new StateRef[(int)enumCharState.CharState_Max];

		public StateController()
		{
			for ( int i = 0; i < (int)enumCharState.CharState_Max; ++i )
			{
				m_states[i] = new StateRef();
			}
		}

		public bool Init( GameChar c )
		{
			m_owner = c;
			return true;
		}

		public void AddState( enumCharState state )
		{
			int i = (int)state;
			m_states[i].AddRef();

			if ( m_states[i].IsInState() )
			{
				OnEnterState( state );
			}
		}

		public void RemoveState( enumCharState state )
		{
			int i = (int)state;
			m_states[i].ReleaseRef();

			if ( !m_states[i].IsInState() )
			{
				OnLeaveState( state );
			}
		}

		public bool IsState( enumCharState state )
		{
			int i = (int)state;
			return m_states[i].IsInState();
		}

		void OnEnterState( enumCharState state )
		{
			m_owner.OnEnterState( state );
		}

		void OnLeaveState( enumCharState state )
		{
			m_owner.OnLeaveState( state );
		}
	}
}
