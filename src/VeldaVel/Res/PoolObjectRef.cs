using UnityEngine;

namespace VeldaVel.Res
{
	/// <summary>
	/// One clone of a GameObjectPool and whether it is handed out.
	/// </summary>
	public class PoolObjectRef
	{
		public GameObject obj;
		public bool bUsed;
	}
}
