/*
 * Converts a Vector3 to and from comma-separated "x,y,z" text.
 */
using System.Text;
using UnityEngine;

namespace VeldaVel.Util
{
    public static class MathUtil
    {
        public static bool TryGetVector3FromString(string s, ref Vector3 vRet)
        {
            string[] splittedValues = s.Split(new char[] { ',' });
            // Exactly three parts are required: "1,2,3" parses to (1, 2, 3), while "1,2" fails.
            if (splittedValues.Length != 3)
            {
                return false;
            }

            Vector3 v = new Vector3();
            bool suc = true;
            suc &= float.TryParse(splittedValues[0], out v.x);
            suc &= float.TryParse(splittedValues[1], out v.y);
            suc &= float.TryParse(splittedValues[2], out v.z);
            // vRet is written only when all three parts parse, so on failure the caller's value is
            // kept.
            if (suc)
            {
                vRet = v;
            }

            return suc;
        }

        public static string Vector3ToString(Vector3 v)
        {
            StringBuilder builder = new StringBuilder(36);
            // Writes the same comma format that the parser reads.
            builder.AppendFormat("{0},{1},{2}", v.x, v.y, v.z);

            return builder.ToString();
        }
    }
}
