using VeldaVel.Res;
using VeldaVel.Struct;

namespace VeldaVel.AB
{
	/// <summary>
	/// Maps a bundle's relative path to the url it is loaded from.
	/// </summary>
	public class ABUrlDB : Singleton<ABUrlDB>
	{
		public ABUrlDB()
		{
		}

		/// <summary>
		/// The streaming or UData location, as ABWhere records it (ResUtil.rawMakePath).
		/// </summary>
		public string UrlToFullUrl(string relPath)
		{
			return ResUtil.rawMakePath(relPath);
		}
	}
}
