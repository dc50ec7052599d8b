/*
 * Passes a prefab path and pool size to GPoolMgr and returns the result as a GameObject, or null
 * if the result is some other type.
 */
using VeldaVel.Struct;

namespace VeldaVel.Res
{
	public class Decoreate_ResPool
	{
		public Decoreate_ResPool(){}

		static public UnityEngine.GameObject LocalRes_Instantiate(string strPath ,int nPoolSize){
			return GPoolMgr.It.InstantiateLocalPrefab(strPath, nPoolSize) as UnityEngine.GameObject;
		}
	}
}
