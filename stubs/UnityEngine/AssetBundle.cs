// Stand-in for the Unity engine: WWW reads local files and an AssetBundle reads its placeholder file; WWW and LoadAsync finish on a later frame.
// Placeholder lines: `name`, `name = Component, Component`, `name = Type {json fields}`, `name/child/... = Component`.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public sealed class WWW
    {
        readonly int frame = Time.frameCount;
        readonly string path;
        readonly byte[] data;
        readonly string failure;
        AssetBundle bundle;

        public WWW(string url)
        {
            path = Uri.UnescapeDataString(url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url);
            if (File.Exists(path))
            {
                data = File.ReadAllBytes(path);
            }
            else
            {
                failure = "Couldn't open file " + path;
            }
        }

        public bool isDone
        {
            get { return Time.frameCount > frame; }
        }

        public string error
        {
            get { return isDone ? failure : null; }
        }

        public AssetBundle assetBundle
        {
            get
            {
                // Only a path ending in .assetbundle gives a bundle here; Unity judges by the
                // downloaded data, not by the file name.
                if (bundle == null && data != null && path.EndsWith(".assetbundle", StringComparison.OrdinalIgnoreCase))
                {
                    bundle = AssetBundle.FromBytes(data, path);
                }
                return bundle;
            }
        }

        /// <summary>
        /// Releases nothing, unlike Unity, which frees the download and its data.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public sealed class AssetBundle : Object
    {
        readonly Dictionary<string, List<Type>> entries = new Dictionary<string, List<Type>>(StringComparer.OrdinalIgnoreCase);
        readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        // "asset/child/grandchild = Component" lines: nodes under a GameObject asset.
        readonly List<KeyValuePair<string, List<Type>>> nodes = new List<KeyValuePair<string, List<Type>>>();
        // "asset = Type {json}": the serialized field values of a non-component asset.
        readonly Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        internal AssetBundle(string text)
        {
            foreach (string line in text.Split('\n'))
            {
                int eq = line.IndexOf('=');
                string key = (eq < 0 ? line : line.Substring(0, eq)).Trim();
                string value = eq < 0 ? "" : line.Substring(eq + 1);
                int brace = value.IndexOf('{');
                if (brace >= 0)
                {
                    fields[key] = value.Substring(brace);
                    value = value.Substring(0, brace);
                }
                if (key.IndexOf('/') > 0)
                {
                    nodes.Add(new KeyValuePair<string, List<Type>>(key, AssetMaker.Types(value.Split(','), key)));
                }
                else if (key.Length > 0)
                {
                    entries[key] = AssetMaker.Types(value.Split(','), key);
                }
            }
        }

        public static AssetBundle CreateFromFile(string path)
        {
            return File.Exists(path) ? FromBytes(File.ReadAllBytes(path), path) : null;
        }

        internal static AssetBundle FromBytes(byte[] data, string path)
        {
            AssetBundle b = new AssetBundle(new TextAsset { data = data }.text);
            b.name = Path.GetFileNameWithoutExtension(path);
            return b;
        }

        bool Contains(string name)
        {
            return !destroyed && name != null && entries.ContainsKey(name);
        }

        public Object Load(string name)
        {
            return Load(name, typeof(Object));
        }

        Object Load(string name, Type type)
        {
            type = type ?? typeof(Object);
            if (!Contains(name))
            {
                return null;
            }
            string key = name + "|" + type.FullName;
            Object o;
            if (!loaded.TryGetValue(key, out o) || o == null)
            {
                loaded[key] = o = Fill(AssetMaker.Blank(name, type, entries[name]), name);
            }
            return o;
        }

        Object Fill(Object o, string name)
        {
            string json;
            GameObject go = o as GameObject;
            if (go != null)
            {
                foreach (KeyValuePair<string, List<Type>> node in nodes)
                {
                    string[] path = node.Key.Split('/');
                    if (!string.Equals(path[0].Trim(), name, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    Transform t = go.transform;
                    for (int i = 1; i < path.Length; i++)
                    {
                        Transform child = t.FindChild(path[i].Trim());
                        if (child == null)
                        {
                            GameObject n = new GameObject(path[i].Trim());
                            n.isTemplate = true;
                            child = n.transform;
                            child.parent = t;
                        }
                        t = child;
                    }
                    foreach (Type c in node.Value)
                    {
                        if (typeof(Component).IsAssignableFrom(c) && c != typeof(Transform))
                        {
                            t.gameObject.AddComponent(c);
                        }
                    }
                }
            }
            else if (o != null && fields.TryGetValue(name, out json))
            {
                o = (Object)System.Text.Json.JsonSerializer.Deserialize(json, o.GetType(), new System.Text.Json.JsonSerializerOptions { IncludeFields = true });
                o.name = name;
            }
            return o;
        }

        public AssetBundleRequest LoadAsync(string name, Type type)
        {
            return new AssetBundleRequest(Load(name, type));
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            // The loaded assets stay (src only unloads with false).
            loaded.Clear();
            DestroyNow(this);
        }
    }

    public sealed class AssetBundleRequest
    {
        readonly int frame = Time.frameCount;

        internal AssetBundleRequest(Object asset)
        {
            this.asset = asset;
        }

        public Object asset { get; private set; }

        public bool isDone
        {
            get { return Time.frameCount > frame; }
        }
    }
}
