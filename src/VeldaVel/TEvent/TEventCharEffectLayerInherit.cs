/*
 * Keeps one flag saying whether a character's effects take its layer and stores it as the inherit
 * attribute of one XML element.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Sets whether the character's effects take its layer.
    /// </summary>
    [Tooltip("设置特效是否继承 layer")]
    [TEventCategory("Effect")]
    public class TEventCharEffectLayerInherit : ITEvent
    {
        public bool bInherit = true;

        public TEventCharEffectLayerInherit()
        {
        }

        public string GetTypeName()
        {
            return "chareffectlayerinherit";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );
            // bool.ToString writes True or False, and the loader's fallback of true matches the
            // field's initial value.
            xele.SetAttribute( "inherit", bInherit.ToString() );
            parent.AppendChild( xele );
        }

        public void LoadFromXml( XmlNode node )
        {
            bInherit = Util.Xml.GetAttribute<bool>( node, "inherit", true );
        }
    }
}
