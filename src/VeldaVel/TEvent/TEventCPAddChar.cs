/*
 * Stores one character name and writes it as the name attribute of a cpaddchar element.
 * LoadFromXml reads that same attribute back, so both methods must keep the attribute name in
 * step.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Shows a character in the cool-pose camera.
    /// </summary>
    [Tooltip("角色加入酷炫镜头")]
    [TEventCategory("CoolPose")]
    public class TEventCPAddChar : ITEvent
    {
        //scene param name of the character
        public string name = string.Empty;

        public TEventCPAddChar()
        {
        }

        public string GetTypeName()
        {
            return "cpaddchar";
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
            // An absent attribute gives an empty name, not the previous value.
            name = Util.Xml.GetAttribute<string>( node, "name", string.Empty );
        }
    }
}
