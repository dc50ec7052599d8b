/*
 * Shakes one transform back and forth along a single world axis with a sine wave whose amplitude
 * falls linearly to zero over its life. Each Update removes the previous offset before adding the
 * new one, so any other movement of the transform between frames is kept. At the end, the last
 * offset is removed and IsEnd turns true.
 */
using UnityEngine;

namespace VeldaVel.MyCamera
{
    public class CameraShakeInfo
    {
        public CameraShakeInfo(Transform trans, float fLifeTime, eCameraShakeType eType, float fAmp, float fFreq, float fPhase)
        {
            _transform = trans;
            _eShakeType = eType;
            _fAmp = fAmp;
            _fFreq = fFreq;
            _fPhase = fPhase;
            _fStartTime = Time.time;
            // Time.time does not change within a frame, so this equals fLifeTime.
            _fLifeTime = fLifeTime + Time.time - _fStartTime;
            _vBackupPosition = _transform.position;
        }

        public void Update()
        {
            if (_transform != null && !_bEnd)
            {
                float dt = Time.time - _fStartTime;
                if (dt < _fLifeTime)
                {
                    Vector3 newPos = _transform.position - _vOffset;
                    Vector3 norADir = Vector3.up;
                    // Horizontal shakes along world right; any other type shakes along world up.
                    if (_eShakeType == eCameraShakeType.Horizontal)
                    {
                        norADir = Vector3.right;
                    }
                    float ttl = (_fLifeTime - dt) / _fLifeTime;
                    if (ttl < 0.0f)
                    {
                        ttl = 0.0f;
                    }
                    // Example: amplitude 0.1, frequency 5, phase 0 and life 1 s. At 0.05 s the
                    // sine is 1 and ttl is 0.95, giving an offset of -0.095 along the axis.
                    _vOffset = norADir * -Mathf.Sin(PI2 * (dt * _fFreq) + _fPhase) * _fAmp * ttl;
                    newPos += _vOffset;
                    _transform.position = newPos;
                }
                else
                {
                    // Once the life is over, the last offset is removed and the shake ends. A life
                    // of 0 or less ends on the first Update with no offset applied.
                    Vector3 newPos = _transform.position - _vOffset;
                    CameraImpl.SetCameraPosition(_transform, newPos);
                    _bEnd = true;
                }
            }
        }

        /// <summary>
        /// Ends the shake at once and takes its last offset off the camera.
        /// </summary>
        public void Stop()
        {
            if (_transform != null && !_bEnd)
            {
                CameraImpl.SetCameraPosition(_transform, _transform.position - _vOffset);
                _bEnd = true;
            }
        }

        public bool IsEnd
        {
            get { return _bEnd; }
        }

        private const float PI2 = 6.28318f;

        //方向
        private eCameraShakeType _eShakeType;
        //幅度0-1
        private float _fAmp = 0.1f;
        //频率0-无穷
        private float _fFreq = 5;
        //持续时间
        private float _fLifeTime;

        //相位
        private float _fPhase;

        //开始时间
        private float _fStartTime;

        //相机
        private Transform _transform;

        //备份位置
        private Vector3 _vBackupPosition = Vector3.zero;

        //当前偏移量
        private Vector3 _vOffset = Vector3.zero;

        private bool _bEnd;
    }
}
