/*
 * Describes a line effect from a bone on a scene character to a scene transform, saved and loaded
 * as one XML element named by its type name.
 */
using System.Xml;


namespace VeldaVel.TEvent
{
    [Tooltip("场景某个角色播放连线特效(绑定点-->场景节点)")]
    [TEventCategory("Effect")]
    public class TEventSCharLineEffect0 : ITEvent
    {
        /// <summary>
        /// Scene parameter key for the character; it is stored under the attribute "char", not
        /// "gamechar".
        /// </summary>
        public string gamechar = string.Empty;
        /// <summary>
        /// srcbone is a bone name searched inside the character, while dstt is a scene parameter
        /// key that must resolve to a Transform.
        /// </summary>
        public string srcbone = string.Empty;
        public string dstt = string.Empty;
        public string start = string.Empty;
        public string line = string.Empty;
        public string end = string.Empty;
        /// <summary>
        /// Defaults to 1 both on construction and when the attribute is missing at load time.
        /// </summary>
        public float life = 1.0f;

        public TEventSCharLineEffect0()
        {
        }

        public string GetTypeName()
        {
            return "scharlineeffect0";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );

            xele.SetAttribute( "char", gamechar );
            xele.SetAttribute( "srcbone", srcbone );
            xele.SetAttribute( "dstt", dstt );
            xele.SetAttribute( "start", start );
            xele.SetAttribute( "line", line );
            xele.SetAttribute( "end", end );
            xele.SetAttribute( "life", life.ToString() );

            parent.AppendChild( xele );
        }


        public void LoadFromXml( XmlNode node )
        {
            gamechar = Util.Xml.GetAttribute<string>( node, "char", string.Empty );
            srcbone = Util.Xml.GetAttribute<string>( node, "srcbone", string.Empty );
            dstt = Util.Xml.GetAttribute<string>( node, "dstt", string.Empty );
            start = Util.Xml.GetAttribute<string>( node, "start", string.Empty );
            line = Util.Xml.GetAttribute<string>( node, "line", string.Empty );
            end = Util.Xml.GetAttribute<string>( node, "end", string.Empty );
            life = Util.Xml.GetAttribute<float>( node, "life", 1.0f );
        }
    }
 }
