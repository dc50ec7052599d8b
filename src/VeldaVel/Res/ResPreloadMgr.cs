/*
 * Singleton that queues preloaders and runs them one after another as nested coroutines on the
 * caller's MonoBehaviour, exposing progress as a fraction.
 */
using System.Collections;
using System.Collections.Generic;

namespace VeldaVel.Res
{
	public class ResPreloadMgr
	{
		static ResPreloadMgr _instance;
		List<IResPreloader> _toPreload = new List<IResPreloader>();
		int _nPreloadCost;
		float _fPercent;
		
		public ResPreloadMgr(){}
		static public ResPreloadMgr It{
			get{
				if(_instance == null){
					_instance = new ResPreloadMgr();
				}
				return _instance;
			}
		}
		
		public void Register(IResPreloader preloader){
			_toPreload.Add(preloader);
		}
		
		public float GetPercent(){
			return _fPercent;
		}
		
		public IEnumerator Preload(UnityEngine.MonoBehaviour obj){
			_fPercent = 0f;
			if(_toPreload.Count > 0){
				// Each finished preloader adds an equal share: with 4 queued, progress goes 0.25,
				// 0.5, 0.75, then is set to exactly 1.
				float fStep = 1.0f / _toPreload.Count;
				foreach( IResPreloader preloader in _toPreload){
					yield return obj.StartCoroutine(preloader.Preload());
					_fPercent += fStep;
				}
				// Emptied after the run, so a second Preload call does nothing unless new
				// preloaders were registered.
				_toPreload.Clear();
			}
			_fPercent = 1.0f;
		}
	}
}
