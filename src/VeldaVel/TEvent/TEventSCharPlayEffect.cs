/*
 * Describes playing an effect at a bind point of a scene character for a given life. It
 * round-trips the character param, effect name, bind point and life as four attributes of one XML
 * element.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Plays an effect at a bind point of a scene character.
    /// </summary>
    [Tooltip("场景某个角色在绑定点播放特效")]
    [TEventCategory("Effect")]
    public class TEventSCharPlayEffect : ITEvent
    {
        //scene param name of the character
        public string target = string.Empty;
        public string effect = string.Empty;
        //bind point
        public string bind = string.Empty;
        //life, 0 for the effect's own
        public float life = 0f;

        public TEventSCharPlayEffect()
        {
        }

        public string GetTypeName()
        {
            return "scharplayeffect";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );
            xele.SetAttribute( "target", target );
            xele.SetAttribute( "effect", effect );
            xele.SetAttribute( "bind", bind );
            // Only life is numeric; the other three attributes are stored as given, even when
            // empty.
            xele.SetAttribute( "life", life.ToString() );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            target = Util.Xml.GetAttribute<string>( node, "target", string.Empty );
            effect = Util.Xml.GetAttribute<string>( node, "effect", string.Empty );
            bind = Util.Xml.GetAttribute<string>( node, "bind", string.Empty );
            // Each fallback equals the field's initial value, including life at 0.
            life = Util.Xml.GetAttribute<float>( node, "life", 0f );
        }
    }
}
