using System;
using System.Collections.Generic;
using UnityEngine;

namespace VeldaVel.AB
{
	/// <summary>
	/// One asset asked of a bundle: its load request, the loaded object (null on failure) and the
	/// notifies still waiting for it.
	/// </summary>
	public class ABAsset
	{
		public ABAsset(string name, Type type, bool bScene)
		{
			_name = name;
			_type = type;
			_bScene = bScene;
		}

		public bool Is(string name, Type type)
		{
			return _name == name && (type == null || _type == type);
		}

		public void AddNotify(VeldaVel.Res.ResNotify notify)
		{
			if (notify != null)
			{
				_listNotify.Add(notify);
			}
		}

		public bool IsOver()
		{
			return _bOver;
		}

		/// <summary>
		/// A scene has no asset to load: it is ready once its bundle is.
		/// </summary>
		public bool IsError()
		{
			return _bOver && (_bBundleError || (!_bScene && _asset == null));
		}

		public bool IsIdle()
		{
			return _bOver && _listNotify.Count == 0;
		}

		public UnityEngine.Object GetAsset()
		{
			return _asset;
		}

		/// <summary>
		/// Called each frame once the bundle has loaded or failed (bundle null); notifies added
		/// while calling back wait for the next pass.
		/// </summary>
		public void Update(AssetBundle bundle)
		{
			if (!_bOver)
			{
				if (bundle == null || _bScene)
				{
					_bBundleError = bundle == null;
					_bOver = true;
				}
				else
				{
					if (_req == null)
					{
						_req = bundle.LoadAsync(_name, _type);
					}
					if (!_req.isDone)
					{
						return;
					}
					_asset = _req.asset;
					_req = null;
					_bOver = true;
				}
			}

			if (_listNotify.Count == 0)
			{
				return;
			}
			List<VeldaVel.Res.ResNotify> list = _listNotify;
			_listNotify = new List<VeldaVel.Res.ResNotify>();
			for (int i = 0; i < list.Count; i++)
			{
				try
				{
					list[i].OnResNotify(_asset);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
		}

		private string _name;
		private Type _type;
		private bool _bScene;
		private bool _bOver;
		private bool _bBundleError;
		private AssetBundleRequest _req;
		private UnityEngine.Object _asset;
		private List<VeldaVel.Res.ResNotify> _listNotify = new List<VeldaVel.Res.ResNotify>();
	}

	/// <summary>
	/// One bundle file loaded through WWW and the assets asked of it; held by the BundleRes that
	/// wrap it and unloaded by ABMgr once none holds it.
	/// </summary>
	public class AB
	{
		public AB(string url)
		{
			_url = url;
			_www = new WWW(url);
		}

		public string url { get { return _url; } }

		/// <summary>
		/// With a null type the first asset of that name is returned, whatever its type.
		/// </summary>
		public ABAsset GetAsset(string name, Type type = null)
		{
			for (int i = 0; i < _listAsset.Count; i++)
			{
				if (_listAsset[i].Is(name, type))
				{
					return _listAsset[i];
				}
			}
			return null;
		}

		/// <summary>
		/// Asks for an asset (or the scene) of the bundle; the notify is called on a later
		/// UpdateEachFrame, also when the asset is already loaded.
		/// </summary>
		public void Request(string name, Type type, bool bScene, VeldaVel.Res.ResNotify notify)
		{
			ABAsset asset = GetAsset(name, type);
			if (asset == null)
			{
				asset = new ABAsset(name, type, bScene);
				_listAsset.Add(asset);
			}
			asset.AddNotify(notify);
		}

		public void AddRef()
		{
			_nRef++;
		}

		public void Release()
		{
			_nRef--;
		}

		public bool IsError()
		{
			return _www == null && _bundle == null;
		}

		/// <summary>
		/// Unused: no BundleRes holds it and nothing is loading or waiting to be notified.
		/// </summary>
		public bool IsUnused()
		{
			if (_nRef > 0 || _www != null)
			{
				return false;
			}
			for (int i = 0; i < _listAsset.Count; i++)
			{
				if (!_listAsset[i].IsIdle())
				{
					return false;
				}
			}
			return true;
		}

		public void Update()
		{
			if (_www != null)
			{
				if (!_www.isDone)
				{
					return;
				}
				if (string.IsNullOrEmpty(_www.error))
				{
					_bundle = _www.assetBundle;
				}
				if (_bundle == null)
				{
					VeldaVel.Log.Log.Asset.Print("AB load error:{0} {1}", _url, _www.error);
				}
				_www.Dispose();
				_www = null;
			}
			// Index loop: a notify may ask this bundle for more assets.
			for (int i = 0; i < _listAsset.Count; i++)
			{
				_listAsset[i].Update(_bundle);
			}
		}

		/// <summary>
		/// Only the bundle goes; assets already loaded stay with whoever uses them.
		/// </summary>
		public void Unload()
		{
			if (_bundle != null)
			{
				_bundle.Unload(false);
				_bundle = null;
			}
		}

		private string _url;
		private WWW _www;
		private AssetBundle _bundle;
		private int _nRef;
		private List<ABAsset> _listAsset = new List<ABAsset>();
	}
}
