/*
 * Holds the settings of an event that plays a line effect from a bone on a scene character to a
 * scene node, and moves them to and from one XML element. SaveToXml writes every field as a string
 * attribute of an element named by GetTypeName, and LoadFromXml reads the same attribute names
 * back, so the two must keep matching keys. New gives a blank instance that LoadFromXml can then
 * fill.
 */
using System;
using System.Xml;
using VeldaVel.Util;

namespace VeldaVel.TEvent
{
    /// <summary>
    /// 场景某个角色播放连线特效(绑定点-->场景节点) 动态时间
    /// </summary>
    [Tooltip("场景某个角色播放连线特效(绑定点-->场景节点) 动态时间")]
    [TEventCategory("Effect")]
    public class TEventSCharLineEffectDTime : ITEvent
    {
        // 角色英文名
        public string gamechar = string.Empty;
        // 原点骨骼名
        public string srcbone = string.Empty;
        // 场景节点英文名（使用脚本注册的名称）
        public string dstt = string.Empty;
        // 特效英文名
        public string start = string.Empty;
        public string line = string.Empty;
        public string end = string.Empty;
        /// <summary>
        /// The duration is kept as text and never parsed in this class, so whatever format is
        /// written here round-trips unchanged.
        /// </summary>
        public string dtime = string.Empty;

        public TEventSCharLineEffectDTime()
        {
        }

        /// <summary>
        /// 获取类型名称
        /// </summary>
        /// <returns></returns>
        public string GetTypeName()
        {
            return "scharlineeffectdtime";
        }

        /// <summary>
        /// 该类型自己调用方法，用于构造出对象
        /// </summary>
        /// <returns></returns>
        public ITEvent New()
        {
            // CreateInstance on GetType() builds the actual runtime type, which needs a public
            // parameterless constructor like the one above.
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
            // The gamechar field is stored under the attribute key "char", and LoadFromXml reads
            // that same key.
            xml.SetAttribute("char", this.gamechar);
            xml.SetAttribute("srcbone", this.srcbone);
            xml.SetAttribute("dstt", this.dstt);
            xml.SetAttribute("start", this.start);
            xml.SetAttribute("line", this.line);
            xml.SetAttribute("end", this.end);
            xml.SetAttribute("dtime", this.dtime);

            // The new element is only attached here, and AppendChild needs doc to be the document
            // that owns parent.
            parent.AppendChild(xml);
        }

        /// <summary>
        /// 从xml中读取该类型数据
        /// </summary>
        /// <param name="node"></param>
        public void LoadFromXml(XmlNode node)
        {
            this.gamechar = Xml.GetAttribute(node, "char", string.Empty);
            this.srcbone = Xml.GetAttribute(node, "srcbone", string.Empty);
            this.dstt = Xml.GetAttribute(node, "dstt", string.Empty);
            this.start = Xml.GetAttribute(node, "start", string.Empty);
            this.line = Xml.GetAttribute(node, "line", string.Empty);
            this.end = Xml.GetAttribute(node, "end", string.Empty);
            this.dtime = Xml.GetAttribute(node, "dtime", string.Empty);
        }
    }
}
