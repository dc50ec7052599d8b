/*
 * Test event that only carries a note string, stored as the "note" attribute of a "note" element.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    [Tooltip("测试,保存一个note")]
    [TEventCategory("test")]
    public class TEventNote : ITEvent
    {
        //note text
        public string note = string.Empty;

        //construction function
        public TEventNote(){}

        public string GetTypeName()
        {
            return "note";
        }

        public ITEvent New()
        {
            // Builds a fresh, default-valued instance of the runtime type, which needs a public
            // parameterless constructor.
            return System.Activator.CreateInstance(GetType()) as ITEvent;
        }

        //save to xml
        public void SaveToXml(XmlDocument doc, XmlNode parent)
        {
            XmlElement node = doc.CreateElement(GetTypeName());
            node.SetAttribute("note", note);
            parent.AppendChild(node);
        }

        //load from xml
        public void LoadFromXml(XmlNode node)
        {
            // A missing attribute loads as an empty string.
            note = VeldaVel.Util.Xml.GetAttribute<string>(node, "note", string.Empty);
        }
    }
}
