using UnityEngine;

namespace VeldaVel.MyCamera
{
    /// <summary>
    /// Places the camera and its aim from two points given in another transform's local space.
    /// </summary>
    public class CameraModeSpaceLookAt : BaseCameraMode
    {
        public CameraModeSpaceLookAt()
            : base()
        {

        }

        public override string GetName()
        {
            return "slookat";
        }

        public override BaseCameraMode Clone()
        {
            return new CameraModeSpaceLookAt();
        }

        public void Init(Transform space, Vector3 vSrc, Vector3 vDst)
        {
            _space = space;
            _vSrc = vSrc;
            _vDst = vDst;
        }

        /// <summary>
        /// Both points are local to _space, so the camera follows its movement, rotation and scale.
        /// Without a space (no Init, or the space was destroyed) the camera is left where it is.
        /// </summary>
        private void LookAt()
        {
            Camera c = _owner.camera;
            if (c == null || _space == null)
            {
                return;
            }
            Matrix4x4 mat = _space.localToWorldMatrix;
            Vector3 target = mat.MultiplyPoint(_vSrc);
            Vector3 dest = mat.MultiplyPoint(_vDst);
            c.transform.position = target;
            c.transform.LookAt(dest);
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
            LookAt();
        }

        public Transform _space;
        public Vector3 _vSrc;
        public Vector3 _vDst;
    }
}
