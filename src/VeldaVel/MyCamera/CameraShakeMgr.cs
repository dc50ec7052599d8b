using UnityEngine;
using VeldaVel.Struct;
using System.Collections.Generic;

namespace VeldaVel.MyCamera
{
    public class CameraShakeMgr : Singleton<CameraShakeMgr>
    {
        public CameraShakeMgr()
        {
        }

        public void LateUpdate()
        {
            if (_shakeInfos.Count == 0)
            {
                return;
            }

            bool bAllEnd = true;
            // Finished shakes stop moving the camera. The list is only cleared once all of them
            // have ended.
            foreach (CameraShakeInfo si in _shakeInfos)
            {
                si.Update();
                if (!si.IsEnd)
                {
                    bAllEnd = false;
                }
            }

            if (bAllEnd)
            {
                _shakeInfos.Clear();
            }
        }

        /// <summary>
        /// 设置震动信息
        /// </summary>
        public void SetShakeInfo(float fLifeTime, float fAmpH, float fFreqH, float fPhaseH,
            float fAmpV, float fFreqV, float fPhaseV)
        {
            // A new call replaces any running shakes, taking their offsets off the camera first. An
            // axis is only shaken when its amplitude is positive. The shake moves the main camera
            // of the moment; with no main camera nothing shakes.
            foreach (CameraShakeInfo si in _shakeInfos)
            {
                si.Stop();
            }
            _shakeInfos.Clear();
            if (CameraMgr.It.GetMainCamera() == null)
            {
                return;
            }
            _camera = CameraMgr.It.GetMainCamera().transform;
            if (fAmpH > 0.0f)
            {
                _shakeInfos.Add(new CameraShakeInfo(_camera, fLifeTime, eCameraShakeType.Horizontal, fAmpH, fFreqH, fPhaseH));
            }
            if (fAmpV > 0.0f)
            {
                _shakeInfos.Add(new CameraShakeInfo(_camera, fLifeTime, eCameraShakeType.Vertical, fAmpV, fFreqV, fPhaseV));
            }
        }

        private Transform _camera;
        private List<CameraShakeInfo> _shakeInfos = new List<CameraShakeInfo>();
    }
}
