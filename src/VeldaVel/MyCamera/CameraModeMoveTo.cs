/*
 * Camera mode that glides the camera from where it stands to a set position while turning its view
 * toward a set point, over a set time. Init gives the destination and duration, Start captures the
 * source, and LateUpdate interpolates both each frame by elapsed Time.time.
 */
using UnityEngine;

namespace VeldaVel.MyCamera
{
    /// <summary>
    /// 相机移动
    /// </summary>
    public class CameraModeMoveTo : BaseCameraMode
    {
        public CameraModeMoveTo()
            : base()
        {
        }

        public override string GetName()
        {
            return "moveto";
        }

        public override BaseCameraMode Clone()
        {
            return new CameraModeMoveTo();
        }

        public void Init(Vector3 vCamera, Vector3 vLookAt, float fTime)
        {
            _vCamDst = vCamera;
            _vLookAtDst = vLookAt;
            _fTime = fTime;
            // A zero or negative time falls back to 1 s, which also keeps the division in
            // LateUpdate off zero.
            if (_fTime <= 0.0f)
            {
                _fTime = 1.0f;
            }
        }

        public override void Start()
        {
            Camera c = _owner.camera;
            if (c == null)
            {
                return;
            }

            _vCamSrc = c.transform.position;
            // The starting look point is 10 units ahead of the camera, so the view turns smoothly
            // from its current facing. Example: with _fTime 2, both points are halfway after 1 s.
            _vLookAtSrc = _vCamSrc + c.transform.forward * 10.0f;
            _fTimeStart = Time.time;
        }

        public override void End()
        {
        }

        public override void Update()
        {

        }

        public override void LateUpdate()
        {
            Camera c = _owner.camera;
            if (c == null)
            {
                return;
            }

            // Vector3.Lerp clamps t to 0..1, so once _fTime has passed the camera holds at the
            // destination.
            float t = (Time.time - _fTimeStart) / _fTime;
            Vector3 camPos = Vector3.Lerp(_vCamSrc, _vCamDst, t);
            Vector3 lookAtPos = Vector3.Lerp(_vLookAtSrc, _vLookAtDst, t);

            CameraImpl.SetCameraPosition(c, camPos);
            c.transform.LookAt(lookAtPos);
        }

        private Vector3 _vCamSrc;
        private Vector3 _vCamDst;
        private Vector3 _vLookAtSrc;
        private Vector3 _vLookAtDst;

        private float _fTime = 1.0f;
        private float _fTimeStart = 0.0f;
    }
}
