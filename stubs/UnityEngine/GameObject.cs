// Stand-in for the Unity engine: GameObject (components, activation, tags, Find, SendMessage).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        DontRequireReceiver
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        // Template (prefab or bundle asset): the loop never runs it, Find skips it, Instantiate gives active non-template clones; set before AddComponent.
        internal bool isTemplate;
        internal bool active = true;
        readonly Transform tf;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            Host.objects.Add(this);
            tf = new Transform();
            Attach(tf);
        }

        /// <summary>
        /// Any string is accepted as a tag here; Unity rejects a tag that is not defined in the
        /// project's tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is accepted here; Unity allows only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public Transform transform
        {
            get { return tf; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        internal bool Running
        {
            get
            {
                for (Transform t = tf; t != null; t = t.parentT)
                {
                    if (!t.go.active || t.go.isTemplate)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        internal bool ActiveInTree
        {
            get
            {
                for (Transform t = tf; t != null; t = t.parentT)
                {
                    if (!t.go.active)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value)
            {
                return;
            }
            bool before = Running;
            active = value;
            if (Running != before)
            {
                Host.Flip(this, !before, true);
            }
        }

        public Renderer renderer
        {
            get { return GetComponent<Renderer>(); }
        }

        internal void Attach(Component c)
        {
            c.go = this;
            components.Add(c);
            if (Host.Drives(c.GetType()))
            {
                Host.driven.Add(c);
            }
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type componentType)
        {
            Component c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (Running)
            {
                Host.Wake(c);
            }
            return c;
        }

        public T GetComponent<T>() where T : Component
        {
            return GetComponent(typeof(T)) as T;
        }

        Component GetComponent(Type type)
        {
            foreach (Component c in components)
            {
                if (type.IsInstanceOfType(c))
                {
                    return c;
                }
            }
            return null;
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            List<T> l = new List<T>();
            if (ActiveInTree)
            {
                Gather(this, l, true);
            }
            return l.Count > 0 ? l[0] : null;
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            List<T> l = new List<T>();
            if (ActiveInTree)
            {
                Gather(this, l, false);
            }
            return l.ToArray();
        }

        static void Gather<T>(GameObject g, List<T> l, bool one) where T : Component
        {
            if (!g.active)
            {
                return;
            }
            foreach (Component c in g.components)
            {
                T t = c as T;
                if (t != null)
                {
                    l.Add(t);
                    if (one)
                    {
                        return;
                    }
                }
            }
            foreach (Transform child in g.tf.children)
            {
                Gather(child.go, l, one);
                if (one && l.Count > 0)
                {
                    return;
                }
            }
        }

        public void SendMessage(string methodName, SendMessageOptions options)
        {
            SendMessage(methodName, null, options);
        }

        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (!ActiveInTree)
            {
                return;
            }
            foreach (Component c in components.ToArray())
            {
                MethodInfo m = c is MonoBehaviour ? Host.Method(c.GetType(), methodName, 1) : null;
                if (m != null)
                {
                    ParameterInfo[] ps = m.GetParameters();
                    object arg = ps.Length == 0 ? null : value ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null);
                    Host.Call(m, c, ps.Length == 0 ? null : new object[] { arg });
                }
            }
        }

        internal void DestroyTree()
        {
            List<GameObject> tree = new List<GameObject>();
            Collect(this, tree);
            foreach (GameObject g in tree)
            {
                bool run = g.Running;
                foreach (Component c in g.components.ToArray())
                {
                    if (run && c.awoken && !c.destroyed && Host.Enabled(c))
                    {
                        Host.Send(c, Host.OnDisable);
                    }
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.components.ToArray())
                {
                    if (c.awoken && !c.destroyed)
                    {
                        Host.Send(c, Host.OnDestroy);
                    }
                    c.destroyed = true;
                    Host.StopRoutines(c);
                }
                g.destroyed = true;
            }
            if (tf.parentT != null)
            {
                tf.parentT.children.Remove(tf);
                tf.parentT = null;
            }
        }

        static void Collect(GameObject g, List<GameObject> into)
        {
            into.Add(g);
            foreach (Transform child in g.tf.children)
            {
                Collect(child.go, into);
            }
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (path.Length == 0)
            {
                return null;
            }
            foreach (GameObject g in Host.objects)
            {
                if (g.destroyed || g.name != path[path.Length - 1] || !g.Running)
                {
                    continue;
                }
                Transform t = g.tf;
                int i = path.Length - 1;
                while (i > 0 && t.parentT != null && t.parentT.go.name == path[i - 1])
                {
                    t = t.parentT;
                    i--;
                }
                if (i == 0 && (!name.StartsWith("/") || t.parentT == null))
                {
                    return g;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> l = new List<GameObject>();
            foreach (GameObject g in Host.objects)
            {
                if (!g.destroyed && g.tag == tag && g.Running)
                {
                    l.Add(g);
                }
            }
            return l.ToArray();
        }
    }
}
