/*
 * Holds one super-anim as a total time and a list of timed frames, loaded from XML or saved to it,
 * and caches loaded configs by name. SuperAnim passes its elapsed time and a cursor into Triggle,
 * which fires frames in list order up to that time. SAnimConfigMgr loads each name's text once and
 * keeps the result, null included.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;
using VeldaVel.Util;
using System;
using System.IO;
using VeldaVel.TEvent;

namespace VeldaVel.Anim
{
    //superanim config
    public class SAnimConfig
    {
        //total time of sa;
        public float fTotalTime;

        //frames
        public List<SAnimFrame> frames = new List<SAnimFrame>();
        
        //构造函数
        public SAnimConfig(){}

        //触发frames
        public void Triggle(SuperAnim sa, float time, ref int nCursor)
        {
            // A cursor at or past the end means every frame has already fired.
            if (nCursor < 0 || nCursor >= frames.Count)
            {
                return;
            }
            // Frames are expected in ascending time order. The loop stops at the first frame that
            // is not yet due, so a later frame with an earlier time waits behind it. Example:
            // frames at 0, 0.5 and 1.0, with time 0.6 and cursor 0, fire the first two and leave
            // the cursor at 2.
            int i = nCursor;
            for (; i < frames.Count; ++i)
            {
                if (frames[i].CanTriggle(time))
                {
                    frames[i].Triggle(sa);
                }
                else
                {
                    break;
                }
            }
            nCursor = i;
        }

        //reset all
        private void Reset()
        {
            frames.Clear();
        }

        //load config from xml file
        private string ReadTextFile(string fn)
        {
            StreamReader fr = new StreamReader(fn);
            string strAll = fr.ReadToEnd();
            fr.Close();
            return strAll;
        }

        public void LoadFromXml(string fn)
        {
            string content = ReadTextFile(fn);
            LoadFromString(content);
        }

        public void LoadFromString(string content)
        {
            // Clears the previous frames so that reloading replaces them rather than appending;
            // fTotalTime is overwritten below.
            Reset();

            XmlDocument doc = new XmlDocument();
            // With no resolver set, external resources referenced by the XML are not fetched while
            // parsing.
            doc.XmlResolver = null;
            XmlNode root = null;
            doc.LoadXml(content);
            root = doc.SelectSingleNode("root");
            //total time
            fTotalTime = Xml.GetAttribute<float>(root, "totaltime");
            //frames
            XmlNode nodeFrames = root;
            // Only direct children of root named "frame" become frames, kept in document order;
            // other elements are skipped.
            for (int i = 0; i < nodeFrames.ChildNodes.Count; ++i)
            {
                if (nodeFrames.ChildNodes[i].Name == "frame")
                {
                    SAnimFrame frame = new SAnimFrame();
                    frame.LoadFromXml(nodeFrames.ChildNodes[i]);

                    frames.Add(frame);
                }
            }
        }

        //save to xml
        public void SaveXml(string fn)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement nodeRoot = doc.CreateElement("root");
            nodeRoot.SetAttribute("totaltime", fTotalTime.ToString());
            doc.AppendChild(nodeRoot);

            for (int i = 0; i < frames.Count; ++i)
            {
                frames[i].SaveToXml(doc, nodeRoot);
            }

            //save document
            doc.Save(fn);
        }
    }

    //superanim cache mgr
    public class SAnimConfigMgr : Struct.Singleton<SAnimConfigMgr>
    {
        //construction function
        public SAnimConfigMgr()
        {
        }

        private Dictionary<string, SAnimConfig> _configs = new Dictionary<string, SAnimConfig>();

        //get superanim from mgr: loaded once from Resources text, null when there is none
        public SAnimConfig GetAnimConfig(string strName)
        {
            // A name whose resource text is empty is cached as null, so later calls return null
            // without loading it again.
            SAnimConfig cfg;
            if (!_configs.TryGetValue(strName, out cfg))
            {
                string text = Res.ResUtil.LoadTextRes(strName);
                if (text.Length > 0)
                {
                    cfg = new SAnimConfig();
                    cfg.LoadFromString(text);
                }
                _configs[strName] = cfg;
            }
            return cfg;
        }
    }
}
