/*
 * Holds the scene param name that supplies a sound name at run time, plus a volume, and stores
 * both as attributes of one XML element.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Plays once the sound named by the scene param called sound.
    /// </summary>
    [Tooltip("场景播放音效 动态音效名")]
    [TEventCategory("Sound")]
    public class TEventSPlayDSound : ITEvent
    {
        //scene param name of the sound name
        public string sound = string.Empty;
        public float volume = 1f;

        public TEventSPlayDSound()
        {
        }

        public string GetTypeName()
        {
            return "splaydsound";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );
            // Unlike splaysound, the sound attribute here holds a param name, not the sound
            // itself. The XML shape of the two is the same, so only the element name tells them
            // apart.
            xele.SetAttribute( "sound", sound );
            xele.SetAttribute( "volume", volume.ToString() );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            sound = Util.Xml.GetAttribute<string>( node, "sound", string.Empty );
            volume = Util.Xml.GetAttribute<float>( node, "volume", 1f );
        }
    }
}
