/*
 * Stores one global time scale factor and keeps it in the scale attribute of one XML element.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Sets the global time scale.
    /// </summary>
    [Tooltip("设置时间缩放")]
    [TEventCategory("Scene")]
    public class TEventTimeScale : ITEvent
    {
        public float fScale = 1f;

        public TEventTimeScale()
        {
        }

        public string GetTypeName()
        {
            return "timescale";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );
            xele.SetAttribute( "scale", fScale.ToString() );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            // The fallback 1 equals the initial value, and the class puts no range on the value it
            // reads.
            fScale = Util.Xml.GetAttribute<float>( node, "scale", 1f );
        }
    }
}
