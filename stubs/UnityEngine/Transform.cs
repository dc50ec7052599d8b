// Stand-in for the Unity engine: Transform (hierarchy, local and world pose).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Transform parentT;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 lp;
        Quaternion lr = Quaternion.identity;
        Vector3 ls = Vector3.one;

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get { return lp; }
            set { lp = value; }
        }

        public Quaternion localRotation
        {
            get { return lr; }
            set { lr = value; }
        }

        public Vector3 localScale
        {
            get { return ls; }
            set { ls = value; }
        }

        public Vector3 position
        {
            get { return parentT == null ? lp : parentT.ToWorld(lp); }
            set { lp = parentT == null ? value : parentT.ToLocal(value); }
        }

        public Quaternion rotation
        {
            get { return parentT == null ? lr : parentT.rotation * lr; }
            set { lr = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
        }

        public Vector3 eulerAngles
        {
            get { return rotation.eulerAngles; }
            set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
        }

        public Vector3 forward
        {
            get { return rotation * Vector3.forward; }
        }

        public Matrix4x4 localToWorldMatrix
        {
            get
            {
                Matrix4x4 m = Matrix4x4.TRS(lp, lr, ls);
                return parentT == null ? m : parentT.localToWorldMatrix * m;
            }
        }

        Vector3 ToWorld(Vector3 p)
        {
            for (Transform t = this; t != null; t = t.parentT)
            {
                p = t.lp + t.lr * new Vector3(p.x * t.ls.x, p.y * t.ls.y, p.z * t.ls.z);
            }
            return p;
        }

        Vector3 ToLocal(Vector3 p)
        {
            if (parentT != null)
            {
                p = parentT.ToLocal(p);
            }
            p = Quaternion.Inverse(lr) * (p - lp);
            return new Vector3(Div(p.x, ls.x), Div(p.y, ls.y), Div(p.z, ls.z));
        }

        static float Div(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }

        /// <summary>
        /// Scale is combined per axis and ignores rotation, so under a rotated parent with
        /// non-uniform scale the stub's lossy scale, and the local scale kept on reparenting,
        /// differ from Unity's.
        /// </summary>
        Vector3 Lossy()
        {
            Vector3 s = ls;
            for (Transform t = parentT; t != null; t = t.parentT)
            {
                s = new Vector3(s.x * t.ls.x, s.y * t.ls.y, s.z * t.ls.z);
            }
            return s;
        }

        public Transform parent
        {
            get { return parentT; }
            set
            {
                if (value == parentT)
                {
                    return;
                }
                for (Transform t = value; t != null; t = t.parentT)
                {
                    if (t == this)
                    {
                        Debug.LogError("Cannot make a transform a child of itself or of its children.");
                        return;
                    }
                }
                Vector3 p = position, s = Lossy();
                Quaternion r = rotation;
                bool before = go.Running;
                if (parentT != null)
                {
                    parentT.children.Remove(this);
                }
                parentT = value;
                if (value != null)
                {
                    value.children.Add(this);
                    Vector3 ps = value.Lossy();
                    s = new Vector3(Div(s.x, ps.x), Div(s.y, ps.y), Div(s.z, ps.z));
                }
                ls = s;
                position = p;
                rotation = r;
                if (go.Running != before)
                {
                    Host.Flip(go, !before, true);
                }
            }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform FindChild(string name)
        {
            Transform t = this;
            foreach (string part in name.Split('/'))
            {
                t = t.children.Find(c => c.go.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            if (d.sqrMagnitude > 0f)
            {
                rotation = Quaternion.LookRotation(d);
            }
        }

        public void RotateAround(Vector3 point, Vector3 axis, float angle)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            position = point + q * (position - point);
            rotation = q * rotation;
        }

        /// <summary>
        /// The stub walks a copy of the children taken when the loop starts, so children added or
        /// removed during a foreach are not seen; Unity's enumerator reads the live children by
        /// index.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return children.ToArray().GetEnumerator();
        }
    }
}
