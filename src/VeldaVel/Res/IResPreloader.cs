/*
 * Holds the per-frame cost threshold that preloaders check before yielding, and the base preloader
 * whose Preload coroutine subclasses override.
 */
using System.Collections;

namespace VeldaVel.Res
{
	public class UtilPreload{
		public UtilPreload(){}
		/// <summary>
		/// A cost of 19 keeps going; 20 or more yields.
		/// </summary>
		static public bool IsToYield(int nCost){
			if(nCost >= 20){ //one frame is about 21ms
				return true;
			}
			return false;
		}
	}

	public class IResPreloader{
		public IResPreloader(){}
		public virtual IEnumerator Preload(){return null;}
	}
}
