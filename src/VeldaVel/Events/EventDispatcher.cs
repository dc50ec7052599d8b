using System;
using System.Collections.Generic;

namespace VeldaVel.Events
{
	/// <summary>
	/// Listeners keyed by event name; dispatchEvent calls those of e.Name.
	/// </summary>
	public class EventDispatcher
	{
		private Dictionary<string, List<Action<HEvent>>> _listeners = new Dictionary<string, List<Action<HEvent>>>();

		public void addEventListener(string eventName, Action<HEvent> handler)
		{
			List<Action<HEvent>> list;
			if (!_listeners.TryGetValue(eventName, out list))
			{
				list = new List<Action<HEvent>>();
				_listeners[eventName] = list;
			}
			if (!list.Contains(handler))
			{
				list.Add(handler);
			}
		}

		public void removeEventListener(string eventName, Action<HEvent> handler)
		{
			List<Action<HEvent>> list;
			if (_listeners.TryGetValue(eventName, out list))
			{
				list.Remove(handler);
			}
		}

		public bool hasEventListener(string eventName)
		{
			List<Action<HEvent>> list;
			return _listeners.TryGetValue(eventName, out list) && list.Count > 0;
		}

		public void dispatchEvent(HEvent e)
		{
			List<Action<HEvent>> list;
			if (e == null || !_listeners.TryGetValue(e.Name, out list))
			{
				return;
			}
			// A copy, so a listener may add or remove listeners while it runs.
			foreach (Action<HEvent> handler in list.ToArray())
			{
				handler(e);
			}
		}
	}
}
