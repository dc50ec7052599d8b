namespace VeldaVel.Res
{
	public class SResProxy_Res : ISResProxy{
		BaseRes _res;
		public SResProxy_Res(BaseRes res){_res = res;}
		public void Lock(){ _res.Lock();}
		public void Unlock(){_res.Unlock();}
	}

	/// <summary>
	/// Lock and Unlock do nothing, so dependency locks taken through this proxy have no effect.
	/// </summary>
	public class SResProxy_SAsset : ISResProxy{
		SAssetBundleLoadReq _res;
		public SResProxy_SAsset(SAssetBundleLoadReq res){_res = res;}
		public void Lock(){}
		public void Unlock(){}
	}
}
