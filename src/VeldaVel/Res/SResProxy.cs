namespace VeldaVel.Res
{
	public class SResProxy_Res : ISResProxy{
		BaseRes _res;
		public SResProxy_Res(BaseRes res){_res = res;}
		// A load that could not start gave no resource: there is nothing to lock.
		public void Lock(){ if(_res != null) _res.Lock();}
		public void Unlock(){ if(_res != null) _res.Unlock();}
	}

	/// <summary>
	/// Locks the request's main resource, now or once it has been asked for.
	/// </summary>
	public class SResProxy_SAsset : ISResProxy{
		SAssetBundleLoadReq _res;
		public SResProxy_SAsset(SAssetBundleLoadReq res){_res = res;}
		public void Lock(){ _res.Lock();}
		public void Unlock(){ _res.Unlock();}
	}
}
