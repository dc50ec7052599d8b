/*
 * A mode that does nothing, so switching to it leaves the camera wherever the previous mode put
 * it; Init ignores its argument.
 */
using UnityEngine;

namespace VeldaVel.MyCamera
{
	public class CameraModeFixed : BaseCameraMode
	{
		public CameraModeFixed()
		{
		}

		public override string GetName()
		{
			return "fixed";
		}

		public override BaseCameraMode Clone()
		{
			return new CameraModeFixed();
		}

		public void Init(Camera c)
		{
		}

		public override void Start()
		{
		}

		public override void End()
		{
		}

		public override void Update()
		{
		}

		public override void LateUpdate()
		{
		}

	}
}
