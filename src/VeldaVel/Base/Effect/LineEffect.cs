/*
 * Stretches a bound effect object into a beam between two position providers. OnBinded measures
 * the object's length along z once. Each Update then places the object at from, aims it at to, and
 * scales z by their distance over that length. A separate lifetime set by SetLifeTime counts down
 * and decides when the effect is over.
 */
using UnityEngine;

namespace VeldaVel.Base.Effect
{
    /// <summary>
    /// 线效果：长度根据距离自适应，大小等比缩放
    /// </summary>
    public class LineEffect : BaseEffectAnimationable
    {
        public IPosProvider from;
        public IPosProvider to;
        float fBaseScale = 1.0f;

        float _fLifeTime = 0;
        public LineEffect()
        {
        }

        public void SetLifeTime(float f)
        {
            _fLifeTime = f;
        }

        /// <summary>
        /// Restores the values of a new instance before the base cleanup, so a reused object keeps
        /// no endpoints, length or lifetime.
        /// </summary>
        public override void spoCleanup()
        {
            from = null;
            to = null;
            fBaseScale = 1.0f;

            _fLifeTime = 0;
            base.spoCleanup();
        }

        public override void OnBinded()
        {
            if (m_effect == null)
            {
                return;
            }

            // 得到本体包围盒（根据长度等比自动生成长度）
            MeshRenderer[] renders = m_effect.GetComponentsInChildren<MeshRenderer>();
            // The box starts from the first mesh found, so the world origin is not drawn into it.
            Bounds bndTotal = new Bounds();
            bool bFirst = true;
            foreach (MeshRenderer render in renders)
            {
                MeshFilter mf = render.GetComponent<MeshFilter>();
                if (mf == null)
                {
                    continue;
                }

                Bounds bnd = mf.sharedMesh.bounds;

                Vector3 min = bnd.min;
                Vector3 max = bnd.max;
                // Mesh bounds are local, so the two corners are moved into world space before
                // merging.
                min = mf.transform.localToWorldMatrix.MultiplyPoint(min);
                max = mf.transform.localToWorldMatrix.MultiplyPoint(max);
                bnd.SetMinMax(min, max);

                if (bFirst)
                {
                    bndTotal = bnd;
                    bFirst = false;
                }
                else
                {
                    bndTotal.Encapsulate(bnd);
                }
            }

            // Full z length of the merged box; with no usable mesh the box stays empty, and the
            // fallback length of 1 is used.
            fBaseScale = 2 * bndTotal.extents.z;
            if (fBaseScale <= 0)
            {
                fBaseScale = 1;
            }
        }

        public override bool IsOver()
        {
            if (!_bBinded)
            {
                return false;
            }

            // Not over before binding. After binding, it ends once the lifetime runs out, so a
            // lifetime that was never set ends it at the first check.
            return _fLifeTime <= 0;
        }



        public override void Update()
        {
            if (!_bBinded)
            {
                return;
            }

            // The lifetime runs down even while an endpoint or the object is missing.
            _fLifeTime -= Time.deltaTime;

            if (from == null || to == null)
            {
                return;
            }

            if (m_effect == null)
            {
                return;
            }

            Vector3 xfrom = from.GetPos();
            Vector3 xto = to.GetPos();
            Vector3 d = xfrom - xto;
            float len = d.magnitude;

            // 自动计算新长度
            float fScale = len / fBaseScale;

            m_effect.transform.position = xfrom;
            m_effect.transform.LookAt(xto);
            m_effect.transform.localScale = new Vector3(1, 1, fScale);
        }
    }
}
