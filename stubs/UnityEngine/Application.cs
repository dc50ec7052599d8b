// Stand-in for the Unity engine: Application paths and platform (an editor run rooted at the working folder).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor,
        OSXPlayer,
        WindowsPlayer,
        WindowsEditor,
        IPhonePlayer,
        Android
    }

    public sealed class Application
    {
        public static string dataPath
        {
            get
            {
                string env = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                return (string.IsNullOrEmpty(env) ? Path.Combine(Directory.GetCurrentDirectory(), "Assets") : env).Replace('\\', '/').TrimEnd('/');
            }
        }

        public static string streamingAssetsPath
        {
            get { return dataPath + "/StreamingAssets"; }
        }

        public static string persistentDataPath
        {
            get
            {
                // Kept under dataPath here; Unity uses a per-user folder outside the project.
                string p = dataPath + "/persistent";
                Directory.CreateDirectory(p);
                return p;
            }
        }

        public static RuntimePlatform platform
        {
            // Always WindowsEditor, whatever machine runs it; Unity reports the platform actually
            // running.
            get { return RuntimePlatform.WindowsEditor; }
        }

        public static bool isWebPlayer
        {
            get { return false; }
        }
    }
}
