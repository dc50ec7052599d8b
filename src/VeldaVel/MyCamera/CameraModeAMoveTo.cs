/*
 * Moves the owner's camera in a straight line to a target. It accelerates at a constant rate over
 * the first half of the distance and brakes at the same rate over the second, then snaps onto the
 * target.
 */
using UnityEngine;

namespace VeldaVel.MyCamera
{
	public class CameraModeAMoveTo : BaseCameraMode
	{
		Vector3 _vTarget;

		float _aspeed = 10.0f;			// add speed
		float _maxspeed = 10.0f;
		float _speed = 0.0f;			// current speed
		float _halftime = 0.0f;
		float _timePast = 0.0f;

		public CameraModeAMoveTo()
		{
		}

		public override string GetName()
		{
			return "amoveto";
		}

		public override BaseCameraMode Clone()
		{
			return new CameraModeAMoveTo();
		}

		public void Init( Vector3 tar, float aspeed )
		{
			_vTarget = tar;
			_aspeed = aspeed;
		}

		public override void Start()
		{
			if ( _aspeed == 0.0f ) {
				return ;
			}

			_speed = 0;

			Camera cam = _owner.camera;
			Vector3 diff = _vTarget - cam.transform.position;
			float dist = diff.magnitude;
 
			// Covering half the distance d takes t where a·t²/2 = d/2, so t = sqrt(d/a); for
			// example d 40 and a 10 give t 2 and a peak speed of 20.
			_halftime = Mathf.Sqrt( dist / _aspeed);	//上半段花费的时间
			_timePast = 0;

			_maxspeed = _halftime * _aspeed;
		}

		public override void End()
		{
		}

		public override void Update()
		{
		}

		void CaluSpeed()
		{
			if (_timePast > _halftime) {
				// Speed reaches zero at twice the half time, for example at 4 seconds in the case
				// above.
				_speed = _maxspeed - ((_timePast - _halftime)) * _aspeed;
			} else {
				_speed = _timePast * _aspeed;
			}
		}

		public override void LateUpdate()
		{
			_timePast += Time.deltaTime;

			CaluSpeed();
			
			float dist = _speed * Time.deltaTime;

			Camera cam = _owner.camera;
			Vector3 diff = _vTarget - cam.transform.position;
			float f = diff.magnitude;
			if (f == 0) {
				return ;
			}

			// Snaps to the target when this step would overshoot it, or when the slowdown has used
			// up the speed.
			if (dist >= f || dist <= 0) {
				cam.transform.position = _vTarget;
			} else {
				CameraImpl.SetCameraPosition(cam, cam.transform.position + diff / f * dist);
			}
		}

	}
}
