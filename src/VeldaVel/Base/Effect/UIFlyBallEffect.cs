/*
 * Flies an effect from its start to the fly target in m_fTarCostTime seconds, slowing evenly to a
 * stop while swaying sideways on x along a sine of its progress. OnBinded computes the start
 * speed, the deceleration and the direction once. UpdatePosition then adds the frame time and
 * measures the travelled distance from the start provider's current position. When the time is
 * used up, it snaps to the current target and reports arrival.
 */
using UnityEngine;

namespace VeldaVel.Base.Effect
{
    public class UIFlyBallEffect : BaseFlyEffect
    {
        public float m_fWaveOffset;
        public float m_fTarCostTime;

        private float m_fStartSpeed;
        private float m_fAcceleration;
        private float m_fTimePast = 0f;
        private Vector3 m_vMoveDir;

        public UIFlyBallEffect()
        {
        }

        public override void OnBinded()
        {
            if (m_effect == null)
            {
                return;
            }

            CaluParams();
        }

        private void CaluParams()
        {
            if (m_effect == null)
            {
                return;
            }

            if (m_fTarCostTime == 0)
            {
                // A zero time becomes one second, which also keeps the divisions below defined.
                m_fTarCostTime = 1;
            }

            Vector3 vTar;
            Vector3 vStart = from.GetPos();
            Vector3 vBegin = vStart;

            vTar = GetFlyTarget();
            m_vMoveDir = vTar - vBegin;
            float fLen = m_vMoveDir.magnitude;
            // Example: 10 units in 1 s gives a = 20 and v0 = 20, so s = 20t − 10t², which reaches
            // 10 exactly at t = 1 with zero speed.
            float fA = 2.0f * fLen / (m_fTarCostTime * m_fTarCostTime);
            //匀减速
            float fV0 = fA * m_fTarCostTime;
            m_fAcceleration = -fA;
            m_fStartSpeed = fV0;
            m_fTimePast = 0f;

            // A start already on the target keeps a zero direction, so the ball only sways.
            if (fLen > 0)
            {
                m_vMoveDir = m_vMoveDir / fLen;
            }
        }

        public override bool UpdatePosition()
        {
            m_fTimePast += Time.deltaTime;
            if (m_fTimePast >= m_fTarCostTime)
            {
                m_effect.transform.position = GetFlyTarget();
                return true;
            }

            Vector3 vBegin = from.GetPos();

            // The sway is zero at the start and the end and peaks at m_fWaveOffset halfway
            // through.
            float fRate = Mathf.Sin(m_fTimePast / m_fTarCostTime * Mathf.PI) * m_fWaveOffset;
            float fS = m_fStartSpeed * m_fTimePast + 0.5f * m_fAcceleration * m_fTimePast * m_fTimePast;
            Vector3 vPos = vBegin + m_vMoveDir * fS;
            vPos.x = vPos.x + fRate;

            m_effect.transform.position = vPos;

            return false;
        }
    }
}
