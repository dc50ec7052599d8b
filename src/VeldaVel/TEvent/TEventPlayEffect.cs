/*
 * Names an effect and a bone to play it at and stores both strings as attributes of one XML
 * element.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Plays an effect at a bone of the anim's character.
    /// </summary>
    [Tooltip("播放特效")]
    [TEventCategory("Effect")]
    public class TEventPlayEffect : ITEvent
    {
        public string effect = string.Empty;
        public string bone = string.Empty;

        public TEventPlayEffect()
        {
        }

        public string GetTypeName()
        {
            return "playeffect";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            // CreateElement makes a detached node; the AppendChild call is what places it under
            // parent.
            XmlElement xele = doc.CreateElement( GetTypeName() );
            xele.SetAttribute( "effect", effect );
            xele.SetAttribute( "bone", bone );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            effect = Util.Xml.GetAttribute<string>( node, "effect", string.Empty );
            // Attributes are looked up by name, so their order in the element does not matter.
            bone = Util.Xml.GetAttribute<string>( node, "bone", string.Empty );
        }
    }
}
