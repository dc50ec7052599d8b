// Stand-in for the Unity engine: the host's frame loop (messages by name, coroutines, end-of-frame destroys), run by tests and the example.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal const float FrameStep = 0.02f;

        internal const int Awake = 0, OnEnable = 1, Start = 2, FixedUpdate = 3, Update = 4, LateUpdate = 5, OnDisable = 6, OnDestroy = 7;
        static readonly string[] names = { "Awake", "OnEnable", "Start", "FixedUpdate", "Update", "LateUpdate", "OnDisable", "OnDestroy" };
        static readonly Dictionary<Type, MethodInfo[]> messages = new Dictionary<Type, MethodInfo[]>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> sendCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

        internal static double now;
        internal static int frameCount;
        internal static float timeScale = 1f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> driven = new List<Component>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static readonly List<Object> doomed = new List<Object>();

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++)
            {
                Frame();
            }
        }

        public static void RunSeconds(float s)
        {
            double end = now + s - 1e-6;
            int idle = (int)Math.Ceiling(s / FrameStep);
            while (now < end)
            {
                Frame();
                if (timeScale <= 0f && --idle <= 0)
                {
                    break;
                }
            }
        }

        // The user's mouse: the button counts as pressed during the next frame only.
        public static void PressMouseButton(int button)
        {
            Input.pressFrame[button] = frameCount + 1;
        }

        public static void Reset()
        {
            for (int pass = 0; pass < 4 && objects.Count > 0; pass++)
            {
                foreach (GameObject g in objects.ToArray())
                {
                    // Assets (prefab and bundle templates) outlive the scene, as in the engine.
                    if (!g.destroyed && g.transform.parentT == null && !g.isTemplate)
                    {
                        Object.DestroyNow(g);
                    }
                }
                objects.RemoveAll(g => g.destroyed);
            }
            driven.Clear();
            routines.Clear();
            doomed.Clear();
            // Game time and the frame count run on across scenes, as in the engine.
            timeScale = 1f;
        }

        static void Frame()
        {
            frameCount++;
            now += Time.deltaTime;
            // FixedUpdate runs exactly once per frame here, whereas Unity runs it on its own fixed
            // timestep, so it can run zero or several times in a frame.
            Phase(FixedUpdate);
            Phase(Update);
            int n = routines.Count;
            for (int i = 0; i < n; i++)
            {
                if (routines[i].Ready)
                {
                    routines[i].Step();
                }
            }
            Phase(LateUpdate);
            // A Destroy called by an OnDestroy here still takes effect in this frame.
            for (int i = 0; i < doomed.Count; i++)
            {
                Object.DestroyNow(doomed[i]);
            }
            doomed.Clear();
            objects.RemoveAll(g => g.destroyed);
            driven.RemoveAll(c => c.destroyed);
            routines.RemoveAll(c => c.done);
        }

        static void Phase(int message)
        {
            int n = driven.Count;
            for (int i = 0; i < n; i++)
            {
                Component c = driven[i];
                if (!Live(c))
                {
                    continue;
                }
                if (!c.started)
                {
                    c.started = true;
                    Send(c, Start);
                    if (!Live(c))
                    {
                        continue;
                    }
                }
                Send(c, message);
            }
        }

        static bool Live(Component c)
        {
            return !c.destroyed && c.awoken && Enabled(c) && c.go.Running;
        }

        internal static bool Enabled(Component c)
        {
            Behaviour b = c as Behaviour;
            return b == null || b.on;
        }

        internal static bool Drives(Type t)
        {
            MethodInfo[] m = Messages(t);
            return m[Start] != null || m[FixedUpdate] != null || m[Update] != null || m[LateUpdate] != null;
        }

        static MethodInfo[] Messages(Type t)
        {
            MethodInfo[] m;
            if (!messages.TryGetValue(t, out m))
            {
                m = new MethodInfo[names.Length];
                for (int i = 0; i < names.Length; i++)
                {
                    m[i] = Method(t, names[i], 0);
                }
                messages[t] = m;
            }
            return m;
        }

        internal static MethodInfo Method(Type t, string name, int maxArgs)
        {
            Dictionary<string, MethodInfo> byName;
            if (!sendCache.TryGetValue(t, out byName))
            {
                sendCache[t] = byName = new Dictionary<string, MethodInfo>();
            }
            string key = maxArgs + name;
            MethodInfo found;
            if (byName.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type k = t; k != null && k != typeof(Object) && found == null; k = k.BaseType)
            {
                foreach (MethodInfo m in k.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= maxArgs)
                    {
                        found = m;
                        break;
                    }
                }
            }
            return byName[key] = found;
        }

        internal static object Send(Component c, int message)
        {
            MethodInfo m = Messages(c.GetType())[message];
            return m == null ? null : Call(m, c, null);
        }

        internal static object Call(MethodInfo m, object target, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (Exception e)
            {
                Debug.LogException(e is TargetInvocationException && e.InnerException != null ? e.InnerException : e);
                return null;
            }
        }

        internal static void Wake(Component c)
        {
            c.awoken = true;
            Send(c, Awake);
            if (!c.destroyed && Enabled(c) && c.go.Running)
            {
                Send(c, OnEnable);
            }
        }

        internal static void Flip(GameObject g, bool on, bool root)
        {
            if (!root && (!g.active || g.isTemplate))
            {
                return;
            }
            foreach (Component c in g.components.ToArray())
            {
                if (c.destroyed)
                {
                    continue;
                }
                if (on)
                {
                    if (!c.awoken)
                    {
                        Wake(c);
                    }
                    else if (Enabled(c))
                    {
                        Send(c, OnEnable);
                    }
                }
                else
                {
                    if (c.awoken && Enabled(c))
                    {
                        Send(c, OnDisable);
                    }
                    StopRoutines(c);
                }
            }
            foreach (Transform child in g.transform.children.ToArray())
            {
                Flip(child.go, on, false);
            }
        }

        internal static void StopRoutines(Component owner)
        {
            for (int i = 0; i < routines.Count; i++)
            {
                if (routines[i].owner == owner)
                {
                    routines[i].Stop();
                }
            }
        }
    }
}
