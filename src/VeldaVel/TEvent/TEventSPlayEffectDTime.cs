using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Like splayeffect, with the life read from the scene param called dtime.
    /// </summary>
    [Tooltip("场景节点播放特效 动态时间")]
    [TEventCategory("Effect")]
    public class TEventSPlayEffectDTime : ITEvent
    {
        //scene param name of the Transform
        public string target = string.Empty;
        //scene param name of the Transform giving the offset
        public string armtarget = string.Empty;
        public string effect = string.Empty;
        //scene param name of the life (a float)
        public string dtime = string.Empty;

        public TEventSPlayEffectDTime()
        {
        }

        public string GetTypeName()
        {
            return "splayeffectdtime";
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
            xele.SetAttribute( "dtime", dtime );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            target = Util.Xml.GetAttribute<string>( node, "target", string.Empty );
            armtarget = Util.Xml.GetAttribute<string>( node, "armtarget", string.Empty );
            effect = Util.Xml.GetAttribute<string>( node, "effect", string.Empty );
            dtime = Util.Xml.GetAttribute<string>( node, "dtime", string.Empty );
        }
    }
}
