/*
 * Stores a camera name and a mode name as plain strings and writes both as attributes of one XML
 * element, reading them back with empty strings as fallbacks.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Switches a camera to a mode.
    /// </summary>
    [Tooltip("切换相机")]
    [TEventCategory("Camera")]
    public class TEventChangeCamera : ITEvent
    {
        public string camera = string.Empty;
        public string mode = string.Empty;

        public TEventChangeCamera()
        {
        }

        public string GetTypeName()
        {
            return "changecamera";
        }

        public ITEvent New()
        {
            // Builds a fresh object of the runtime type from its field initializers; camera and
            // mode are not copied from this instance.
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );
            xele.SetAttribute( "camera", camera );
            xele.SetAttribute( "mode", mode );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            camera = Util.Xml.GetAttribute<string>( node, "camera", string.Empty );
            mode = Util.Xml.GetAttribute<string>( node, "mode", string.Empty );
        }
    }
}
