/*
 * Describes moving a named camera to a target point with an acceleration, saved as the camera,
 * target and aspeed attributes of one XML element.
 */
using System.Xml;
using UnityEngine;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Moves a camera to vTarget through its "amoveto" mode.
    /// </summary>
    [Tooltip("摄像机加速移动到某点")]
    [TEventCategory("Camera")]
    public class TEventMoveCamera : ITEvent
    {
        public string camera = string.Empty;
        public Vector3 vTarget = Vector3.zero;
        //acceleration
        public float aspeed = 0f;

        public TEventMoveCamera()
        {
        }

        public string GetTypeName()
        {
            return "movecamera";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );
            xele.SetAttribute( "camera", camera );
            // The target point goes out through Util.Xml.Vector3ToString and comes back through
            // GetAttributeVector3, so the two must keep the same text format.
            xele.SetAttribute( "target", Util.Xml.Vector3ToString( vTarget ) );
            xele.SetAttribute( "aspeed", aspeed.ToString() );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            camera = Util.Xml.GetAttribute<string>( node, "camera", string.Empty );
            vTarget = Util.Xml.GetAttributeVector3( node, "target", Vector3.zero );
            // Every fallback matches the field initializers: an empty camera, a zero target and
            // zero acceleration.
            aspeed = Util.Xml.GetAttribute<float>( node, "aspeed", 0f );
        }
    }
}
