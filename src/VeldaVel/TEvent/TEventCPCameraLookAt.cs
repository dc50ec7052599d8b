/*
 * Holds the cool-pose camera's target: a character name, a bone, a distance, an offset and Euler
 * angles. They are saved as attributes of a cpcameralookat element and read back with the same
 * defaults as the fields.
 */
using System.Xml;
using UnityEngine;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Aims the cool-pose camera at a bone of a character.
    /// </summary>
    [Tooltip("酷炫镜头看角色某骨骼")]
    [TEventCategory("CoolPose")]
    public class TEventCPCameraLookAt : ITEvent
    {
        //scene param name of the character
        public string name = string.Empty;
        /// <summary>
        /// Saved under the attribute lookat, not under its field name.
        /// </summary>
        public string boneLookedAt = string.Empty;
        /// <summary>
        /// The default 6 is repeated in LoadFromXml; change both together.
        /// </summary>
        public float fDist = 6;
        public Vector3 vOffset = Vector3.zero;
        public Vector3 vEuler = Vector3.zero;

        public TEventCPCameraLookAt()
        {
        }

        public string GetTypeName()
        {
            return "cpcameralookat";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );
            xele.SetAttribute( "name", name );
            xele.SetAttribute( "lookat", boneLookedAt );
            xele.SetAttribute( "dist", fDist.ToString() );
            // Vectors are written through Util.Xml.Vector3ToString and read through
            // GetAttributeVector3, so the two must agree on the text format.
            xele.SetAttribute( "offset", Util.Xml.Vector3ToString( vOffset ) );
            xele.SetAttribute( "euler", Util.Xml.Vector3ToString( vEuler ) );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            name = Util.Xml.GetAttribute<string>( node, "name", string.Empty );
            boneLookedAt = Util.Xml.GetAttribute<string>( node, "lookat", string.Empty );
            // Without a dist attribute the distance goes back to 6, whatever it was before.
            fDist = Util.Xml.GetAttribute<float>( node, "dist", 6 );
            vOffset = Util.Xml.GetAttributeVector3( node, "offset", Vector3.zero );
            vEuler = Util.Xml.GetAttributeVector3( node, "euler", Vector3.zero );
        }
    }
}
