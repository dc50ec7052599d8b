using VeldaVel.Struct;

namespace VeldaVel.Res
{
	/// <summary>
	/// The resource categories: effects, sounds, scenes and others (dependencies, music).
	/// </summary>
	public class ResCategoryMgr : Singleton<ResCategoryMgr>
	{
		public ResCategory effect = new ResCategory("effect");
		public ResCategory sound = new ResCategory("sound");
		public ResCategory scene = new ResCategory("scene");
		public ResCategory other = new ResCategory("other");

		public ResCategoryMgr()
		{
		}

		/// <summary>
		/// Run before each expiry sweep; the categories keep nothing that needs refreshing.
		/// </summary>
		public void Update()
		{
		}
	}
}
