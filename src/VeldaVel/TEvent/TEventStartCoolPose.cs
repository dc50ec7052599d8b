/*
 * Stores which of the cool-pose layouts to open and writes that mode number as the mode attribute
 * of one XML element.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Starts the cool-pose close-up.
    /// </summary>
    [Tooltip("开启酷炫镜头")]
    [TEventCategory("CoolPose")]
    public class TEventStartCoolPose : ITEvent
    {
        //0 vertical strip, 1 skill camera, 2 horizontal band
        public int mode = 0;

        public TEventStartCoolPose()
        {
        }

        public string GetTypeName()
        {
            return "startcoolpose";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );
            xele.SetAttribute( "mode", mode.ToString() );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            // Reads mode as an int with fallback 0, the same as the initializer; values other than
            // 0, 1 and 2 are kept as they are.
            mode = Util.Xml.GetAttribute<int>( node, "mode", 0 );
        }
    }
}
