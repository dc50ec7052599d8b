namespace VeldaVel.Struct
{
	/// <summary>
	/// One shared instance of T, made on first use; a constructor may reach other singletons.
	/// </summary>
	public class Singleton<T> where T : class, new()
	{
		private static T _it;

		public static T It
		{
			get
			{
				if (_it == null)
				{
					_it = new T();
				}
				return _it;
			}
		}
	}
}
