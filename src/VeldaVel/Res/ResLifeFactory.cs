/*
 * Lazily created singleton that maps a lifetime type to the life object wrapping a resource.
 */
namespace VeldaVel.Res
{
	public class ResLifeFactory
	{
		static ResLifeFactory _instance;
		public ResLifeFactory() { }
		static public ResLifeFactory It {
			get {
				if(_instance == null){
					_instance = new ResLifeFactory();
				}
				return _instance;
			}
		}
		public BaseResLife CreateLifeObject(eResLifeType type ,BaseRes res ){
			switch(type){
			case eResLifeType.lifetype_neverexpired:{
					return new ResLifeNeverExpired(res);
				}
			case eResLifeType.lifetype_keepinscene:{
					return new ResLifeKeepInScene(res);
				}
			case eResLifeType.lifetype_unloadASA:{
					return new ResLifelifetype_unloadASA(res);
				}
			case eResLifeType.lifetype_torelease:{
					return new ResLifeToRelease(res);
				}
			// Any value not listed above, the delay type included, gets ResLifeDelay.
			default:{
					return new ResLifeDelay(res);
				}
			}
		}
	}
}
