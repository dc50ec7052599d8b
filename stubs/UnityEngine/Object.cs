// Stand-in for the Unity engine: UnityEngine.Object with Unity's null rules, Destroy, Instantiate and the object searches.
using System;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    public class Object
    {
        static int lastId;
        int id = ++lastId;
        string objName = "";
        internal bool destroyed;

        public virtual string name
        {
            get { return objName; }
            set { objName = value; }
        }

        public int GetInstanceID()
        {
            return id;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        internal static bool Dead(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static implicit operator bool(Object o)
        {
            return !Dead(o);
        }

        public static bool operator ==(Object a, Object b)
        {
            bool da = Dead(a), db = Dead(b);
            return da || db ? da && db : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static void Destroy(Object obj)
        {
            if (!Dead(obj))
            {
                Host.doomed.Add(obj);
            }
        }

        /// <summary>
        /// In Unity this keeps the object alive across scene loads; this stub ignores the call and
        /// changes nothing.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        public static Object FindObjectOfType(Type type)
        {
            Object[] all = FindObjectsOfType(type);
            return all.Length > 0 ? all[0] : null;
        }

        /// <summary>
        /// Unity's FindObjectsOfType is public; here it is internal, so outside code can reach only
        /// the single-result FindObjectOfType.
        /// </summary>
        internal static Object[] FindObjectsOfType(Type type)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject g in Host.objects)
            {
                if (g.destroyed || !g.Running)
                {
                    continue;
                }
                if (type.IsInstanceOfType(g))
                {
                    found.Add(g);
                }
                foreach (Component c in g.components)
                {
                    if (type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return found.ToArray();
        }

        internal static void DestroyNow(Object o)
        {
            if (Dead(o))
            {
                return;
            }
            GameObject g = o as GameObject;
            Component c = o as Component;
            if (g != null)
            {
                g.DestroyTree();
            }
            else if (c is Transform)
            {
                Debug.LogError("Destroying the Transform component is not permitted. Destroy the GameObject instead.");
            }
            else if (c != null)
            {
                bool run = c.go.Running;
                if (c.awoken && run && Host.Enabled(c))
                {
                    Host.Send(c, Host.OnDisable);
                }
                if (c.awoken)
                {
                    Host.Send(c, Host.OnDestroy);
                }
                c.destroyed = true;
                c.go.components.Remove(c);
                Host.StopRoutines(c);
            }
            else
            {
                o.destroyed = true;
            }
        }

        public static Object Instantiate(Object original)
        {
            return Clone(original, false, Vector3.zero, Quaternion.identity);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, true, position, rotation);
        }

        static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
        {
            if (Dead(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject src = original as GameObject ?? (original is Component ? ((Component)original).go : null);
            if (src == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.id = ++lastId;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject dst = CloneTree(src, map, null);
            dst.name = src.name + "(Clone)";
            dst.transform.position = placed ? position : src.transform.position;
            dst.transform.rotation = placed ? rotation : src.transform.rotation;
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                if (pair.Key is Component && !(pair.Key is Transform))
                {
                    CopyFields((Component)pair.Key, (Component)pair.Value, map);
                    Behaviour b = pair.Key as Behaviour;
                    if (b != null)
                    {
                        ((Behaviour)pair.Value).on = b.on;
                    }
                }
            }
            if (dst.Running)
            {
                Host.Flip(dst, true, true);
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, Transform parent)
        {
            GameObject dst = new GameObject(src.name);
            dst.active = src.active;
            dst.tag = src.tag;
            dst.layer = src.layer;
            map[src] = dst;
            map[src.transform] = dst.transform;
            Transform s = src.transform, d = dst.transform;
            d.localPosition = s.localPosition;
            d.localRotation = s.localRotation;
            d.localScale = s.localScale;
            if (parent != null)
            {
                d.parentT = parent;
                parent.children.Add(d);
            }
            foreach (Component c in src.components)
            {
                if (!(c is Transform))
                {
                    Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                    dst.Attach(n);
                    map[c] = n;
                }
            }
            foreach (Transform child in s.children)
            {
                CloneTree(child.go, map, d);
            }
            return dst;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        static FieldInfo[] Fields(Type t)
        {
            FieldInfo[] r;
            if (fieldCache.TryGetValue(t, out r))
            {
                return r;
            }
            List<FieldInfo> l = new List<FieldInfo>();
            for (Type k = t; k != null && k != typeof(object) && k != typeof(Object) && k != typeof(Component) && k != typeof(Behaviour) && k != typeof(MonoBehaviour); k = k.BaseType)
            {
                bool engine = k.Assembly == typeof(Object).Assembly;
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // Unity also copies private fields marked SerializeField; here a type outside
                    // the engine assembly gets only its public fields copied, while engine types
                    // get every instance field that is neither readonly nor NonSerialized.
                    if (!f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || engine))
                    {
                        l.Add(f);
                    }
                }
            }
            return fieldCache[t] = l.ToArray();
        }

        // Values, strings and object references are copied, references into the copied tree pointing at their copies;
        // other references (lists, arrays, plain classes) stay as the new component's constructor made them.
        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
            {
                object v = f.GetValue(from);
                Object o = v as Object;
                Object copy;
                if (o != null && map.TryGetValue(o, out copy))
                {
                    f.SetValue(to, copy);
                }
                else if (v == null || o != null || v is string || v.GetType().IsValueType)
                {
                    f.SetValue(to, v);
                }
            }
        }
    }
}
