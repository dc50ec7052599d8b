/*
 * Carries the scene param name of a character leaving the cool-pose view and round-trips it
 * through one XML element whose name comes from GetTypeName.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Takes a character out of the cool-pose camera.
    /// </summary>
    [Tooltip("角色移出酷炫镜头")]
    [TEventCategory("CoolPose")]
    public class TEventCPRemoveChar : ITEvent
    {
        //scene param name of the character
        public string name = string.Empty;

        public TEventCPRemoveChar()
        {
        }

        public string GetTypeName()
        {
            // TEventFactory registers this kind under this string, so a saved element finds this
            // class only while the two match.
            return "cpremovechar";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );
            xele.SetAttribute( "name", name );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            name = Util.Xml.GetAttribute<string>( node, "name", string.Empty );
        }
    }
}
