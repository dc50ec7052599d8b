using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Plays a legacy clip on the scene Transform whose scene param is called target.
    /// </summary>
    [Tooltip("场景节点播放动画")]
    [TEventCategory("Anim")]
    public class TEventSPlayAnim : ITEvent
    {
        //scene param name of the Transform
        public string target = string.Empty;
        public string anim = string.Empty;

        public TEventSPlayAnim()
        {
        }

        public string GetTypeName()
        {
            return "splayanim";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );
            xele.SetAttribute( "target", target );
            xele.SetAttribute( "anim", anim );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            target = Util.Xml.GetAttribute<string>( node, "target", string.Empty );
            anim = Util.Xml.GetAttribute<string>( node, "anim", string.Empty );
        }
    }
}
