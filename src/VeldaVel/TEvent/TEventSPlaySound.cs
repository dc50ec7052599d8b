/*
 * Stores a sound name and volume for a one-time play and writes them as the sound and volume
 * attributes of one XML element.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Plays a sound once.
    /// </summary>
    [Tooltip("场景播放音效")]
    [TEventCategory("Sound")]
    public class TEventSPlaySound : ITEvent
    {
        public string sound = string.Empty;
        public float volume = 1f;

        public TEventSPlaySound()
        {
        }

        public string GetTypeName()
        {
            // This is also the key that TEventFactory.Create looks up for this kind.
            return "splaysound";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );
            xele.SetAttribute( "sound", sound );
            xele.SetAttribute( "volume", volume.ToString() );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            sound = Util.Xml.GetAttribute<string>( node, "sound", string.Empty );
            // The volume fallback is 1, the same as the initializer, while the sound fallback is
            // empty.
            volume = Util.Xml.GetAttribute<float>( node, "volume", 1f );
        }
    }
}
