/*
 * Copies a target transform's position and rotation onto the owner's camera on Start and every
 * Update, plus the field of view when the target has a Camera.
 */
using UnityEngine;

namespace VeldaVel.MyCamera
{
	public class CameraModeAlign : BaseCameraMode
	{
		Camera _target;
		Transform _tranTarget;

		public CameraModeAlign()
		{
		}

		public override string GetName()
		{
			return "align";
		}

		public override BaseCameraMode Clone()
		{
			return new CameraModeAlign();
		}

		public void Init(Transform t)
		{
			_tranTarget = t;
			// t.camera is null when t has no Camera component, and then only position and rotation
			// are copied.
			_target = t.camera;
		}

		public void Init(Camera c)
		{
			_target = c;
			_tranTarget = c.transform;
		}

		public override void Start()
		{
			Align();
		}

		public override void End()
		{
		}

		public override void Update()
		{
			Align();
		}

		void Align()
		{
			if ( _tranTarget == null ) {
				return ;
			}
			
			Camera cam = _owner.camera;
			if ( cam == null ) {
				return ;
			}

			CameraImpl.SetCameraPosition(cam, _tranTarget.position);
			cam.transform.rotation = _tranTarget.rotation;

			if ( _target != null ) {
				cam.fieldOfView = _target.fieldOfView;
			}
		}

	}
}
