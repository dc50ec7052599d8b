/*
 * Pairs a camera name with the scene param name of a Transform to align it to, and writes both
 * strings as attributes of one XML element.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Aligns a camera to the scene Transform whose scene param is called align.
    /// </summary>
    [Tooltip("摄像机对准场景节点")]
    [TEventCategory("Camera")]
    public class TEventSCameraAlign : ITEvent
    {
        public string camera = string.Empty;
        //scene param name of the Transform
        public string align = string.Empty;

        public TEventSCameraAlign()
        {
        }

        public string GetTypeName()
        {
            // The factory keys this kind by scameraalign, which is also the element name written
            // below, so saved files and TEventFactory.Create must agree on it.
            return "scameraalign";
        }

        public ITEvent New()
        {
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
            camera = Util.Xml.GetAttribute<string>( node, "camera", string.Empty );
            align = Util.Xml.GetAttribute<string>( node, "align", string.Empty );
        }
    }
}
