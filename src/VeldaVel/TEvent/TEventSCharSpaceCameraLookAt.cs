/*
 * Describes placing a camera at one point and aiming it at another, both in a scene character's
 * local space. It keeps the camera name, the character param and the two points as attributes of
 * one XML element.
 */
using System.Xml;
using UnityEngine;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Places a camera at vSrc looking at vDst, both in the space of a scene character.
    /// </summary>
    [Tooltip("摄像机在角色空间内从某点看某点")]
    [TEventCategory("Camera")]
    public class TEventSCharSpaceCameraLookAt : ITEvent
    {
        public string camera = string.Empty;
        //scene param name of the character
        public string gamechar = string.Empty;
        public Vector3 vSrc = Vector3.zero;
        public Vector3 vDst = Vector3.zero;

        public TEventSCharSpaceCameraLookAt()
        {
        }

        public string GetTypeName()
        {
            return "scharspacecameralookat";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );
            xele.SetAttribute( "camera", camera );
            // The character param field is gamechar but its attribute is target; LoadFromXml reads
            // target back into gamechar, so both sides must change together.
            xele.SetAttribute( "target", gamechar );
            // Both points go out through Vector3ToString and come back through
            // GetAttributeVector3, with zero vectors as fallbacks like the initializers.
            xele.SetAttribute( "src", Util.Xml.Vector3ToString( vSrc ) );
            xele.SetAttribute( "dst", Util.Xml.Vector3ToString( vDst ) );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            camera = Util.Xml.GetAttribute<string>( node, "camera", string.Empty );
            gamechar = Util.Xml.GetAttribute<string>( node, "target", string.Empty );
            vSrc = Util.Xml.GetAttributeVector3( node, "src", Vector3.zero );
            vDst = Util.Xml.GetAttributeVector3( node, "dst", Vector3.zero );
        }
    }
}
