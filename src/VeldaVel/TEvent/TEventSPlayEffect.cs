using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Plays a global effect at a scene Transform, offset to armtarget when it is set.
    /// </summary>
    [Tooltip("场景节点播放特效")]
    [TEventCategory("Effect")]
    public class TEventSPlayEffect : ITEvent
    {
        //scene param name of the Transform
        public string target = string.Empty;
        //scene param name of the Transform giving the offset
        public string armtarget = string.Empty;
        public string effect = string.Empty;
        //life, 0 for the effect's own
        public float life = 0f;

        public TEventSPlayEffect()
        {
        }

        public string GetTypeName()
        {
            return "splayeffect";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );
            xele.SetAttribute( "target", target );
            xele.SetAttribute( "armtarget", armtarget );
            xele.SetAttribute( "effect", effect );
            xele.SetAttribute( "life", life.ToString() );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            target = Util.Xml.GetAttribute<string>( node, "target", string.Empty );
            armtarget = Util.Xml.GetAttribute<string>( node, "armtarget", string.Empty );
            effect = Util.Xml.GetAttribute<string>( node, "effect", string.Empty );
            life = Util.Xml.GetAttribute<float>( node, "life", 0f );
        }
    }
}
