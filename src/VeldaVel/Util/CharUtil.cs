/*
 * Helper that returns the world position of a character's node.
 */
using UnityEngine;
using VeldaVel.Scene;

namespace VeldaVel.Util
{
    /// <summary>
    /// CharUtil
    /// </summary>
    public class CharUtil
    {

        static public Vector3 CharGetNodePos(GameChar cTarget, string node)
        {
            Transform ptNode = cTarget.Nodes().FindNode(node);

            // An unknown node name falls back to the position of the character's own transform.
            if (ptNode == null)
            {
                ptNode = cTarget.transform;
            }

            return ptNode.position;
        }
    }
}
