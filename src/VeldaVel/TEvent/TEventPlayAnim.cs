/*
 * Event carrying an animation name and a time, saved as a "playanim" element with anim and time
 * attributes. SAnimEventHandler forwards both values to the character's animation control.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    [Tooltip("播放指定动画")]
    [TEventCategory("Anim")]
    public class TEventPlayAnim : ITEvent
    {
        //anim name
        public string anim = string.Empty;
        //time
        public float fTime = -1f;

        //construction function
        public TEventPlayAnim(){}

        public string GetTypeName()
        {
            return "playanim";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance(GetType()) as ITEvent;
        }

        //save to xml
        public void SaveToXml(XmlDocument doc, XmlNode parent)
        {
            XmlElement node = doc.CreateElement(GetTypeName());
            node.SetAttribute("anim", anim);
            node.SetAttribute("time", fTime.ToString());
            parent.AppendChild(node);
        }

        //load from xml
        public void LoadFromXml(XmlNode node)
        {
            anim = VeldaVel.Util.Xml.GetAttribute<string>(node, "anim", string.Empty);
            // A missing time attribute loads as -1, the same as the field's default, and a missing
            // anim attribute loads as an empty string.
            fTime = VeldaVel.Util.Xml.GetAttribute<float>(node, "time", -1f);
        }
    }
}
