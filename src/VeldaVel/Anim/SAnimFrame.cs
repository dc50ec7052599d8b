/*
 * One timed step of a super-anim: a trigger time, plus the events that fire together once the
 * anim's time reaches it. It is read from and written to a "frame" XML element.
 */
using UnityEngine;
using System.Collections.Generic;
using VeldaVel.TEvent;

namespace VeldaVel.Anim
{
    /// <summary>
    /// superanim frame
    /// </summary>
    public class SAnimFrame
    {
        //fTime
        public float fTime;

        //event
        public List<ITEvent> events = new List<ITEvent>();
        
        //构造函数
        public SAnimFrame(){}

        //can this frame Triggle
        public bool CanTriggle(float nowTime)
        {
            // The check is inclusive: a frame at 0.5 fires when the time is exactly 0.5.
            if (nowTime >= fTime)
            {
                return true;
            }
            return false;
        }

        //triggle
        public void Triggle(SuperAnim sa)
        {
            // Every event goes to the anim's handler in list order, with the anim as the argument;
            // the handler's result is ignored.
            ITEventHandler hd = sa.GetHandler();
            for (int i = 0; i < events.Count; ++i)
            {
                hd.Handle(events[i], sa);
            }
        }

        /// <summary>
        /// load from xml
        /// </summary>
        public void LoadFromXml(System.Xml.XmlNode node)
        {
            events.Clear();
            fTime = VeldaVel.Util.Xml.GetAttribute<float>(node, "time");
            for (int i = 0; i < node.ChildNodes.Count; ++i)
            {
                System.Xml.XmlNode child = node.ChildNodes[i];
                // XML comments are skipped. Any other child name is resolved through
                // TEventFactory, and unknown names are logged and dropped so that the rest of the
                // frame still loads.
                if (child.Name == "#comment")
                {
					continue;
                }
				ITEvent eve = Struct.Singleton<TEvent.TEventFactory>.It.Create(child.Name);
                if (eve == null)
                {
                    UnityEngine.Debug.LogError("can not find event:" + child.Name);
                    continue;
                }
                eve.LoadFromXml(child);

                events.Add(eve);
            }
        }

        //save to xml
        public void SaveToXml(System.Xml.XmlDocument doc, System.Xml.XmlNode parent)
        {
            // Written as a frame element with a time attribute, which LoadFromXml reads back.
            System.Xml.XmlElement nodeFrame = doc.CreateElement("frame");
            nodeFrame.SetAttribute("time", fTime.ToString());
            parent.AppendChild(nodeFrame);
            for (int i = 0; i < events.Count; ++i)
            {
                events[i].SaveToXml(doc, nodeFrame);
            }
        }
    }

}
