/*
 * Base for camera behaviours: CameraItem sets the owner, calls End and Start when switching, and
 * forwards Update and LateUpdate to the active mode.
 */
using UnityEngine;

namespace VeldaVel.MyCamera
{
	public class BaseCameraMode
	{ 
		protected CameraItem _owner;

		public BaseCameraMode()
		{
		}

		public virtual string GetName()
		{
			return string.Empty;
		}
		
		public virtual BaseCameraMode Clone()
		{
			return null;
		}

		public void SetOwner(CameraItem owner)
		{
			_owner = owner;
		}

		public virtual void Start()
		{ 
		}

		public virtual void End()
		{
		}

		public virtual void Update()
		{ 
		}

		public virtual void LateUpdate()
		{
		}
	}
}
