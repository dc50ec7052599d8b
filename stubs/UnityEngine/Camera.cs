// Stand-in for the Unity engine: Camera keeps its settings and draws nothing; Camera.main is the first enabled "MainCamera".
namespace UnityEngine
{
    public enum CameraClearFlags
    {
        Skybox = 1,
        SolidColor = 2
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// The screen size is fixed at 1024×768; Unity uses the real screen.
        /// </summary>
        const float ScreenWidth = 1024f, ScreenHeight = 768f;

        public float fieldOfView { get; set; } = 60f;
        public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
        public int cullingMask { get; set; } = -1;
        public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
        public Color backgroundColor { get; set; } = new Color(0.19f, 0.3f, 0.47f, 0f);
        public RenderTexture targetTexture { get; set; }

        public static Camera main
        {
            get
            {
                foreach (Object o in FindObjectsOfType(typeof(Camera)))
                {
                    Camera c = (Camera)o;
                    if (c.enabled && c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            float w = rect.width * ScreenWidth, h = rect.height * ScreenHeight;
            float nx = (position.x - rect.x * ScreenWidth) / w * 2f - 1f, ny = (position.y - rect.y * ScreenHeight) / h * 2f - 1f;
            float tan = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            // The ray starts at the camera's position, not on its near plane as in Unity.
            return new Ray(transform.position, transform.rotation * new Vector3(nx * tan * w / h, ny * tan, 1f));
        }
    }
}
