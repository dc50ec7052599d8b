/*
 * Event contract: a type name, a New factory for fresh instances, and XML save and load.
 */
using System.Xml;
using VeldaVel.Base;

namespace VeldaVel
{
    namespace TEvent
    {
        public interface ITEvent
        {
            //来获取当前事件的类型
            string GetTypeName();
            ITEvent New();
            void SaveToXml(XmlDocument doc, XmlNode parent);
            void LoadFromXml(XmlNode node);
        }
    }
}
