using VeldaVel.Struct;

namespace VeldaVel.Res
{
	/// <summary>
	/// The resource categories. Effects and sounds keep up to 30 expired resources cached for
	/// reuse; scenes and others (dependencies, music) free theirs at once.
	/// </summary>
	public class ResCategoryMgr : Singleton<ResCategoryMgr>
	{
		public ResCategory effect = new ResCategory("effect", 30);
		public ResCategory sound = new ResCategory("sound", 30);
		public ResCategory scene = new ResCategory("scene", 0);
		public ResCategory other = new ResCategory("other", 0);

		public ResCategoryMgr()
		{
		}

		public void Update()
		{
			effect.Update();
			sound.Update();
			scene.Update();
			other.Update();
		}
	}
}
