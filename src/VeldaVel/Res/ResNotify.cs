namespace VeldaVel.Res
{
	/// <summary>
	/// Callback of an asynchronous resource load: gets the loaded object, or null on failure.
	/// </summary>
	public abstract class ResNotify
	{
		public BaseRes res;

		public abstract void OnResNotify(UnityEngine.Object objLoaded);
	}
}
