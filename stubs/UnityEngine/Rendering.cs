// Stand-in for the Unity engine: rendering keeps the values set on it and draws nothing.
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class RenderTexture : Object
    {
        public static void ReleaseTemporary(RenderTexture temp)
        {
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();

        /// <summary>
        /// Unity returns null for a shader name it cannot find; this stub makes and caches a new
        /// Shader for any name, so Find never gives null.
        /// </summary>
        public static Shader Find(string name)
        {
            Shader s;
            if (!known.TryGetValue(name, out s) || s == null)
            {
                known[name] = s = new Shader();
                s.name = name;
            }
            return s;
        }
    }

    public sealed class Material : Object
    {
        internal Material()
        {
            shader = Shader.Find("Diffuse");
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
        }

        public Shader shader { get; set; }

        public bool SetPass(int pass)
        {
            return true;
        }
    }

    public sealed class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m;

        public Mesh mesh
        {
            get { return m != null ? m : m = new Mesh(); }
        }

        public Mesh sharedMesh
        {
            // In Unity, mesh makes a private copy of sharedMesh on first access; here both return
            // the same lazily made Mesh.
            get { return mesh; }
        }
    }

    public class Renderer : Component
    {
        public Material[] sharedMaterials { get; set; } = new Material[0];
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class SkinnedMeshRenderer : Renderer
    {
        public Bounds localBounds { get; }
        public Transform[] bones { get; set; } = new Transform[0];
    }

    public sealed class ParticleSystem : Component
    {
        public bool enableEmission { get; set; } = true;
    }

    public sealed class ParticleEmitter : Component
    {
        public bool emit { get; set; } = true;
    }

    public static class Graphics
    {
        public static void Blit(RenderTexture source, RenderTexture dest)
        {
        }

        public static void Blit(RenderTexture source, RenderTexture dest, Material mat)
        {
        }
    }

    public static class GL
    {
        public const int TRIANGLES = 4;

        public static void PushMatrix()
        {
        }

        public static void PopMatrix()
        {
        }

        public static void LoadOrtho()
        {
        }

        public static void Color(Color c)
        {
        }

        public static void Begin(int mode)
        {
        }

        public static void End()
        {
        }

        public static void Vertex3(float x, float y, float z)
        {
        }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
