namespace VeldaVel.Res
{
	/// <summary>
	/// A task that CommonTaskDriver updates every frame once added.
	/// </summary>
	public class CommonTask
	{
		public virtual void Update()
		{
		}

		public virtual void LateUpdate()
		{
		}
	}
}
