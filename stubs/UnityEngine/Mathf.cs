// Stand-in for the Unity engine: Mathf and Random.
namespace UnityEngine
{
    public static class Mathf
    {
        public const float PI = (float)System.Math.PI;
        public const float Deg2Rad = PI / 180f;
        public const float Rad2Deg = 57.29578f;

        public static float Sin(float f) { return (float)System.Math.Sin(f); }
        public static float Cos(float f) { return (float)System.Math.Cos(f); }
        public static float Tan(float f) { return (float)System.Math.Tan(f); }
        public static float Sqrt(float f) { return (float)System.Math.Sqrt(f); }
        public static float Atan2(float y, float x) { return (float)System.Math.Atan2(y, x); }

        public static float Clamp(float value, float min, float max)
        {
            return value < min ? min : value > max ? max : value;
        }

        internal static float Clamp01(float value)
        {
            return Clamp(value, 0f, 1f);
        }

        public static float Lerp(float a, float b, float t)
        {
            return a + (b - a) * Clamp01(t);
        }
    }

    public static class Random
    {
        static readonly System.Random s_rng = new System.Random();

        /// <summary>
        /// Unity exposes this as the public property Random.value; here it is a private method, so
        /// only the float Range below can reach it.
        /// </summary>
        static float Value()
        {
            return s_rng.Next(0x1000001) / (float)0x1000000;
        }

        public static int Range(int min, int max)
        {
            return max > min ? s_rng.Next(min, max) : min;
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * Value();
        }

        [System.Obsolete("Use Random.Range instead")]
        public static int RandomRange(int min, int max)
        {
            return Range(min, max);
        }
    }
}
