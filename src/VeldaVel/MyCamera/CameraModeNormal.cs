/*
 * Camera mode named normal whose Start, End, Update and LateUpdate do nothing, so while it is the
 * active mode it never moves the camera; Clone returns a fresh instance.
 */
using UnityEngine;

namespace VeldaVel.MyCamera
{
    /// <summary>
    /// 普通模式相机
    /// </summary>
    public class CameraModeNormal : BaseCameraMode
    {
        public CameraModeNormal()
            : base()
        {
        }

        public override string GetName()
        {
            return "normal";
        }

        public override BaseCameraMode Clone()
        {
            return new CameraModeNormal();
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
