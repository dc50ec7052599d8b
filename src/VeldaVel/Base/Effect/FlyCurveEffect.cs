using UnityEngine;
namespace VeldaVel.Base.Effect
{
    /// <summary>
    /// 抛物线飞行特效
    /// </summary>
    public class FlyCurveEffect : BaseFlyEffect
    {
        //抛物线最高点的高度
        public float m_fHeight;
        //抛物线终点
        public Vector3 m_vTarget;

        //上次抛物线更新时标记的游戏时间
        private float m_fLastTime;
        //开始飞行后过去的时间（不包括上次计算抛物线的时间）
        private float m_fTimePast;
        //到达抛物线最高点所需要的时间
        private float m_fTimeReachHighest;
        //抛物线最高点的高度
        private float m_fHeiHighest;
        //上升过程的重力
        private float m_fUpGravity;
        //下降过程的重力
        private float m_fDownGravity;

        /// <summary>
        /// Computes the whole curve once, from the start position at bind time to the fly target's
        /// position then. Later moves of the target do not reshape the curve.
        /// </summary>
        public override void Bind()
        {
            base.Bind();

            if (m_effect == null)
                return;

            //计算抛物线数据
            Vector3 vStart = from.GetPos();
            m_vTarget = GetFlyTarget();
            // The apex sits m_fHeight above the target's y and is clamped to at least 0.
            float fHei = m_fHeight + m_vTarget.y;
            if (fHei < 0.0f)
                fHei = 0.0f;
            m_fHeiHighest = fHei;

            Vector3 v = m_vTarget - vStart;
            v.y = 0.0f;
            // Flight time comes from horizontal distance only. For example, 12 units at speed 6
            // gives 2 s.
            float fTime = v.magnitude / m_fSpeed;
            // The rising part takes 60% of the flight time. With 2 s, the apex is reached at 1.2 s
            // and the fall lasts 0.8 s.
            float fRide = 0.6f;
            m_fTimeReachHighest = fTime * fRide;
            // Rising and falling use separate accelerations, so each half of the arc fits its own
            // share of the flight time (h = g t^2 / 2).
            m_fUpGravity = 2.0f * (m_vTarget.y - vStart.y + m_fHeight) / (m_fTimeReachHighest * m_fTimeReachHighest);
            m_fDownGravity = 2.0f * m_fHeight / ((fTime * (1.0f - fRide)) * (fTime * (1.0f - fRide)));

            m_fLastTime = Time.time;
            m_fTimePast = 0.0f;
        }

        public override bool UpdatePosition()
        {
            Vector3 vBegin = m_effect.transform.position;
            Vector3 vEnd = GetFlyTarget();

            //飞行这段时间的距离
            float fLen = this.m_fSpeed * Time.deltaTime;
            // A zero-length step, such as a frame with no elapsed time, leaves the effect in place
            // and reports it has not arrived.
            if (fLen == 0.0f)
                return false;
            //计算移动的方向
            Vector3 moveDir = vEnd - vBegin;
            moveDir.y = 0.0f;
            // Arrival is judged on horizontal distance. On arrival the effect snaps to the fly
            // target, including its height.
            if (fLen >= moveDir.magnitude)
            {
                //到达目的地
                m_effect.transform.position = vEnd;

                return true;
            }
            moveDir = moveDir / moveDir.magnitude;

            vBegin = vBegin + moveDir * fLen;
            //处理当前位置的高度
            m_fTimePast += (Time.time - m_fLastTime);
            m_fLastTime = Time.time;
            float fHeightNow = 0.0f;
            // Height is measured back from the apex: before it, by the time still left to reach
            // it; after it, by the time since it.
            if (m_fTimePast < m_fTimeReachHighest)
            {
                float fT = m_fTimeReachHighest - m_fTimePast;
                fHeightNow = m_fHeiHighest - 0.5f * m_fUpGravity * fT * fT;
            }
            else
            {
                float fT = m_fTimePast - m_fTimeReachHighest;
                fHeightNow = m_fHeiHighest - 0.5f * m_fDownGravity * fT * fT;
            }

            // y is the absolute height taken from the curve, not an offset from the start.
            vBegin.y = fHeightNow;

            m_effect.transform.position = vBegin;

            return false;
        }
    }
}
