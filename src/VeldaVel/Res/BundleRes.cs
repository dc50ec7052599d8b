using System;

namespace VeldaVel.Res
{
	/// <summary>
	/// One asset (or scene) of a bundle. It holds the bundle while cached; Unload lets ABMgr
	/// unload the bundle once no BundleRes holds it.
	/// </summary>
	public class BundleRes : BaseRes
	{
		public BundleRes()
		{
		}

		public void Init(AB.AB ab, string name, Type type)
		{
			_ab = ab;
			_asset = ab.GetAsset(name, type);
			_ab.AddRef();
		}

		/// <summary>
		/// Null once unloaded.
		/// </summary>
		public AB.AB GetBundle()
		{
			return _ab;
		}

		public override bool IsLoadOver()
		{
			return _asset != null && _asset.IsOver();
		}

		public override bool IsReady()
		{
			return IsLoadOver() && !_asset.IsError();
		}

		public override bool IsError()
		{
			return IsLoadOver() && _asset.IsError();
		}

		public override void Unload()
		{
			if (_ab == null)
			{
				return;
			}
			_ab.Release();
			_ab = null;
		}

		private AB.AB _ab;
		private AB.ABAsset _asset;
	}
}
