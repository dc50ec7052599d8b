/*
 * Loads a JSON table that maps each bundle asset path to the paths it depends on. It turns that
 * table into named dependency lists plus a set of every path that some entry depends on.
 * LoadFromFile must run before the queries: it parses into the raw table, then MakeEx builds the
 * named lists and the depended-upon set and empties the raw table. SaveToFile rebuilds the JSON
 * from the named lists. FindAsset, IsDependOnOthers and IsLeaf answer only from the two built
 * tables.
 */
using System;
using System.Collections.Generic;
using LitJson;
using System.IO;
using System.Text;
using VeldaVel.Log;
using VeldaVel.Struct;

namespace VeldaVel.Res
{
	public class DFAsset
	{
		public List<string> deps = null;
	}
	
	public class Depend
	{
		public string path;
		public string name;
	}
	
	/// <summary>
	/// Built form of one entry. The name comes from GetNameFromPath on the key, and dependencise
	/// stays null when the raw entry had no list, which LoadAllDepend treats as having no
	/// dependencies.
	/// </summary>
	public class DFAssetEx
	{
		public string name;
		public List<Depend> dependencise = null;
	}
	
	public class DependFile
	{
		Dictionary<string, DFAsset> _data = new Dictionary<string, DFAsset>();
		Dictionary<string,DFAssetEx> _dataEx = new Dictionary<string,DFAssetEx>();
		/// <summary>
		/// Used as a set: only the keys matter, and every value is null.
		/// </summary>
		Dictionary<string,object> _beDepended = new Dictionary<string,object>();
		
		public DependFile(){}
		
		/// <summary>
		/// The depended-upon set is cleared with the tables.
		/// </summary>
		public void Reset(){
			_data.Clear();
			_dataEx.Clear();
			_beDepended.Clear();
		}
		
		public void LoadFromFile(string fn){
			try{
				// A missing file returns before MakeEx, so the built tables stay as they were.
				if(! File.Exists(fn)){
					return;
				}
				StreamReader file = new StreamReader(fn, Encoding.UTF8, false);
				string data = file.ReadToEnd();
				file.Close();
				
				// Replaces the raw table, but the built tables are not cleared here, so a second
				// load adds to the keys of the first and overwrites any it shares.
				_data = JsonMapper.ToObject< Dictionary<string, DFAsset > >(data);
			}catch(Exception e){
				UnityEngine.Debug.LogError(e);
			}
			MakeEx();
		}
		
		void AddBeDepended(string fn){
			_beDepended[fn] = null;
		}
		
		void MakeEx(){
			foreach(KeyValuePair<string,DFAsset> pair in _data)
			{
				int deps = 0;
				DFAssetEx a = new DFAssetEx();
				a.name = Singleton<SAssetBundleMgr>.It.GetNameFromPath( pair.Key);
				if(pair.Value.deps != null){
					a.dependencise = new List<Depend>();
					for(int i =0; i<pair.Value.deps.Count; i ++){
						Depend d = new Depend();
						d.path = pair.Value.deps[i];
						d.name = Singleton<SAssetBundleMgr>.It.GetNameFromPath(d.path);
						a.dependencise.Add(d);
						AddBeDepended(d.path);
					}
					deps = a.dependencise.Count;
				}
				_dataEx[pair.Key] = a;
				Log.Log.Asset.Print("{0} deps:{1}" , pair.Key , deps);
			}
			// SaveToFile writes the named lists, not this raw data.
			_data.Clear();
		}
		
		public void SaveToFile(string fn){
			try{
				// The raw data is dropped once loaded, so the entries are rebuilt from the named lists.
				Dictionary<string, DFAsset> all = new Dictionary<string, DFAsset>();
				foreach(KeyValuePair<string,DFAssetEx> pair in _dataEx){
					DFAsset a = new DFAsset();
					if(pair.Value.dependencise != null){
						a.deps = new List<string>();
						for(int i =0; i<pair.Value.dependencise.Count; i ++){
							a.deps.Add(pair.Value.dependencise[i].path);
						}
					}
					all[pair.Key] = a;
				}
				string data = JsonMapper.ToJson(all);
				StreamWriter file = new StreamWriter(fn, false, Encoding.UTF8);
				file.Write(data);
				file.Close();
			}catch(Exception e){
				UnityEngine.Debug.LogError(e);
			}
		}
		
		public DFAssetEx FindAsset(string path){
			DFAssetEx asset;
			if( _dataEx.TryGetValue(path,out asset) ){
				return asset;
			}
			// A miss on a path containing this fragment also dumps every built entry to the asset
			// log.
			if(path.IndexOf("T_Ball_Light_001_Ball") != -1 )
			{
				Dump();
			}
			return null;
		}
		
		public bool IsBeDepend(string path){
			return _beDepended.ContainsKey(path);
		}
		
		/// <summary>
		/// True for any listed key, even one whose dependency list is null.
		/// </summary>
		public bool IsDependOnOthers(string path){
			return _dataEx.ContainsKey(path);
		}
		
		public bool IsLeaf(string path){
			return ! IsBeDepend(path);
		}
		
		public void Dump(){
			foreach(KeyValuePair<string,DFAssetEx> pair in _dataEx){
				int deps = 0;
				if(pair.Value.dependencise != null){
					deps = pair.Value.dependencise.Count;
				}
				Log.Log.Asset.Print("key:{0} deps:{1}",pair.Key,deps);
			}
		}
	}
}
