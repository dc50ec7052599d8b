using System;
using System.Collections.Generic;
using VeldaVel.Res;
using VeldaVel.Struct;

namespace VeldaVel.AB
{
	/// <summary>
	/// Loads bundles by url, one AB per url, and hands the assets asked of them to their
	/// notifies; every notify comes from UpdateEachFrame, never from inside a load call.
	/// </summary>
	public class ABMgr : Singleton<ABMgr>
	{
		private Dictionary<string, AB> _dictAB = new Dictionary<string, AB>();
		private List<AB> _listAB = new List<AB>();

		public ABMgr()
		{
		}

		/// <summary>
		/// Returns null only for an empty url; a missing file or asset reaches the notify as null.
		/// bLocal: every caller passes false (a bundle load).
		/// </summary>
		public AB LoadAB(string url, string name, ResNotify notify, bool bLocal, Type type)
		{
			return Request(url, name, notify, type, false);
		}

		/// <summary>
		/// The scene bundle stays loaded for the level load; the notify gets null once it is ready.
		/// </summary>
		public AB LoadABScene(string url, string name, ResNotify notify)
		{
			return Request(url, name, notify, null, true);
		}

		private AB Request(string url, string name, ResNotify notify, Type type, bool bScene)
		{
			if (string.IsNullOrEmpty(url))
			{
				return null;
			}
			AB ab;
			if (!_dictAB.TryGetValue(url, out ab))
			{
				ab = new AB(url);
				_dictAB[url] = ab;
				_listAB.Add(ab);
			}
			ab.Request(name, type, bScene, notify);
			return ab;
		}

		/// <summary>
		/// Index loop: notifies may start loads of other bundles.
		/// </summary>
		public void UpdateEachFrame()
		{
			for (int i = 0; i < _listAB.Count; i++)
			{
				_listAB[i].Update();
			}
		}

		/// <summary>
		/// Forgets failed bundles nobody holds, so a later load tries the file again.
		/// </summary>
		public void Update()
		{
			RemoveUnused(true);
		}

		/// <summary>
		/// Unloads the bundles no BundleRes holds any more.
		/// </summary>
		public void CheckUnloadUnused()
		{
			RemoveUnused(false);
		}

		private void RemoveUnused(bool bFailedOnly)
		{
			for (int i = _listAB.Count - 1; i >= 0; i--)
			{
				AB ab = _listAB[i];
				if (!ab.IsUnused() || (bFailedOnly && !ab.IsError()))
				{
					continue;
				}
				ab.Unload();
				_dictAB.Remove(ab.url);
				_listAB.RemoveAt(i);
			}
		}
	}
}
