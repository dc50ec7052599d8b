/*
 * Describes turning a camera around a scene character at a set rate, storing the character param,
 * the camera name and the rate as three attributes of one XML element.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Turns a camera about the up axis through a scene character.
    /// </summary>
    [Tooltip("摄像机绕角色旋转")]
    [TEventCategory("Camera")]
    public class TEventSCharCameraRotateY : ITEvent
    {
        //scene param name of the character
        public string target = string.Empty;
        public string camera = string.Empty;
        //degrees per second
        public float fAngleSpeed = 0f;

        public TEventSCharCameraRotateY()
        {
        }

        public string GetTypeName()
        {
            // The type name is scharcameraroty, which differs from the class name; it serves as
            // both the element name and the factory key as written.
            return "scharcameraroty";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );
            xele.SetAttribute( "target", target );
            xele.SetAttribute( "camera", camera );
            // The anglespeed attribute holds fAngleSpeed as text; 0, which is both the initial
            // value and the load fallback, gives a rate of zero.
            xele.SetAttribute( "anglespeed", fAngleSpeed.ToString() );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            target = Util.Xml.GetAttribute<string>( node, "target", string.Empty );
            camera = Util.Xml.GetAttribute<string>( node, "camera", string.Empty );
            fAngleSpeed = Util.Xml.GetAttribute<float>( node, "anglespeed", 0f );
        }
    }
}
