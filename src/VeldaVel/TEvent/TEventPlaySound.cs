/*
 * Names a sound and a volume for the anim's character and stores them as the sound and volume
 * attributes of one XML element.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Plays a sound on the anim's character.
    /// </summary>
    [Tooltip("播放音效")]
    [TEventCategory("Sound")]
    public class TEventPlaySound : ITEvent
    {
        public string soundName = string.Empty;
        public float volume = 1f;

        public TEventPlaySound()
        {
        }

        public string GetTypeName()
        {
            return "playsound";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );
            // The field is soundName but the attribute is sound; LoadFromXml reads that same
            // attribute name, so the two sides must change together.
            xele.SetAttribute( "sound", soundName );
            xele.SetAttribute( "volume", volume.ToString() );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            soundName = Util.Xml.GetAttribute<string>( node, "sound", string.Empty );
            volume = Util.Xml.GetAttribute<float>( node, "volume", 1f );
        }
    }
}
