/*
 * Dispatches notify and pre-notify events only when a listener is registered for that name.
 * Subclasses build the notify event; the pre-notify event defaults to null unless overridden.
 */
namespace VeldaVel.Events
{
	public abstract class EventNotifier : EventDispatcher
	{
		protected abstract HEvent createNotifyEvent(string eventName, object param);

		public void prenotify(string eventName, object param)
		{
			if (hasEventListener(eventName))
			{
				dispatchEvent(createPreNotifyEvent(eventName, param));
			}
		}

		public void notify(string eventName, object param)
		{
			if (hasEventListener(eventName))
			{
				dispatchEvent(createNotifyEvent(eventName, param));
			}
		}

		protected virtual HEvent createPreNotifyEvent(string eventName, object param)
		{
			return null;
		}
	}
}
