/*
 * A process-wide singleton queue that stamps each line with the tick count and thread id, then
 * hands lines back one at a time, oldest first.
 */
using System;
using System.Collections.Generic;
using System.Threading;

namespace VeldaVel.Manager
{
	public class AsyncLogManager
	{
		private static AsyncLogManager _instance = new AsyncLogManager();

		private List<string> _logs = new List<string>();

		public static AsyncLogManager It
		{
			get
			{
				return _instance;
			}
		}

		public void Log(string s)
		{
			lock (_logs)
			{
				_logs.Add("[" + Environment.TickCount + " Thread:" + Thread.CurrentThread.ManagedThreadId + "] " + s);
			}
		}

		public bool Output(ref string ret)
		{
			lock (_logs)
			{
				// When empty, the method returns false and leaves ret unchanged.
				if (_logs.Count == 0)
				{
					return false;
				}
				ret = _logs[0];
				_logs.RemoveAt(0);
				return true;
			}
		}
	}
}
