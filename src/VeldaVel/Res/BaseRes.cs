/*
 * Keeps the bookkeeping for one loaded resource: an ID, a lock count, an optional category and a
 * lifetime policy object built by ResLifeFactory. Expiry combines all three: the life object's
 * timer, the category's permission and the lock count. Subclasses report load state. LocalRes
 * wraps an object already in memory, so it is always loaded and ready, and it is in error only
 * when that object is null.
 */
using System;
using System.Threading;
using UnityEngine;
using VeldaVel.Struct;

namespace VeldaVel.Res
{
	public class BaseRes
	{
		public BaseRes()
		{
			_nLock = 0;
			_nID = AllocID();
			// Set to none first so that ChangeResLife(delay) sees a different type and builds the
			// first life object instead of returning early.
			_lifeType = eResLifeType.lifetype_none;
			ChangeResLife(eResLifeType.lifetype_delay);
		}

		static int s_id = 1; 
		public int nID { get { return _nID; } }

		private static int AllocID()
		{
			// Pre-increment from 1, so the first resource gets ID 2.
			return ++s_id;
		}

		public void Lock()
		{
			_nLock++;
		}

		public void Unlock()
		{
			--_nLock;
		}

		private bool IsLocked()
		{
			return _nLock > 0;
		}

		public virtual bool IsLoadOver()
		{
			return false;
		}

		public virtual bool IsReady()
		{
			return false;
		}

		public virtual bool IsError()
		{
			return false;
		}

		public virtual void Unload()
		{

		}

		public void AddToCategory(ResCategory category)
		{
			// Adding to the current category does nothing; otherwise the resource leaves its old
			// category first.
			if (category == _category)
			{
				return;
			}

			if (_category != null)
			{
				_category.RemoveRes(this);
			}

			_category = category;
			_category.AddRes(this);
		}

		public void ClearCategory()
		{
			_category = null;
		}

		public void RemoveFromCategory()
		{
			if (_category == null)
			{
				return;
			}
			_category.RemoveRes(this);
		}

		public int GetPriorityValue()
		{
			return _life.GetPriorityValue();
		}

		public void SetUsed()
		{
			_life.SetUsed();
		}

		private bool IsCategoryPermitExpire()
		{
			if (_category == null)
			{
				return true;
			}

			return _category.IsNeedRemoveExpired();
		}

		public virtual bool IsExpired()
		{
			// Expired only when the life policy says so, the category allows removal (having no
			// category counts as allowing it) and no Lock is outstanding.
			return _life.IsExpired() && IsCategoryPermitExpire() && !IsLocked();
		}

		public void SetNeverExpire()
		{
			ChangeResLife(eResLifeType.lifetype_neverexpired);
		}

		public bool IsNeverExpire()
		{
			return _life.IsNeverExpire();
		}

		public void SetToRelease(bool bForce = false)
		{
			ChangeResLife(eResLifeType.lifetype_torelease);
			if (bForce)
			{
				// A forced release drops all outstanding locks, so they no longer hold IsExpired
				// back.
				_nLock = 0;
			}
		}

		public void ChangeResLife(eResLifeType type)
		{
			if (_lifeType == type)
			{
				return;
			}
			_lifeType = type;
			// Each change builds a fresh life object, so its timer restarts; for the delay policy
			// that means 180 seconds from now.
			_life = ResLifeFactory.It.CreateLifeObject(type, this);
		}

		public void OnLevelWasLoaded()
		{
			_life.OnLevelWasLoaded();
		}

		public static int Compare(BaseRes left, BaseRes right)
		{
			// Sorts in ascending order of priority value: a delay resource with 30 seconds left
			// (30) comes before a never-expire one (999).
			return left.GetPriorityValue() - right.GetPriorityValue();
		}

		private string GetCategoryName()
		{
			if (_category == null)
			{
				return string.Empty;
			}

			return _category.Name;
		}

		public string Dump()
		{
			return string.Format("category:{0} life:{1}", GetCategoryName(), _life.Dump());
		}

		private eResLifeType _lifeType;
		private BaseResLife _life;
		private ResCategory _category;
		private int _nID;
		private int _nLock;
	}

	public class LocalRes : BaseRes
	{
		public LocalRes()
		{

		}

		public void Init(UnityEngine.Object obj)
		{
			_prefab = obj;
		}

		public override bool IsLoadOver()
		{
			return true;
		}

		public override bool IsReady()
		{
			return true;
		}

		public override bool IsError()
		{
			return _prefab == null;
		}

		public override void Unload()
		{
			try
			{
				GameObject obj = _prefab as GameObject;
			}
			catch (Exception)
			{
			}
		}

		public UnityEngine.Object GetObject()
		{
			return _prefab;
		}

		UnityEngine.Object _prefab;
	}
}
