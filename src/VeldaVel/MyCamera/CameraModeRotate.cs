/*
 * Camera mode that orbits the camera around a point, about an axis, each LateUpdate, at a rate set
 * by Init.
 */
using UnityEngine;

namespace VeldaVel.MyCamera
{
    public class CameraModeRotate : BaseCameraMode
    {
        public CameraModeRotate()
            : base()
        {

        }

        public override string GetName()
        {
            return "Rotate";
        }

        public override BaseCameraMode Clone()
        {
            return new CameraModeRotate();
        }

        public void Init(Vector3 vCenter, Vector3 vAxis, float fAngelSpeed)
        {
            _vCenter = vCenter;
            _vAxis = vAxis;
            _fAngleSpeed = fAngelSpeed;
        }

        public override void Start()
        {

        }

        public override void End()
        {

        }

        public void UpdateRotate(float delta)
        {
            Camera c = _owner.camera;
            if (c == null)
            {
                return;
            }

            // RotateAround takes degrees, so the speed is in degrees per second: 90 with a 0.5 s
            // frame turns 45°. The orbit also turns the camera's facing, and UpdateRotate can be
            // called with any delta.
            c.transform.RotateAround(_vCenter, _vAxis, _fAngleSpeed * delta);
        }

        public override void LateUpdate()
        {
            UpdateRotate(Time.deltaTime);
        }

        private Vector3 _vCenter;
        private Vector3 _vAxis;
        private float _fAngleSpeed;
    }
}
