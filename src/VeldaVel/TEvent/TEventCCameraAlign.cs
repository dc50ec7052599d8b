/*
 * Holds a camera name and an align target as two strings. They round-trip through one XML element
 * named by GetTypeName, with attributes of the same names.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Aligns a camera to the anim's character.
    /// </summary>
    [Tooltip("相机对准")]
    [TEventCategory("Camera")]
    public class TEventCCameraAlign : ITEvent
    {
        public string camera = string.Empty;
        public string align = string.Empty;

        public TEventCCameraAlign()
        {
        }

        public string GetTypeName()
        {
            return "ccameraalign";
        }

        public ITEvent New()
        {
            // Makes a fresh default instance of the runtime type, so a subclass comes back as
            // itself; field values are not copied.
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );
            xele.SetAttribute( "camera", camera );
            xele.SetAttribute( "align", align );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            // Missing attributes fall back to empty strings, matching the field defaults.
            camera = Util.Xml.GetAttribute<string>( node, "camera", string.Empty );
            align = Util.Xml.GetAttribute<string>( node, "align", string.Empty );
        }
    }
}
