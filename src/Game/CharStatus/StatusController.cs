/*
 * Keeps a character's BaseStatus list; Init only records the owning GameChar and returns true.
 */
using System.Collections.Generic;

namespace Game.CharStatus
{
    public class StatusController
    {
		protected GameChar m_owner;

		List<BaseStatus> m_listStatus = new List<BaseStatus>();

		public StatusController()
		{
		}

		public bool Init( GameChar c )
		{
			m_owner = c;


			return true;
		}
    }
}
