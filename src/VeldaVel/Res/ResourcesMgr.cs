/*
 * Central cache of loaded resources, keyed by path or bundle key, where each entry carries a life
 * object that decides when it expires. Callers load through LoadLocalRes, LoadBundleRes and its
 * streaming wrappers, or DLoadBundleRes; on a cache hit the entry is marked used instead of being
 * loaded again. Update must be called each frame: it pumps the bundle managers every frame and,
 * about every 1.88 seconds, releases expired entries and asks ABMgr to unload unused bundles. The
 * class also builds the persistent-data and streaming-assets paths used for files and bundle URLs,
 * and loads the dependency table at construction.
 */
using System;
using System.Collections.Generic;
using System.Text;
using VeldaVel.Util;
using VeldaVel.AB;

namespace VeldaVel.Res
{
	/// <summary>
	/// Resources Manager
	/// </summary>
	public class ResourcesMgr
	{
		/// <summary>
		/// Seconds between the throttled passes in Update; CheckNeedUpdate counts it down with
		/// frame time.
		/// </summary>
		const float UPDATE_INTERVAL = 1.88f;
		private string _rootPersistentDataPath;
		private string _PersistentDataPath;
		private string _streamingAssetsWWWRoot;

		static ResourcesMgr _instance;
		Dictionary < string, BaseRes >  _dictRes = new Dictionary<string, BaseRes>();
		/// <summary>
		/// Number of entries removed since the last bundle cleanup; CleanUnusedABs sets it back to
		/// zero.
		/// </summary>
		int _iResFreed;
		
		float _updateDelay = 0;
		private bool _bPermitUnloadUnusedAssets = true;
		private float _fCheckDelay = 0f;
		private float _fLastCheck = 0f;
		
		List<IResMgrFilter> _filters = new List<IResMgrFilter>();

		ResourcesMgr() {
			// Set before building paths, because the path helpers go through It, which would
			// otherwise build a second manager and recurse.
			_instance = this;
			InitAllPath();
			_iResFreed = 0;
			// What each bundle asset depends on, read once the data path is known.
			SAssetBundleMgr.It.LoadDependFile(GetFullNameInExternPath("depend.json"));
		}

		static public ResourcesMgr It{
			get{
				if( _instance == null){
					new ResourcesMgr();
				}
				return _instance;
			}
		}

		/// <summary>
		/// In the editor this is the folder above Assets, in desktop players two levels above the
		/// data folder, and elsewhere the persistent data path, ending in a slash unless empty.
		/// </summary>
		static string initGetRootPersistentDataPath(){
			string path;
			switch(UnityEngine.Application.platform)
			{
			case UnityEngine.RuntimePlatform.OSXEditor:
			case UnityEngine.RuntimePlatform.WindowsEditor:
				path = UnityEngine.Application.dataPath + @"/../";
				break;
			case UnityEngine.RuntimePlatform.OSXPlayer:
			case UnityEngine.RuntimePlatform.WindowsPlayer:
				path = UnityEngine.Application.dataPath + @"/../../";
				break;
			case UnityEngine.RuntimePlatform.IPhonePlayer:
			case UnityEngine.RuntimePlatform.Android:
				path = UnityEngine.Application.persistentDataPath;
				break;
				
			default:
				path = UnityEngine.Application.persistentDataPath;
				break;
			}
			
			return SureCompletePath(path);
		}
		
		static string initGetPersistentDataPath(){
			// Relies on the root ending in a slash, so /data/app/ becomes /data/app/UData/.
			return initGetRootPersistentDataPath()+"UData/";
		}

		static public string GetRootPersistentDataPath(){
			return It.ItGetRootPersistentDataPath();
		}
		public string ItGetRootPersistentDataPath(){
			return _rootPersistentDataPath;
		}

		static public string GetPersistentDataPath(){
			return It.ItGetPersistentDataPath();
		}
		public string ItGetPersistentDataPath(){
			return _PersistentDataPath;
		}

		/// <summary>
		/// Appends a slash only when it is missing, so abc becomes abc/ and abc/ is unchanged; an
		/// empty path stays empty rather than becoming a lone slash.
		/// </summary>
		static string SureCompletePath(string path){
			if( path.Length == 0 ) return string.Empty;
			if(path[path.Length-1] != '/'){
				path += '/';
			}
			return path;
		}

		void InitAllPath(){
			// The root must be stored first, because the folder paths below read it through
			// GetRootPersistentDataPath.
			_rootPersistentDataPath = initGetRootPersistentDataPath();
			_PersistentDataPath = initGetPersistentDataPath();

			// Both subfolders that the WTF and UData path helpers point into are passed to
			// PathUtil.SurePath before any file under them is used.
			PathUtil.SurePath(RootGetFullNameInExternPath("WTF/"));
			PathUtil.SurePath(RootGetFullNameInExternPath("UData/"));

			_streamingAssetsWWWRoot = UnityEngine.Application.streamingAssetsPath;
			if(!_streamingAssetsWWWRoot.Contains("://")) //U3D bug,sometime return fullname,sometime return not have path
				_streamingAssetsWWWRoot = "file://" + _streamingAssetsWWWRoot;
			_streamingAssetsWWWRoot = SureCompletePath(_streamingAssetsWWWRoot);
		}

		static public string GetABFullNameInExternPath(string strFileName){
			StringBuilder sb = new StringBuilder(255);
			sb.AppendFormat("file://{0}{1}",GetPersistentDataPath(),strFileName);
			string strRet = sb.ToString();
			strRet = strRet.Replace(" ","%20");
			return strRet;
		}
		static public string GetFullNameInExternPath(string strFileName){
			StringBuilder sb = new StringBuilder(255);
			sb.AppendFormat("{0}{1}",GetPersistentDataPath(),strFileName);
			return sb.ToString();
		}
		
		
		static public string RootGetFullNameInExternPath(string strFileName){
			StringBuilder sb = new StringBuilder(255);
			sb.AppendFormat("{0}{1}",GetRootPersistentDataPath(),strFileName);
			return sb.ToString();
		}
		
		static public string WTFGetFullNameInExternPath(string strFileName){
			StringBuilder sb = new StringBuilder(255);
			sb.AppendFormat("{0}WTF/{1}",GetRootPersistentDataPath(),strFileName);
			return sb.ToString();
		}

		static public string GetWWWPathInStreamingAssets(string fn){
			return string.Format("{0}{1}",It._streamingAssetsWWWRoot,fn);
		}

		#region filters
		public void AddFilter(IResMgrFilter filter){
			_filters.Add(filter);
		}
		/// <summary>
		/// Each filter hears the numeric id of every entry removed from the cache, in registration
		/// order.
		/// </summary>
		void CallFilterOnResFreed(int idRes){
			if(_filters.Count == 0) return;
			for( int i=0; i<_filters.Count; i ++){
				_filters[i ].OnResFreed(idRes);
			}
		}
		#endregion
		// Add to Pool
		void AddRes(string strPath ,BaseRes res){
			_dictRes[strPath] = res;
		}

		/// <summary>
		/// A hit calls SetUsed, so a lookup alone refreshes the entry's lifetime; a miss returns
		/// null without loading.
		/// </summary>
		public BaseRes FindRes(string strPath){
			BaseRes res;
			if( _dictRes.TryGetValue(strPath ,out res) ){
				res.SetUsed();
				return res;
			}
			return null;
		}
		/// <summary>
		/// Order matters: the resource leaves its category and unloads, then its key is dropped,
		/// then the filters hear its id.
		/// </summary>
		void RemoveRes(string key , BaseRes res){
			ReleaseRes(res);
			_dictRes.Remove(key);
			CallFilterOnResFreed(res.nID);
			_iResFreed ++;
		}

		void ReleaseRes(BaseRes res){
			res.RemoveFromCategory();
			res.Unload();
		}
		/// <summary>
		/// Loads the local res.
		/// </summary>
		/// <returns>The local res.</returns>
		/// <param name="strPath">String path.</param>
		/// <param name="life">Life.</param>
		public BaseRes LoadLocalRes(string strPath, eResLifeType life= eResLifeType.lifetype_delay){
			BaseRes ret = FindRes(strPath);
			if(ret != null){
				ret.SetUsed();
				return ret;
			}

			LocalRes res = new LocalRes();
			// The entry is added whatever Load returned, so a failed load is cached too and later
			// calls for this path get the same entry without retrying.
			UnityEngine.Object obj = UnityEngine.Resources.Load(strPath);
			res.Init(obj);
			AddRes(strPath,res);
			res.ChangeResLife(life);
			
			return res;
		}
		/// <summary>
		/// Loads the local prefab.
		/// </summary>
		/// <returns>The local prefab.</returns>
		/// <param name="strPath">String path.</param>
		/// <param name="life">Life.</param>
		public UnityEngine.Object LoadLocalPrefab(string strPath, eResLifeType life= eResLifeType.lifetype_delay){
			// Bypasses the cache, so the result has no entry, lifetime or expiry here.
			return UnityEngine.Resources.Load(strPath);
		}

		/// <summary>
		/// Loads the streaming res.
		/// </summary>
		/// <returns>The streaming res.</returns>
		/// <param name="path">Path.</param>
		/// <param name="name">Name.</param>
		/// <param name="notify">Notify.</param>
		/// <param name="type">Type.</param>
		/// <param name="life">Life.</param>
		public BaseRes LoadStreamingRes(string path ,
		                                string name , 
		                                ResNotify notify ,
		                                System.Type type ,
		                                eResLifeType life= eResLifeType.lifetype_delay){
			return LoadBundleRes(path ,name ,notify ,type ,false ,life);
		}

		/// <summary>
		/// Loads the streaming scene.
		/// </summary>
		/// <returns>The streaming scene.</returns>
		/// <param name="path">Path.</param>
		/// <param name="name">Name.</param>
		/// <param name="notify">Notify.</param>
		/// <param name="life">Life.</param>
		public BaseRes LoadStreamingScene(string path , 
		                            string name, 
		                            ResNotify notify,
		                            eResLifeType life= eResLifeType.lifetype_delay){
			return LoadBundleRes(path ,name ,notify ,null ,true,life);
		}
		
		public string BuildBundleString(string url, string name, Type t){
			StringBuilder sb = new StringBuilder(url,255);
			if(t== null) {
				sb.AppendFormat(@"/[{0}]" ,name);
			}
			else{
				sb.AppendFormat(@"/[{0}{1}]" ,name ,t.ToString());
			}
			return sb.ToString();
		}
		
		private AB.AB LoadAB(string url ,
		                     string name, 
		                     ResNotify notify ,
		                     Type type ,
		                     bool bScene){
			if(bScene){
				return ABMgr.It.LoadABScene(url,name,notify);
			}
			return ABMgr.It.LoadAB(url,name,notify,false,type);
		}

		public BaseRes FindBundleRes(string url, string name, Type t){
			string key = BuildBundleString(url,name,t);
			return FindRes(key);
		}
		/// <summary>
		/// Loads the bundle res.
		/// </summary>
		/// <returns>The bundle res.</returns>
		/// <param name="url">URL.</param>
		/// <param name="name">Name.</param>
		/// <param name="notify">Notify.</param>
		/// <param name="type">Type.</param>
		/// <param name="bScene">If set to <c>true</c> b scene.</param>
		/// <param name="life">Life.</param>
		public BaseRes LoadBundleRes(string url, string name, 
		                                ResNotify notify ,
		                                Type type ,
		                                bool bScene = false,
		                                eResLifeType life= eResLifeType.lifetype_delay){
			string key = BuildBundleString(url,name,type);
			BaseRes res = FindRes(key);
			BundleRes b;

			// On a hit the bundle is still requested again, and the entry's lifetime is replaced
			// by the one passed in.
			if(res != null){
				b = res as BundleRes;
				LoadAB(url, name, notify, type, bScene);//load not found assets
				res.ChangeResLife(life);
				res.SetUsed();
				if(notify != null)
					notify.res = b;
				return res;
			}

			 AB.AB pAB = LoadAB(url, name, notify, type, bScene);
			// Nothing is cached when ABMgr returns no bundle, so the next call tries again.
			if(pAB == null) return null;

			BundleRes br = new BundleRes();
			br.Init(pAB ,name,type);
			AddRes(key,br);
			
			if(notify != null)
				notify.res = br;

			br.ChangeResLife(life);
			return br;
		}

		public void OnBundleReqOver(string url ,string name, UnityEngine.Object obj){}

		/// <summary>
		/// Counts down by frame time and resets to 1.88 seconds; because it starts at zero, the
		/// first Update runs the full pass at once.
		/// </summary>
		bool CheckNeedUpdate(){
			_updateDelay -= UnityEngine.Time.deltaTime;
			if( _updateDelay <= 0){
				_updateDelay = UPDATE_INTERVAL;
				return true;
			}
			return false;
		}
		
		public void Update(){
			ABMgr.It.UpdateEachFrame();
			SAssetBundleMgr.It.Update();
			if(! CheckNeedUpdate() )
				return;
			ABMgr.It.Update();
			ResCategoryMgr.It.Update();
			ReleaseExpiredRes();
			CheckCleanUnusedABs();
		}

		void ImplReleaseExpiredRes(bool bForce = false){
			// Keys are gathered first because RemoveRes deletes from the dictionary, which cannot
			// change while it is being enumerated.
			List<string> lstKeys =  new List<string>();
			foreach( KeyValuePair < string, BaseRes > pair in _dictRes){
				if(bForce || pair.Value.IsExpired() )
					lstKeys.Add(pair.Key);
			}
			
			//Release Res.
			for( int i =0; i <lstKeys.Count; i ++){
				string strKey = lstKeys[i];
				Log.Log.Asset.Print("ToRelease Res:" + strKey);
				BaseRes r = _dictRes[strKey];
				RemoveRes(strKey ,r);
			}
		}

		void ReleaseExpiredRes(){
			// The permission flag gates only this periodic path; FreeAllExpiredRes releases
			// without checking it.
			if(!_bPermitUnloadUnusedAssets){
				return;
			}
			ImplReleaseExpiredRes();
		}
		
		/// <summary>
		/// Raises the level was loaded event.
		/// </summary>
		public void OnLevelWasLoaded(){
			// Life objects hear of the new level before the sweep below, so any change they make
			// counts toward what is freed.
			foreach( KeyValuePair < string, BaseRes > pair in _dictRes){
				pair.Value.OnLevelWasLoaded();
			}
			FreeAllExpiredRes();
			// A zero delay lets the next periodic check pass its delay gate, though the ten-second
			// spacing still applies.
			SetCheckCleanUnusedAssetsDelay(0.0f);
		}
		public void SetPermitUnloadUnusedAssets(bool bSet){
			_bPermitUnloadUnusedAssets = bSet;
		}

		public void SetCheckCleanUnusedAssetsDelay(float fDelay){
			_fCheckDelay = UnityEngine.Time.time + fDelay;
		}

		/// <summary>
		/// Unforced, it needs permission, a passed delay and ten seconds since the last run: with
		/// the last run at 30, time 35 is skipped and 40 runs. Forced skips all three gates and
		/// leaves the last-run time unchanged.
		/// </summary>
		public void CheckCleanUnusedABs(bool bForce = false)
		{
			if(!bForce){
				if(!_bPermitUnloadUnusedAssets){ return; }
				if(UnityEngine.Time.time < _fCheckDelay) return;
				if(UnityEngine.Time.time - _fLastCheck < 10.0f) return;
				_fLastCheck = UnityEngine.Time.time;
			}
			CleanUnusedABs();
		}
		
		private void CleanUnusedABs(){
			ABMgr.It.CheckUnloadUnused();
			_iResFreed = 0;
		}
		
		/// <summary>
		/// Frees all expired res.
		/// </summary>
		/// <param name="bForce"></param>
		public void FreeAllExpiredRes(bool bForce = false){
			// With bForce every entry goes, not just expired ones, and bundle cleanup then runs
			// without its gates.
			ImplReleaseExpiredRes(bForce);
			CleanUnusedABs();
		}

		public void ReleaseAll(bool bForceAll = false)
		{
			// Without bForceAll, only entries that can expire are marked and never-expiring ones
			// stay cached; with it, every entry is marked and then force-freed.
			List<string> lstForce = new List<string>();
			foreach(KeyValuePair< string,BaseRes> pair in _dictRes){
				if(bForceAll){
					lstForce.Add(pair.Key);
					continue;
				}
				if(! pair.Value.IsNeverExpire()){
					lstForce.Add(pair.Key);//this Res No way load again,so set toRelease
					continue;
				}
			}
			
			foreach( string key in lstForce){
				_dictRes[key].SetToRelease(bForceAll);
			}
			
			FreeAllExpiredRes(bForceAll);
		}


		#region Dynamic Load Bundle

		/// <summary>
		/// Loads the asset at once from the bundle file at url (a disk path) and caches it like a
		/// local resource; null when the file or the asset is missing.
		/// </summary>
		public UnityEngine.Object DLoadBundleRes(string url, string name, eResLifeType life= eResLifeType.lifetype_delay){
			string key = BuildBundleString(url,name,null);
			LocalRes res = FindRes(key) as LocalRes;
			if(res == null){
				res = new LocalRes();
				// Synchronous load from disk; with a null bundle the entry is still cached without
				// Init, so later calls return it without retrying.
				UnityEngine.AssetBundle ab = UnityEngine.AssetBundle.CreateFromFile(url);
				if(ab != null){
					res.Init(ab.Load(name));
					// Unload(false) frees the bundle's data but keeps the loaded object alive.
					ab.Unload(false);
				}
				AddRes(key,res);
			}
			res.ChangeResLife(life);
			return res.GetObject();
		}
		
		#endregion

		public void Dump(){
			Log.Logger logger = Log.Log.Asset;
			logger.Print("------ ResourceMgr ---------");
			logger.Print("Count:{0}" ,_dictRes.Count);
			foreach( KeyValuePair < string, BaseRes > pair in _dictRes){
				logger.Print("  {0} {1}", pair.Key , pair.Value.Dump());
			}
		}
	}
}
