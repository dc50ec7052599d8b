/*
 * Moves a flying effect's Transform toward a target each frame, with one controller class per path
 * shape: a waypoint list, a straight line, a vertical arc and a turning wave. Each controller is
 * set up by its Init and then driven by Update(effect, vTar). Update advances a private position
 * by speed × Time.deltaTime, snaps to vTar and sets the over flag once the remaining straight
 * distance fits in one step, and writes position and facing to the Transform. The arc and the wave
 * add an offset to the output without storing it. FlyControlFactory builds the line or the arc
 * controller from an eFlyControl value.
 */
using UnityEngine;

namespace VeldaVel.Base.Effect
{
    /// <summary>
    /// 线性飞行，到达目标速度
    /// </summary>
    public class FlyPointListControl : IFlyControl
    {
        /// <summary>
        /// Acceleration in units per second squared; only positive values change the speed.
        /// </summary>
        protected float _fAccelerateSpeed;
        protected float _fSpeed;
        protected Vector3 _vPos;
        protected Vector3 _lastPos;
        /// <summary>
        /// Waypoints: index 0 is the start, and the last entry is never read because the live vTar
        /// takes its place.
        /// </summary>
        protected Vector3[] _ps;
        protected int _indexTar;
        protected bool _bOver;

        public FlyPointListControl()
        {
            _fAccelerateSpeed = 0;
            _fSpeed = 0;
        }

        public void Init(Vector3[] ps, float fSpeed, float accellerateSpeed = 0)
        {
            // A rejected Init leaves the fields as they were; on a fresh controller the speed
            // stays 0, so Update holds the Transform at the zero vector and IsOver stays false.
            if (fSpeed <= 0 || ps.Length < 2)
            {
                return;
            }

            _fAccelerateSpeed = accellerateSpeed;
            _fSpeed = fSpeed;
            _ps = ps;
            _vPos = ps[0];
            _indexTar = 1;
            _lastPos = _vPos;
            _bOver = false;
        }

        public bool IsOver()
        {
            return _bOver;
        }
        private Vector3 CaluPos(Vector3 vTar)
        {
            float fMoveDist = _fSpeed * Time.deltaTime;
            if (_fAccelerateSpeed > 0)
            {
                // Distance is v·dt + ½·a·dt², and the speed is raised afterwards. For example, v
                // 2, a 4 and dt 0.5 give a step of 1 + 0.5 = 1.5, and the new speed is 4.
                fMoveDist += 0.5f * _fAccelerateSpeed * Time.deltaTime * Time.deltaTime;
                _fSpeed += _fAccelerateSpeed * Time.deltaTime;
            }

            if (fMoveDist == 0)
            {
                return _vPos;
            }

            Vector3 dist = vTar - _vPos;
            // The finish test uses the straight distance to vTar, so the flight ends as soon as
            // vTar is within one step, even with waypoints left.
            if (fMoveDist >= dist.magnitude)
            {
                _bOver = true;
                return vTar;
            }

            MoveForward(fMoveDist, vTar);
            return _vPos;
        }

        Vector3 GetStepTar(Vector3 vTar)
        {
            // When the index reaches the last waypoint, the live vTar is returned instead, so the
            // end of the path follows a moving target.
            if (_indexTar < 1 || _indexTar == _ps.Length - 1)
            {
                return vTar;
            }

            return _ps[_indexTar];
        }

        void MoveForward(float fMoveDist, Vector3 vTar)
        {
            Vector3 vStepTar = GetStepTar(vTar);
            Vector3 dir = vStepTar - _vPos;
            float len = dir.magnitude;
            Vector3 unit = dir / len;

            if (fMoveDist < len)
            {
                _vPos += unit * fMoveDist;
                return;
            }

            // Leftover distance is carried to the next segment. A step of 1.5 with the waypoint 1
            // away lands 0.5 along the following segment.
            fMoveDist -= len;
            _vPos = vStepTar;

            // Reaching the end of the last segment finishes the flight.
            if (_indexTar >= _ps.Length - 1)
            {
                _bOver = true;
                return;
            }

            ++_indexTar;
            MoveForward(fMoveDist, vTar);
        }

        public void Update(Transform effect, Vector3 vTar)
        {
            if (effect == null)
            {
                return;
            }

            Vector3 newPos = CaluPos(vTar);

            effect.position = newPos;
            // Facing follows the actual movement since the last frame, so it turns at bends; a
            // frame with no movement keeps the previous rotation.
            Vector3 orient = newPos - _lastPos;
            _lastPos = newPos;

            if (orient.sqrMagnitude > 0)
            {
                orient.Normalize();
                effect.rotation = Quaternion.LookRotation(orient);
            }
        }
    }

    /// <summary>
    /// 直线飞行
    /// </summary>
    public class FlyLineControl : IFlyControl
    {
        float _fSpeed;
        Vector3 _vPos;
        bool _bOver;
        public FlyLineControl()
        {
        }

        /// <summary>
        /// There is no speed check, so a zero speed gives a zero step: the effect neither moves nor
        /// finishes.
        /// </summary>
        public void Init(Vector3 vPos, float fSpeed)
        {
            _fSpeed = fSpeed;
            _vPos = vPos;
            _bOver = false;
        }

        public bool IsOver()
        {
            return _bOver;
        }

        private Vector3 CaluPos(Vector3 vTar)
        {
            float fMoveDist = _fSpeed * Time.deltaTime;
            if (fMoveDist == 0)
            {
                return _vPos;
            }

            Vector3 dist = vTar - _vPos;
            if (fMoveDist >= dist.magnitude)
            {
                _bOver = true;
                return vTar;
            }

            Vector3 dir = dist / dist.magnitude;
            _vPos += dir * fMoveDist;

            return _vPos;
        }

        public void Update(Transform effect, Vector3 vTar)
        {
            if (effect == null)
            {
                return;
            }

            effect.position = CaluPos(vTar);

            // Faces the current target, which is also the direction of each step.
            effect.LookAt(vTar);
        }
    }

    /// <summary>
    /// 抛物线参数
    /// </summary>
    public class ParabolaParam
    {
        /// <summary>
        /// 最大高度
        /// </summary>
        public float fMaxHei;
        /// <summary>
        /// 循环次数，循环特征：0->max->0->-max->0(一次)
        /// </summary>
        public float fCircleTimes;

        /// <summary>
        /// 初始相位
        /// </summary>
        public float fInitWave;

        public ParabolaParam(float maxHei, float circleTimes, float initWave)
        {
            fMaxHei = maxHei;
            fCircleTimes = circleTimes;
            fInitWave = initWave;
        }
    }

    /// <summary>
    /// 抛物线飞行
    /// </summary>
    public class FlyParabolaControl : IFlyControl
    {
        protected float _fSpeed;
        protected Vector3 _vPos;
        protected float _fMaxHei;           // 最大偏移
        protected float _fTotalTime = 0;    // 总时间
        protected float _fPast = 0;         // 已经过去的时间
        protected float _fWaveTime = 0;     // 用于波动的时间
        float _fInitWave = 0;               // 初始偏移

        protected Vector3 _lastPos;

        protected bool _bOver;
        public FlyParabolaControl() { }

        public void Init(Vector3 vPos, Vector3 vTar, float fSpeed, float fMaxHei = 1.0f, float fCircleTimes = 1.0f, float fInitWave = 0)
        {
            if (fSpeed <= 0)
            {
                return;
            }

            _fSpeed = fSpeed;
            _vPos = vPos;
            _lastPos = vPos;
            _bOver = false;

            // Total time comes from the start distance. For example, 10 units at speed 5 take 2
            // seconds; with fCircleTimes 1, _fWaveTime is also 2, so the phase runs 0 to π over
            // the flight.
            _fTotalTime = (vTar - vPos).magnitude / fSpeed;
            _fWaveTime = _fTotalTime / fCircleTimes;  // 半个循环为0->max->0

            _fMaxHei = fMaxHei;

            _fPast = 0;
            _fInitWave = fInitWave;
        }

        public bool IsOver()
        {
            return _bOver;
        }

        /// <summary>
        /// 直线部分
        /// </summary>
        private Vector3 CaluPos(Vector3 vTar)
        {
            float fMoveDist = _fSpeed * Time.deltaTime;
            if (fMoveDist == 0)
            {
                return _vPos;
            }

            Vector3 dist = vTar - _vPos;
            if (fMoveDist >= dist.magnitude)
            {
                _bOver = true;
                return vTar;
            }

            Vector3 dir = dist / dist.magnitude;
            _vPos += dir * fMoveDist;

            return _vPos;
        }

        /// <summary>
        /// 高度偏离
        /// </summary>
        private float CaluHei()
        {
            // With fInitWave 0 and _fWaveTime 2, at 1 second fWave is 0.5 and the height is
            // _fMaxHei·sin(π/2), the top of the arc. fInitWave shifts the phase in units of π.
            float fWave = _fInitWave + _fPast / _fWaveTime;

            return _fMaxHei * Mathf.Sin(fWave * Mathf.PI);
        }

        /// <summary>
        /// 轨迹平面所在轴系
        /// </summary>
        private Vector3 GetHeiAxis()
        {
            // Always world up, so the arc is vertical whatever the flight direction.
            return Vector3.up;
        }

        public void Update(Transform effect, Vector3 vTar)
        {
            if (effect == null)
            {
                return;
            }

            _fPast += Time.deltaTime;

            Vector3 vFinalPos = CaluPos(vTar);
            // The arc offset is added only to the output; _vPos stays on the straight line, so the
            // arc never accumulates. A flight with no length has no arc.
            if (_fTotalTime > 0)
            {
                // The offset is also applied on the arriving frame. For example, fCircleTimes 0.5
                // with fInitWave 1 runs the phase from 1 to 1.5 and ends at −_fMaxHei below vTar.
                vFinalPos += GetHeiAxis() * CaluHei();
            }

            effect.position = vFinalPos;
            Vector3 orient = vFinalPos - _lastPos;
            _lastPos = vFinalPos;

            if (orient.sqrMagnitude > 0)
            {
                orient.Normalize();
                effect.rotation = Quaternion.LookRotation(orient);
            }
        }
    }

    /// <summary>
    /// 波动飞行
    /// </summary>
    public class FlyWaveControl : IFlyControl
    {
        protected float _fSpeed;
        protected Vector3 _vPos;
        protected float _fMaxHei;           // 最大偏移
        protected float _fTotalTime = 0;    // 总时间
        protected float _fPast = 0;         // 已经过去的时间
        protected float _fWaveTime;     // 用于波动的时间

        // 波动除了高度，还要有个横向运动，所在平面以(_vUp,_vRight)为轴系
        protected float _fHeiWaveTime;
        Vector3 _vUp = Vector3.zero;
        Vector3 _vRight = Vector3.zero;

        protected Vector3 _lastPos;

        protected bool _bOver;
        public FlyWaveControl() { }

        public void Init(Vector3 vPos, Vector3 vTar, float fSpeed, float fCircleTimes = 3)
        {
            if (fSpeed <= 0)
            {
                return;
            }

            _fSpeed = fSpeed;
            _vPos = vPos;
            _lastPos = vPos;
            _bOver = false;

            _fTotalTime = (vTar - vPos).magnitude / fSpeed;
            _fWaveTime = _fTotalTime / fCircleTimes;  // 半个循环为0->max->0

            // _fWaveTime sets how often the offset size crosses zero. _fHeiWaveTime, twice the
            // total time, turns the offset direction through only a quarter turn over the flight.
            _fHeiWaveTime = _fTotalTime / 0.5f;

            // Fixed amplitude that scales both the direction and the size, so a horizontal flight
            // peaks at 0.5 × 0.5 = 0.25.
            _fMaxHei = 0.5f;

            _fPast = 0;

            // 计算(vUp,vRight)轴系
            Vector3 zAxis = vTar - vPos;
            zAxis.Normalize();
            // These axes are perpendicular to the flight but not normalized. Their length is the
            // sine of the angle between the flight and world up, so steep flights wave less and a
            // vertical flight has no wave.
            _vRight = Vector3.Cross(zAxis, Vector3.up);
            _vUp = Vector3.Cross(_vRight, zAxis);
        }

        public bool IsOver()
        {
            return _bOver;
        }

        /// <summary>
        /// 直线部分
        /// </summary>
        private Vector3 CaluPos(Vector3 vTar)
        {
            float fMoveDist = _fSpeed * Time.deltaTime;
            if (fMoveDist == 0)
            {
                return _vPos;
            }

            Vector3 dist = vTar - _vPos;
            if (fMoveDist >= dist.magnitude)
            {
                _bOver = true;
                return vTar;
            }

            Vector3 dir = dist / dist.magnitude;
            _vPos += dir * fMoveDist;

            return _vPos;
        }

        /// <summary>
        /// 高度偏离
        /// </summary>
        private float CaluHei()
        {
            // With the default three half-cycles, the size crosses zero at one third and two
            // thirds of the flight.
            float fWave = _fPast / _fWaveTime;

            return _fMaxHei * Mathf.Sin(fWave * Mathf.PI);
        }

        /// <summary>
        /// 轨迹平面所在轴系
        /// </summary>
        private Vector3 GetHeiAxis()
        {
            // The angle goes from 0 at launch to π/2 on arrival, turning the offset from _vRight
            // toward _vUp.
            float fHeiWave = _fPast / _fHeiWaveTime;
            float fWave = Mathf.PI * fHeiWave;
            return _fMaxHei * (Mathf.Sin(fWave) * _vUp + Mathf.Cos(fWave) * _vRight);
        }

        public void Update(Transform effect, Vector3 vTar)
        {
            if (effect == null)
            {
                return;
            }

            _fPast += Time.deltaTime;

            Vector3 vFinalPos = CaluPos(vTar);
            // A flight with no length has no wave.
            if (_fTotalTime > 0)
            {
                vFinalPos += GetHeiAxis() * CaluHei();
            }

            effect.position = vFinalPos;
            Vector3 orient = vFinalPos - _lastPos;
            _lastPos = vFinalPos;

            if (orient.sqrMagnitude > 0)
            {
                orient.Normalize();
                effect.rotation = Quaternion.LookRotation(orient);
            }
        }
    }

    public class FlyControlFactory
    {
        public FlyControlFactory() { }
        static public IFlyControl CreateFlyControl(eFlyControl control)
        {
            // Only Line and Parabola are mapped; any other value yields a line controller. The
            // controller is returned uninitialized, so its Init is needed before Update moves it.
            switch (control)
            {
                case eFlyControl.Line:
                    return new FlyLineControl();
                case eFlyControl.Parabola:
                    return new FlyParabolaControl();
                default:
                    return new FlyLineControl();
            }
        }
    }
}
