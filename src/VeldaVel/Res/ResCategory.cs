using System;
using System.Collections.Generic;

namespace VeldaVel.Res
{
	/// <summary>
	/// A named group of cached resources. It keeps its expired resources while it holds no more
	/// than nKeep of them; Update, run just before each expiry sweep, decides.
	/// </summary>
	public class ResCategory
	{
		public ResCategory(string name, int nKeep)
		{
			_name = name;
			_nKeep = nKeep;
		}

		public string Name { get { return _name; } }

		public void AddRes(BaseRes res)
		{
			_listRes.Add(res);
		}

		public void RemoveRes(BaseRes res)
		{
			_listRes.Remove(res);
		}

		public bool IsNeedRemoveExpired()
		{
			return _bNeedRemoveExpired;
		}

		public void Update()
		{
			_bNeedRemoveExpired = _listRes.Count > _nKeep;
		}

		/// <summary>
		/// Loads through ResourcesMgr and files the resource under this category.
		/// </summary>
		public BaseRes LoadStreamingRes(string url, string name, ResNotify notify, Type type, eResLifeType life = eResLifeType.lifetype_delay)
		{
			return AddLoaded(ResourcesMgr.It.LoadStreamingRes(url, name, notify, type, life));
		}

		public BaseRes LoadStreamingScene(string url, string name, ResNotify notify, eResLifeType life = eResLifeType.lifetype_delay)
		{
			return AddLoaded(ResourcesMgr.It.LoadStreamingScene(url, name, notify, life));
		}

		private BaseRes AddLoaded(BaseRes res)
		{
			if (res != null)
			{
				res.AddToCategory(this);
			}
			return res;
		}

		private string _name;
		private int _nKeep;
		private bool _bNeedRemoveExpired = true;
		private List<BaseRes> _listRes = new List<BaseRes>();
	}
}
