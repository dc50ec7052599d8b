/*
 * Holds one message string for the cool-pose border object and keeps it in the message attribute
 * of one XML element.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Sends message to the cool-pose border object.
    /// </summary>
    [Tooltip("酷炫镜头上下边框")]
    [TEventCategory("CoolPose")]
    public class TEventCoolPoseBorder : ITEvent
    {
        public string message = string.Empty;

        public TEventCoolPoseBorder()
        {
        }

        public string GetTypeName()
        {
            return "coolposeborder";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );
            xele.SetAttribute( "message", message );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            // The empty-string fallback matches the field initializer, and the class passes the
            // text through without checking it.
            message = Util.Xml.GetAttribute<string>( node, "message", string.Empty );
        }
    }
}
