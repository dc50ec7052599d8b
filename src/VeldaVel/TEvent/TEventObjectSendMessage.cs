/*
 * An event holding an object name and a function name, saved as attributes of a "sendmessage" XML
 * element and loaded back with empty-string defaults.
 */
using System.Xml;

namespace VeldaVel.TEvent {
	[Tooltip("查找对象并 传递消息")]
	[TEventCategory("ObjectOperate")]
	public class TEventObjectSendMessage : ITEvent {
		public string objectName = string.Empty;
		public string funcName = string.Empty;

		public string GetTypeName() {
			return "sendmessage";
		}

		/// <summary>
		/// Uses GetType, so a subclass gets a fresh instance of its own type.
		/// </summary>
		public ITEvent New() {
			return System.Activator.CreateInstance(GetType()) as ITEvent;
		}

		public void SaveToXml(XmlDocument doc, XmlNode parent) {
			XmlElement node = doc.CreateElement(GetTypeName());
			node.SetAttribute("objectName", objectName);
			node.SetAttribute("funcName", funcName);
			parent.AppendChild(node);
		}

		public void LoadFromXml(XmlNode node) {
			objectName = Util.Xml.GetAttribute<string>(node, "objectName", string.Empty);
			funcName = Util.Xml.GetAttribute<string>(node, "funcName", string.Empty);
		}
	}
}
