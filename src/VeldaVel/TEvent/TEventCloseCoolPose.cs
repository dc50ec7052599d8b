/*
 * Marks the point where the cool-pose close-up closes; it has no settings, so its XML form is an
 * empty element named closecoolpose.
 */
using System.Xml;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// Closes the cool-pose close-up.
    /// </summary>
    [Tooltip("关闭酷炫镜头")]
    [TEventCategory("CoolPose")]
    public class TEventCloseCoolPose : ITEvent
    {
        public TEventCloseCoolPose()
        {
        }

        public string GetTypeName()
        {
            return "closecoolpose";
        }

        public ITEvent New()
        {
            return System.Activator.CreateInstance( GetType() ) as ITEvent;
        }

        public void SaveToXml( XmlDocument doc, XmlNode parent )
        {
            XmlElement xele = doc.CreateElement( GetTypeName() );
            parent.AppendChild( xele );
        }

        /// <summary>
        /// There is nothing to read, because the element carries no attributes and an instance from
        /// New is already complete.
        /// </summary>
        public void LoadFromXml( XmlNode node )
        {
        }
    }
}
