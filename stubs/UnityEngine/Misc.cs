// Stand-in for the Unity engine: input with only the mouse presses the host makes, the socket-policy check of a desktop player, and plain asset types.
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly int[] pressFrame = { -1, -1, -1 };

        public static Vector3 mousePosition
        {
            get { return Vector3.zero; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return pressFrame[button] == Host.frameCount;
        }
    }

    public static class Security
    {
        public static bool PrefetchSocketPolicy(string ip, int atPort, int timeout)
        {
            return true;
        }
    }

    public class ScriptableObject : Object
    {
    }

    public sealed class TextAsset : Object
    {
        internal byte[] data = new byte[0];

        public string text
        {
            get { return new StreamReader(new MemoryStream(data), Encoding.UTF8, true).ReadToEnd(); }
        }
    }
}
