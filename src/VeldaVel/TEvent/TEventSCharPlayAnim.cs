/*
 * Holds which scene target plays which animation, and moves the two strings to and from one XML
 * element named by GetTypeName. SaveToXml and LoadFromXml use the same attribute keys, "target"
 * and "anim", so a saved element loads back into equal field values, and New creates an empty
 * instance for LoadFromXml to fill.
 */
using System;
using System.Xml;
using VeldaVel.Util;

namespace VeldaVel.TEvent
{
    [TEventCategory("Anim")]
    [Tooltip("场景某个角色播放动画")]
    public class TEventSCharPlayAnim : ITEvent
    {
        // 播放方
        public string target = string.Empty;
        // 动画资源
        public string anim = string.Empty;

        public TEventSCharPlayAnim()
        {
        }

        /// <summary>
        /// 获取类型名称
        /// </summary>
        /// <returns></returns>
        public string GetTypeName()
        {
            return "scharplayanim";
        }

        /// <summary>
        /// 该类型自己调用方法，用于构造出对象
        /// </summary>
        /// <returns></returns>
        public ITEvent New()
        {
            // Builds the runtime type rather than a fixed one, relying on the public parameterless
            // constructor.
            return Activator.CreateInstance(this.GetType()) as ITEvent;
        }

        /// <summary>
        /// 将该类型的对象数据保存到xml中
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="parent"></param>
        public void SaveToXml(XmlDocument doc, XmlNode parent)
        {
            XmlElement xml = doc.CreateElement(this.GetTypeName());
            xml.SetAttribute("target", this.target);
            xml.SetAttribute("anim", this.anim);

            parent.AppendChild(xml);
        }

        /// <summary>
        /// 从xml中读取该类型数据
        /// </summary>
        /// <param name="node"></param>
        public void LoadFromXml(XmlNode node)
        {
            // Each field gets string.Empty as the fallback argument.
            this.target = Xml.GetAttribute(node, "target", string.Empty);
            this.anim = Xml.GetAttribute(node, "anim", string.Empty);
        }
    }
}
