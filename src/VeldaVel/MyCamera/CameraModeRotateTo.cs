/*
 * Camera mode that sweeps the camera around a moving look-at point. Over the set time it
 * interpolates the look-at point, a pitch angle, a yaw angle and a distance, places the camera
 * from those values, and aims it at the point. Init fills the values, and Start resets the clock,
 * so a later Start replays the sweep from the beginning.
 */
using UnityEngine;

namespace VeldaVel.MyCamera
{
    public class CameraModeRotateTo : BaseCameraMode
    {
        public CameraModeRotateTo()
            : base()
        {

        }

        public override string GetName()
        {
            return "rotateto";
        }

        public override BaseCameraMode Clone()
        {
            return new CameraModeRotateTo();
        }

        public void Init(
            Vector3 vCamPos,
            Vector3 vLookAt0,
            Vector3 vLookAt1,
            Vector3 vLookAtForward,
            float fXAngle0,
            float fXAngle1,
            float fYAngle0,
            float fYAngle1,
            float fDist0,
            float fDist1,
            float fTime
            )
        {
            _vLookAt0 = vLookAt0;
            _vLookAt1 = vLookAt1;
            _vLookAtForward = vLookAtForward;
            _fXAngle0 = fXAngle0;
            _fXAngle1 = fXAngle1;
            _fYAngle0 = fYAngle0;
            _fYAngle1 = fYAngle1;
            _fDist0 = fDist0;
            _fDist1 = fDist1;
            _fTotalTime = fTime;
            // Cross(up, forward) gives the side axis: forward (0,0,1) gives (1,0,0). It is not
            // normalized, so its length equals that of forward's horizontal part.
            _vLookAtRight = Vector3.Cross(Vector3.up, _vLookAtForward);
        }

        public override void Start()
        {
            _fTimePast = 0.0f;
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

            _fTimePast += Time.deltaTime;
            float t = _fTimePast / _fTotalTime;
            if (t > 1.0f)
            {
                t = 1.0f;
            }
            Vector3 vLookAt = Vector3.Lerp(_vLookAt0, _vLookAt1, t);
            float fXAngle = Mathf.Lerp(_fXAngle0, _fXAngle1, t);
            float fYAngle = Mathf.Lerp(_fYAngle0, _fYAngle1, t);
            float fDist = Mathf.Lerp(_fDist0, _fDist1, t);
            // Angles are in radians. fDist acts as the horizontal distance, and the height is
            // fDist·tan(pitch): fDist 10 with pitch π/4 puts the camera 10 above the point. Yaw 0
            // places it along forward, and yaw π/2 along the side axis.
            float fDetaY = fDist * Mathf.Tan(fXAngle);
            float fDetaFwd = fDist * Mathf.Cos(fYAngle);
            float fDetaRight = fDist * Mathf.Sin(fYAngle);

            Vector3 vPos = vLookAt + _vLookAtForward * fDetaFwd + _vLookAtRight * fDetaRight + Vector3.up * fDetaY;

            CameraImpl.SetCameraPosition(c, vPos);
            c.transform.LookAt(vLookAt);
        }


        private Vector3 _vLookAt0;
        private Vector3 _vLookAt1;
        private Vector3 _vLookAtForward;
        private Vector3 _vLookAtRight;

        private float _fXAngle0;
        private float _fXAngle1;
        private float _fYAngle0;
        private float _fYAngle1;
        private float _fDist0;
        private float _fDist1;
        private float _fTotalTime;
        private float _fTimePast;
    }
}
