/*
 * A named event whose name is fixed in the constructor.
 */
namespace VeldaVel.Events
{
	public class HEvent
	{
		private string eventName_;

		public string Name
		{
			get
			{
				return eventName_;
			}
		}

		public HEvent(string eventName)
		{
			eventName_ = eventName;
		}
	}
}
