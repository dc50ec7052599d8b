/*
 * Loads one bundle asset after its dependencies. Each dependency is requested through
 * SAssetBundleMgr.LoadRes and locked, and each of their notifications counts one down. When the
 * count reaches zero, the main asset is requested through the caller's category; its notification
 * unlocks the dependencies and forwards the object to the caller's notify. The state is set to
 * done as soon as the main request is issued, so SAssetBundleMgr drops the request while the
 * notify objects still hold it. Lock and Unlock can come before or after the main resource exists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using VeldaVel.Log;
using VeldaVel.Struct;

namespace VeldaVel.Res
{
	public class DependResNotify:ResNotify
	{
		SAssetBundleLoadReq _req;
		public DependResNotify(SAssetBundleLoadReq req){_req = req;}
		/// <summary>
		/// Counts every notification, even one with a null object.
		/// </summary>
		public override void OnResNotify (UnityEngine.Object objLoaded){
			_req.OnDependLoaded();
		}
	}

	public class MainResNotify:ResNotify
	{
		SAssetBundleLoadReq _req;
		public MainResNotify(SAssetBundleLoadReq req){_req = req;}
		public override void OnResNotify (UnityEngine.Object objLoaded)
		{
			if(_req != null){
				_req.OnMainLoaded(objLoaded);
			}
		}
	}

	public class SAssetBundleLoadReq
	{
		enum eState{
			State_Prepare ,
			State_LoadDepend ,
			State_LoadMain ,
			State_AllOK,
		}

		eState _state;
		bool _bMainScene = false;
		string _main;
		string _mainName;
		ResNotify _notify;
		Type _type;
		ResCategory _category;

		/// <summary>
		/// Dependencies still outstanding; it is set to the full count before any request starts,
		/// so it cannot reach zero until all have notified.
		/// </summary>
		int _nDependReq = 0;
		// Unlock when loaded to release
		List<ISResProxy> _deps = new List<ISResProxy>();
		// Unlock after all loaded
		bool _bNeedLock = false;
		/// <summary>
		/// Tracks whether this request holds a lock on the main resource, so repeated Lock calls
		/// lock it only once.
		/// </summary>
		bool _bLocked = false;
		BaseRes _mainRes = null;

		public SAssetBundleLoadReq(){}


		void SetState(eState s){_state = s;}
		public bool IsOver(){return _state == eState.State_AllOK;}


		/// <summary>
		/// if load a scene , notify is useless, so call set scene before LoadRes
		/// </summary>
		public void SetScene(){
			_bMainScene = true;
		}

		public void Lock(){
			_bNeedLock = true;
			// If the main resource does not exist yet, only the flag is kept, and LoadMain applies
			// the lock later.
			LockMain(true);
		}

		public void Unlock(){
			_bNeedLock = false;
			LockMain(false);
		}

		void LockMain(bool bLock){
			if(bLock){
				if(!_bLocked && _mainRes != null){
					_mainRes.Lock();
					_bLocked = true;
				}
			}
			else{
				if(_bLocked && _mainRes != null){
					_mainRes.Unlock();
					_bLocked = false;
				}
			}
		}

		public void LoadRes(ResCategory category, string path , ResNotify notify, Type type){
			_state = eState.State_Prepare;
			
			_category = category;
			_main = path;
			_notify = notify;
			_type = type;
			
			DFAssetEx asset = Singleton<SAssetBundleMgr>.It.df.FindAsset(_main);
			
			if(asset == null)//No depends
			{
				//Load The Object direct
				_mainName = Singleton<SAssetBundleMgr>.It.GetNameFromPath( _main);
				LoadMain();
				return;
			}

			_mainName = asset.name;
			LoadAllDepend(asset);
		}

		void LoadAllDepend(DFAssetEx asset){
			SetState(eState.State_LoadDepend);
			if(asset.dependencise == null){//No depends
				//Load The Object direct
				LoadMain();
				return;
			}
			_nDependReq = asset.dependencise.Count;
			if(_nDependReq == 0){
				LoadMain();
				return;
			}
			Log.Log.Asset.Print("Res:{0} depends:{1}", asset.name, _nDependReq);
			_deps.Clear();
			// The list, not the count, bounds the loop: a dependency that notifies inside the loop
			// lowers the count.
			for(int i =0; i<asset.dependencise.Count; i ++){
				string strDep = asset.dependencise[i].path;
				
				Log.Log.Asset.Print(" dep:{0}", strDep);
				
				// Dependencies go to the shared other category as plain Objects and can themselves
				// pull in further dependencies through the same manager.
				ISResProxy dep_res = Singleton<SAssetBundleMgr>.It.LoadRes(ResCategoryMgr.It.other,strDep ,new DependResNotify(this) ,typeof(UnityEngine.Object));
				dep_res.Lock();//Lock to release.
				_deps.Add(dep_res);
			}
		}

		public void OnDependLoaded(){
			_nDependReq --;
			if(IsAllDependReady()){
				SetState(eState.State_LoadMain);
				LoadMain();
			}
		}

		void UnlockAllDeps(){
			for(int i =0; i<_deps.Count; i ++){
				_deps[i].Unlock();
			}
			_deps.Clear();
		}

		bool IsAllDependReady(){
			return _nDependReq <= 0;
		}
		
		void LoadMain(){
			string path = Singleton<SAssetBundleMgr>.It.MakePath(_main);
			if(_bMainScene){
				_mainRes = _category.LoadStreamingScene(path ,_mainName, new MainResNotify(this),Res.eResLifeType.lifetype_delay);
			}
			else{
				_mainRes = _category.LoadStreamingRes(path ,_mainName, new MainResNotify(this),_type ,Res.eResLifeType.lifetype_delay);
			}

			// Applies a Lock that arrived before the main resource existed.
			if(_bNeedLock)
				LockMain(true);

			SetState(eState.State_AllOK);
		}

		public void OnMainLoaded(UnityEngine.Object objLoaded){
			Log.Log.Asset.Print("SRes:{0} ret", _main);
			// The dependencies were locked only to keep them alive until the main asset loaded.
			UnlockAllDeps();
			if(_notify == null)//this is dependence notify.
				return;
			_notify.OnResNotify(objLoaded);
		}

		public void Update(){
			if(_state == eState.State_LoadMain){
				LoadMain();
			}
		}

	}
}
