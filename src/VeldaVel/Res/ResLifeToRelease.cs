/*
 * Lifetime that marks a resource for the next expiry sweep: it always reports expired, and a use
 * before that sweep moves the resource back to the delay lifetime.
 */
namespace VeldaVel.Res
{
	public class ResLifeToRelease : BaseResLife{
		public ResLifeToRelease(BaseRes res):base(res) { }
		public override void SetUsed() {
			if (_res == null) return;
			_res.ChangeResLife(eResLifeType.lifetype_delay);
		}
		public override bool IsExpired() { return true; }
		public override bool IsNeverExpire() { return false; }
		public override void OnLevelWasLoaded() { }
		public override int GetPriorityValue() { return 999; }
		public override string Dump() { return "0"; }
	}
}
