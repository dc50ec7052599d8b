/*
 * Supplies positions and rotations through IPosProvider in three forms: fixed values, a live
 * Transform, or a pairing that sits at one provider and faces another. NeedUpdateRot reports false
 * for the fixed providers and true for the others. PosProviderUtil wraps two Transforms or two
 * points into the pairing provider.
 */
using System;
using UnityEngine;

namespace VeldaVel.Base.Effect
{
    /// <summary>
    /// 普通位置
    /// </summary>
    public class NormalPosProvider : IPosProvider
    {
        public Vector3 vPos;

        public NormalPosProvider() { }

        public Vector3 GetPos()
        {
            return vPos;
        }

        public Quaternion GetRot()
        {
            // Only the position carries information; the rotation is always identity.
            return Quaternion.identity;
        }

        public bool NeedUpdateRot()
        {
            return false;
        }
    }

    /// <summary>
    /// 普通位置2
    /// </summary>
    public class NormalPosProvider2 : IPosProvider
    {
        public Vector3 vPos;
        public Quaternion rot;

        public NormalPosProvider2() { }

        public Vector3 GetPos()
        {
            return vPos;
        }

        public Quaternion GetRot()
        {
            return rot;
        }

        public bool NeedUpdateRot()
        {
            return false;
        }
    }

    /// <summary>
    /// 等待暂时保持对齐
    /// </summary>
    public class KeepArmmingProvider : IPosProvider
    {
        /// <summary>
        /// _from gives the position, and _from with _to gives the facing; Init must set both before
        /// any call.
        /// </summary>
        IPosProvider _from;
        IPosProvider _to;

        public KeepArmmingProvider(){}
        public void Init(IPosProvider from, IPosProvider to)
        {
            _from = from;
            _to = to;
        }

        public Vector3 GetPos()
        {
            return _from.GetPos();
        }

        public Quaternion GetRot()
        {
            // Recomputed on every call from both providers' current positions, so the facing
            // follows moving endpoints.
            Vector3 dir = _to.GetPos() - _from.GetPos();
            return Quaternion.LookRotation(dir);
        }

        public bool NeedUpdateRot()
        {
            return true;
        }
    }

    /// <summary>
    /// 拥有Transform的Effect
    /// </summary>
    public class TransformPosProvider : IPosProvider
    {
        Transform tran;
        Quaternion rot = Quaternion.identity;
        /// <summary>
        /// Last position read, returned when the Transform can no longer be read, for example after
        /// its object is destroyed.
        /// </summary>
        Vector3 vLastPos = Vector3.zero;

        public TransformPosProvider() { }

        public void SetTransform(Transform node)
        {
            // A null node keeps the previous Transform, so a new provider then has none and GetPos
            // returns the zero vector.
            if (node == null)
            {
                return;
            }

            tran = node;
            vLastPos = tran.position;
        }

        public void SetRot(Quaternion r)
        {
            rot = r;
        }

        public Vector3 GetPos()
        {
            try
            {
                vLastPos = tran.position;
                return vLastPos;
            }
            catch (Exception)
            {
                return vLastPos;
            }
        }

        public Quaternion GetRot()
        {
            try
            {
                // Any non-identity value from SetRot overrides the Transform; setting identity
                // switches back to the Transform's own rotation.
                if (rot != Quaternion.identity)
                {
                    return rot;
                }
                return tran.rotation;
            }
            catch (Exception)
            {
                return Quaternion.identity;
            }
        }

        public bool NeedUpdateRot()
        {
            return true;
        }
    }

    public class PosProviderUtil
    {
        public PosProviderUtil() { }

        /// <summary>
        /// Both endpoints follow live Transforms, so the position and facing update as they move.
        /// </summary>
        public static KeepArmmingProvider CreateKeepArming(Transform src, Transform dst)
        {
            KeepArmmingProvider keepArming = new KeepArmmingProvider();

            TransformPosProvider from = new TransformPosProvider();
            from.SetTransform(src);
            TransformPosProvider to = new TransformPosProvider();
            to.SetTransform(dst);

            keepArming.Init(from, to);

            return keepArming;
        }

        /// <summary>
        /// Fixed points give a constant position and facing.
        /// </summary>
        public static KeepArmmingProvider CreateKeepArming(Vector3 src, Vector3 dst)
        {
            KeepArmmingProvider keepArming = new KeepArmmingProvider();

            NormalPosProvider from = new NormalPosProvider();
            from.vPos = src;
            NormalPosProvider to = new NormalPosProvider();
            to.vPos = dst;

            keepArming.Init(from, to);

            return keepArming;
        }
    }
}
