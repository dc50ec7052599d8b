/*
 * Stores how long the cool-pose view takes to grow to full screen and round-trips that time
 * through the time attribute of one XML element.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Grows the cool-pose view to full screen.
    /// </summary>
    [Tooltip("酷炫镜头展开")]
    [TEventCategory("CoolPose")]
    public class TEventCoolPoseEnlarge : ITEvent
    {
        //seconds, negative for 1
        public float fTime = -1f;

        public TEventCoolPoseEnlarge()
        {
        }

        public string GetTypeName()
        {
            return "coolposeenlarge";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );
            xele.SetAttribute( "time", fTime.ToString() );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            // The fallback -1 matches the field's initial value, so both give the negative case
            // noted on fTime.
            fTime = Util.Xml.GetAttribute<float>( node, "time", -1f );
        }
    }
}
