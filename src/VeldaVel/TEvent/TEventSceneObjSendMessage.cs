/*
 * Stores a scene object name, a function name and an argument string to call on it, and writes all
 * three as attributes of one XML element.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Sends funcName with args to the scene object named objectName.
    /// </summary>
    [Tooltip("调用场景物件消息")]
    [TEventCategory("ObjectOperate")]
    public class TEventSceneObjSendMessage : ITEvent
    {
        public string objectName = string.Empty;
        public string funcName = string.Empty;
        public string args = string.Empty;

        public TEventSceneObjSendMessage()
        {
        }

        public string GetTypeName()
        {
            // The type name is ssendmessage, which differs from the class name; both the element
            // and the factory key use this string.
            return "ssendmessage";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );
            xele.SetAttribute( "objectName", objectName );
            xele.SetAttribute( "funcName", funcName );
            // The args value is one string saved as given; this class does no splitting or parsing
            // of it.
            xele.SetAttribute( "args", args );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            objectName = Util.Xml.GetAttribute<string>( node, "objectName", string.Empty );
            funcName = Util.Xml.GetAttribute<string>( node, "funcName", string.Empty );
            args = Util.Xml.GetAttribute<string>( node, "args", string.Empty );
        }
    }
}
