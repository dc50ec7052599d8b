using System;
using UnityEngine;
using System.Collections.Generic;
using VeldaVel.Struct;
using VeldaVel.Log;

namespace VeldaVel.Res
{
	public class SAssetBundleMgr : Singleton<SAssetBundleMgr> {
		DependFile _df = new DependFile();
		List<SAssetBundleLoadReq> _reqs = new List<SAssetBundleLoadReq>();

		public SAssetBundleMgr(){}

		public DependFile df{get{return _df;}}

		public void LoadDependFile(string fn){
			_df.LoadFromFile(fn);
		}

		/// <summary>
		/// The cache key is built from the same url, name and type that LoadStreamingRes uses.
		/// </summary>
		bool ExsitInResourcesMgr(string path ,Type type){
			string name = GetNameFromPath(path);
			string url = Singleton<SAssetBundleMgr>.It.MakePath(path);

			BaseRes res;
			res = ResourcesMgr.It.FindBundleRes(url ,name ,type);

			return res != null;
		}

		ISResProxy LoadDirectly(ResCategory category, string path , ResNotify notify, Type type){
			// already exists in ResMgr , load directly
			Log.Log.Asset.Print("Load Res:{0} directly" , path);
			string name = GetNameFromPath(path);
			path = Singleton<SAssetBundleMgr>.It.MakePath(path);
			return new SResProxy_Res( category.LoadStreamingRes(path, name, notify ,type,eResLifeType.lifetype_delay) );
		}

		ISResProxy LoadNoDepend(ResCategory category, string path , ResNotify notify, Type type){
			// no depend , load reference
			Log.Log.Asset.Print("Load Res:{0} no depends" , path);
			string name = GetNameFromPath(path);
			path = Singleton<SAssetBundleMgr>.It.MakePath(path);
			BaseRes res = category.LoadStreamingRes(path, name, notify ,type,eResLifeType.lifetype_delay);
			// A load that cannot start never notifies: tell the caller now that nothing came.
			if(res == null && notify != null)
				notify.OnResNotify(null);
			return new SResProxy_Res(res);
		}

		/// <summary>
		/// Loads the normal res.
		/// If already exit in res mgr , load directly
		/// If no depends , load the file directly
		/// Otherwise load the depends first, then the main res
		/// </summary>
		/// <returns>The normal res.</returns>
		/// <param name="category">Category.</param>
		/// <param name="path">Data path.</param>
		/// <param name="notify">Notify.</param>
		/// <param name="type">Type.</param>
		public ISResProxy LoadRes(ResCategory category, string path , ResNotify notify, Type type){
			// An asset already cached skips the dependency lookup completely.
			if( ExsitInResourcesMgr(path , type) ){
				return LoadDirectly(category ,path ,notify ,type);
			}

			DFAssetEx asset = Singleton<SAssetBundleMgr>.It.df.FindAsset(path);
			
			if(asset == null)//No depends
			{
				return LoadNoDepend(category ,path ,notify ,type);
			}
			SAssetBundleLoadReq req = new SAssetBundleLoadReq();
			req.LoadRes(category ,path ,notify ,type);
			_reqs.Add(req);
			return new SResProxy_SAsset(req);
		}

		public bool LoadScene(string path , ResNotify notify){
			DFAssetEx asset = Singleton<SAssetBundleMgr>.It.df.FindAsset(path);
			if(asset == null)//No depends
			{
				string name = GetNameFromPath(path);
				path = Singleton<SAssetBundleMgr>.It.MakePath(path);
				ResCategoryMgr.It.scene.LoadStreamingScene(path ,name ,notify,Res.eResLifeType.lifetype_delay);
				return true;
			}

			SAssetBundleLoadReq req = new SAssetBundleLoadReq();
			req.SetScene();
			req.LoadRes(ResCategoryMgr.It.scene ,path, notify ,null);
			_reqs.Add(req);
			return true;
		}

		public string GetNameFromPath(string path){
			return ResUtil.GetNameFromPath(path);
		}

		public string MakePath(string path){
			return ResUtil.MakePath(path);
		}

		/// <summary>
		/// Removing in place without incrementing idx keeps the element that moved into the slot
		/// from being skipped.
		/// </summary>
		public void Update(){
			int idx=0;
			while(idx < _reqs.Count){
				SAssetBundleLoadReq r = _reqs[idx];
				r.Update();
				if(r.IsOver()){ // if over remove
					_reqs.RemoveAt(idx);
				}
				else{
					idx ++;
				}
			}
		}
	}
}
