/*
 * A named event carrying the constructor's argument array, held and returned as the same array.
 */
namespace VeldaVel.Events
{
	public class HEventWithParams : HEvent
	{
		private object[] _params;

		public object[] paras
		{
			get
			{
				return _params;
			}
		}

		public HEventWithParams(string eventName, params object[] args)
			: base(eventName)
		{
			_params = args;
		}
	}
}
