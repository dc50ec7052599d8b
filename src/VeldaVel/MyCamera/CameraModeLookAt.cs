/*
 * Places the owner's camera at a distance from a point along a rotated direction and turns it to
 * face that point. It does this once on Start, or with smoothing on every LateUpdate.
 */
using UnityEngine;

namespace VeldaVel.MyCamera
{
	public class CameraModeLookAt : BaseCameraMode
	{
		Transform _target;
		Vector3 _vForward;
		Vector3 _vTarget;
		float _fDist;
		Vector3 _vEuler;

		Vector3 _vCurVelocity = Vector3.zero;
		bool _bFlashTo = true;
		
		public CameraModeLookAt()
		{
		}

		public override string GetName()
		{
			return "lookat";
		}

		public override BaseCameraMode Clone()
		{
			return new CameraModeLookAt();
		}

		public void Init(Transform target , Vector3 vForward, float fDist, Vector3 vEuler, bool bFlashTo = true)
		{
			_target = target;
			_vForward = vForward;
			// The target's position is read only once here, so later movement of the target is not
			// followed.
			_vTarget = _target.position;
			_fDist = fDist;
			_vEuler = vEuler;

			_vCurVelocity = Vector3.zero;
			_bFlashTo = bFlashTo;
		}

		public override void Start()
		{
			LookAt();
		}

		public override void End()
		{
		}

		public override void Update()
		{
		}

		public void LookAt()
		{
			if ( _target == null ) {
				return ;
			}

			Camera cam = _owner.camera;
			if ( cam == null ) {
				return ;
			}

			Quaternion qEuler = Quaternion.Euler( _vEuler.x, _vEuler.y, _vEuler.z);
			Matrix4x4 mat = new Matrix4x4();
			mat.SetTRS( Vector3.zero, qEuler, Vector3.one);

			// For example, forward (0,0,-1) rotated by Euler (30,0,0) gives (0,0.5,-0.866); at
			// distance 10 the camera sits 5 above and 8.66 behind the point.
			Vector3 vDir = mat.MultiplyPoint3x4( _vForward );
			Vector3 vCen = _vTarget;

			Vector3 vTo = vCen + vDir * _fDist;
			if (_bFlashTo) {
				CameraImpl.SetCameraPosition(cam, vTo);
			} else {
				// SmoothDamp with a one-second smooth time eases the camera toward the spot across
				// frames.
				CameraImpl.SetCameraPosition( cam, 
				                             Vector3.SmoothDamp(cam.transform.position, vTo, ref _vCurVelocity, 1.0f) );
			}

			cam.transform.LookAt( vCen );
		}

		public override void LateUpdate()
		{
			if (!_bFlashTo) {
				LookAt();
			}
		}
	}

}
