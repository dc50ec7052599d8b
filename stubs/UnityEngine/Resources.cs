// Stand-in for the Unity engine: Resources reads Assets/Resources files, and the placeholder assets (text, wav, prefab and bundle entries) are made here.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string[] parts = path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            string dir = parts.Length > 0 ? Folder(parts, parts.Length - 1) : null;
            if (dir == null)
            {
                return null;
            }
            foreach (string f in Files(dir, SearchOption.TopDirectoryOnly))
            {
                if (string.Equals(Path.GetFileNameWithoutExtension(f), parts[parts.Length - 1], StringComparison.OrdinalIgnoreCase))
                {
                    Object o = FromFile(f);
                    if (o != null && systemTypeInstance.IsInstanceOfType(o))
                    {
                        return o;
                    }
                }
            }
            return null;
        }

        public static Object[] LoadAll(string path, Type systemTypeInstance)
        {
            string[] parts = path.Replace('\\', '/').Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            string dir = Folder(parts, parts.Length);
            List<Object> l = new List<Object>();
            if (dir != null)
            {
                foreach (string f in Files(dir, SearchOption.AllDirectories))
                {
                    Object o = FromFile(f);
                    if (o != null && systemTypeInstance.IsInstanceOfType(o))
                    {
                        l.Add(o);
                    }
                }
            }
            return l.ToArray();
        }

        static string Folder(string[] parts, int count)
        {
            // Unity merges every folder named Resources anywhere under Assets; this stub looks
            // only in the one Resources folder directly under Application.dataPath, reading its
            // files from disk.
            string dir = Application.dataPath + "/Resources";
            for (int i = 0; i < count && dir != null; i++)
            {
                string next = Path.Combine(dir, parts[i]);
                if (!Directory.Exists(next))
                {
                    next = Directory.Exists(dir) ? Array.Find(Directory.GetDirectories(dir), d => string.Equals(Path.GetFileName(d), parts[i], StringComparison.OrdinalIgnoreCase)) : null;
                }
                dir = next;
            }
            return dir != null && Directory.Exists(dir) ? dir : null;
        }

        static string[] Files(string dir, SearchOption option)
        {
            string[] files = Directory.GetFiles(dir, "*", option);
            Array.Sort(files, StringComparer.Ordinal);
            return files;
        }

        static Object FromFile(string file)
        {
            Object o;
            if (loaded.TryGetValue(file, out o) && o != null)
            {
                return o;
            }
            string name = Path.GetFileNameWithoutExtension(file);
            switch (Path.GetExtension(file).ToLowerInvariant())
            {
                case ".xml":
                case ".txt":
                case ".json":
                case ".ini":
                case ".bytes":
                    o = new TextAsset { name = name, data = File.ReadAllBytes(file) };
                    break;
                case ".wav":
                    o = new AudioClip { name = name, length = AssetMaker.WavLength(File.ReadAllBytes(file)) };
                    break;
                case ".prefab":
                    // A .prefab here is read as a plain list of type names, one per line, not
                    // Unity's serialized prefab, so the template gets those components with
                    // default field values and no child objects.
                    o = AssetMaker.Template(name, AssetMaker.Types(File.ReadAllLines(file), file));
                    break;
                // File kinds that Unity would load as textures, materials, models and other assets
                // give null here.
                default:
                    return null;
            }
            return loaded[file] = o;
        }
    }

    static class AssetMaker
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();

        internal static List<Type> Types(IEnumerable<string> names, string source)
        {
            List<Type> l = new List<Type>();
            foreach (string line in names)
            {
                string n = line.Trim();
                if (n.Length == 0)
                {
                    continue;
                }
                Type t = FindType(n);
                if (t == null)
                {
                    Debug.LogWarning("No type " + n + " (in " + source + ")");
                }
                else
                {
                    l.Add(t);
                }
            }
            return l;
        }

        static Type FindType(string name)
        {
            Type found;
            if (types.TryGetValue(name, out found))
            {
                return found;
            }
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] all;
                try
                {
                    all = a.GetTypes();
                }
                catch (ReflectionTypeLoadException e)
                {
                    all = e.Types;
                }
                foreach (Type t in all)
                {
                    if (t != null && typeof(Object).IsAssignableFrom(t) && (t.FullName == name || t.Name == name && (found == null || found.FullName != name)))
                    {
                        found = t;
                    }
                }
            }
            if (found != null)
            {
                types[name] = found;
            }
            return found;
        }

        internal static GameObject Template(string name, List<Type> parts)
        {
            GameObject go = new GameObject(name);
            go.isTemplate = true;
            foreach (Type t in parts)
            {
                if (typeof(Component).IsAssignableFrom(t) && t != typeof(Transform))
                {
                    go.AddComponent(t);
                }
            }
            return go;
        }

        internal static Object Blank(string name, Type asked, List<Type> parts)
        {
            Type kind = parts.Find(t => !typeof(Component).IsAssignableFrom(t));
            if (kind == null)
            {
                kind = asked == typeof(Object) || typeof(Component).IsAssignableFrom(asked) ? typeof(GameObject) : asked;
            }
            if (!asked.IsAssignableFrom(kind) || kind.IsAbstract)
            {
                return null;
            }
            if (kind == typeof(GameObject))
            {
                return Template(name, parts);
            }
            Object o = (Object)Activator.CreateInstance(kind, true);
            o.name = name;
            return o;
        }

        internal static float WavLength(byte[] b)
        {
            int byteRate = 0, dataSize = 0;
            for (int p = 12; p + 8 <= b.Length;)
            {
                string id = Encoding.ASCII.GetString(b, p, 4);
                int size = BitConverter.ToInt32(b, p + 4);
                if (id == "fmt " && p + 20 <= b.Length)
                {
                    byteRate = BitConverter.ToInt32(b, p + 16);
                }
                else if (id == "data")
                {
                    dataSize = size;
                }
                if (size < 0)
                {
                    break;
                }
                p += 8 + size + (size & 1);
            }
            return byteRate > 0 ? (float)dataSize / byteRate : 0f;
        }
    }
}
