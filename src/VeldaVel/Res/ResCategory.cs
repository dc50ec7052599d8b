using System;
using System.Collections.Generic;

namespace VeldaVel.Res
{
	/// <summary>
	/// A named group of cached resources; it lets its expired resources be freed.
	/// </summary>
	public class ResCategory
	{
		public ResCategory(string name)
		{
			_name = name;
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
			return true;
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
		private List<BaseRes> _listRes = new List<BaseRes>();
	}
}
