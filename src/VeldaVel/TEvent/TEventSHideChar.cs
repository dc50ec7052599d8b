/*
 * Carries one scene parameter key naming the character whose model a "shidechar" event hides; it
 * is stored as the "name" attribute, and a missing attribute loads as an empty key.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    [Tooltip("隐藏角色")]
    [TEventCategory("Scene")]
    public class TEventSHideChar : ITEvent
    {
        public string    name     = string.Empty;
        
        public TEventSHideChar()
        {
        }

        public string GetTypeName()
        {
            return "shidechar";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }


        public void SaveToXml(XmlDocument doc, XmlNode parent)
        {
            XmlElement xele = doc.CreateElement(GetTypeName());
            xele.SetAttribute("name", name);
            parent.AppendChild(xele);
        }


        public void LoadFromXml(XmlNode node)
        {
            name = Util.Xml.GetAttribute<string>(node, "name", string.Empty);
        }
    }
}
