using System;
using System.Xml;
using System.Collections.Generic;
using System.IO;
using System.Text;

using UnityEngine;
using VeldaVel.Res;

namespace Avatar
{
    public class AvatarData
    {
        public string name;

        private string _strSkeleton;
        /// <summary>
        /// Maps a part type to its list of asset paths and its current cursor; a file whose name
        /// matches no skin type is stored under the key "".
        /// </summary>
        private Dictionary<string, PartList> _data = new Dictionary<string, PartList>();
        /// <summary>
        /// Skin part types in XML order; this order decides which type claims a file whose name
        /// contains several of them.
        /// </summary>
        private List<string> _lSkinParts = new List<string>();
        /// <summary>
        /// Maps an attachment type name to its bind node and scale; a repeated name in the XML
        /// overwrites the earlier entry.
        /// </summary>
        private Dictionary<string, AttachPart> _attachType = new Dictionary<string, AttachPart>();
        /// <summary>
        /// Maps a directory name to the part types that its bundles are added to.
        /// </summary>
        private Dictionary<string, AttachPath> _attachPath = new Dictionary<string, AttachPath>();


        /// <summary>
        /// Maps a preset name to its map of part type to relative asset path.
        /// </summary>
        private Dictionary<string, AvatarPresent> _dictPresents = new Dictionary<string, AvatarPresent>();
 
        public AvatarData()
        {

        }

        /// <summary>
        /// Creates and stores an empty list for an unknown type, so callers that only read through
        /// it (OffPartIndex, GetCurPart) still add a key to _data.
        /// </summary>
        private PartList GetPartList(string strPartType)
        {
            if (!_data.ContainsKey(strPartType))
            {
                _data[strPartType] = new PartList();
            }
            return _data[strPartType];
        }

        public void AddPart(string strPartType, string strPath)
        {
            // Separators and case are normalised so stored paths have a single form;
            // "Hero\Hair.assetbundle" becomes "hero/hair.assetbundle".
            strPath = strPath.Replace('\\', '/');
            strPath = strPath.ToLower();

            PartList partList = GetPartList(strPartType);

            partList._listParts.Add(strPath);
        }

        /// <summary>
        /// Returns "" for an unknown type, a negative index, an empty list or an index at or past
        /// the end, so callers can treat "" as no part selected. It checks ContainsKey first, so
        /// unlike a bare GetPartList call it does not create an entry.
        /// </summary>
        public string GetPart(string strPartType, int iIndex)
        {
            if (!_data.ContainsKey(strPartType))
            {
                return "";
            }

            PartList partList = GetPartList(strPartType);

            if (iIndex < 0 || partList._listParts.Count == 0)
            {
                return "";
            }
            if(iIndex >= partList._listParts.Count)
            {
                return "";
            }

            return partList._listParts[iIndex % partList._listParts.Count];
        }

        public string GetPartRandom(string strPartType)
        {
            if (!_data.ContainsKey(strPartType))
            {
                return "";
            }

            PartList partList = GetPartList(strPartType);

            if (partList._listParts.Count == 0)
            {
                return "";
            }

            // Random.Range with int arguments excludes the upper bound, so the result is an index
            // from 0 to Count-1.
            return partList._listParts[UnityEngine.Random.Range(0, partList._listParts.Count)];
        }

        /// <summary>
        /// Moves a type's cursor by iOff. Negative values wrap by adding Count: with Count 3,
        /// cursor 0 and iOff -1 give 2. Values past the end reset to 0 instead of wrapping, so
        /// cursor 2 with iOff 2 gives 0, not 1.
        /// </summary>
        public void OffPartIndex(string strPartType, int iOff)
        {
            PartList partList = GetPartList(strPartType);

            partList._iIndex+=iOff;
            // With an empty list the loop is skipped and a negative cursor stays negative, which
            // GetPart reads as "".
            while (partList._iIndex < 0 && partList._listParts.Count > 0)
            {
                partList._iIndex += partList._listParts.Count;
            }

            // Attachment types let the cursor stop at Count, one past the last path, where GetPart
            // returns ""; this adds a no-attachment step to the cycle. With 3 paths the cursor
            // runs 0, 1, 2, 3, 0.
            if (IsAttachPart(strPartType))
            {
                if (partList._iIndex > partList._listParts.Count)
                {
                    partList._iIndex = 0;
                }
            }
            else
            {
                if (partList._iIndex >= partList._listParts.Count)
                {
                    partList._iIndex = 0;
                }
            }
        }

        /// <summary>
        /// Reads the path at the current cursor; an unknown type is created empty and yields "".
        /// </summary>
        public string GetCurPart(string strPartType)
        {
            PartList partList = GetPartList(strPartType);
            return GetPart(strPartType, partList._iIndex);
        }

        public void LoadFromString(string strData)
        {
            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external DTDs and entities named in the XML are not fetched.
            xmlDoc.XmlResolver = null;
            XmlNode node = null;

            try
            {
                xmlDoc.LoadXml(strData);
            }
            catch (Exception exp)
            {
                // A parse failure is only written to the console, and the method returns before
                // any config is read, so this object keeps whatever it held before.
                Console.WriteLine("ERROR: QuestLoader::load: Load XML fail:{0}", exp.Message);
                return;
            }

            // Only a top-level element named "root" is read; any other document loads nothing.
            node = xmlDoc.SelectSingleNode("root");
            if (null == node)
            {
                return;
            }


            // Children of root may come in any order and may repeat, each adding to the same
            // collections; unknown names are ignored.
            for(int j=0;j<node.ChildNodes.Count;j++)
            {
                if (node.ChildNodes[j].Name == "avatar")
                {
                    LoadAvatar(node.ChildNodes[j]);
                }
                else if (node.ChildNodes[j].Name == "attachdir")
                {
                    LoadAttachDir(node.ChildNodes[j]);
                }
                else if (node.ChildNodes[j].Name == "presents")
                {
                    LoadPresents(node.ChildNodes[j]);
                }
            }
        }

        private void LoadAvatar(XmlNode node)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                if (node.ChildNodes[i].Name == "skins")
                {
                    LoadSkins(node.ChildNodes[i]);
                }
                else if (node.ChildNodes[i].Name == "attachs")
                {
                    LoadAttachs(node.ChildNodes[i]);
                }
            }
        }
        private void LoadSkins(XmlNode node)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                if (node.ChildNodes[i].Name == "part")
                {
                    XmlNode nodePart = node.ChildNodes[i];

                    // The element's text is the skin type name. Blank entries are dropped because
                    // an empty name is contained in every file name and would claim all files in
                    // AddDirToSkin.
                    string name = VeldaVel.Util.Xml.GetValue(nodePart, "");
                    name = name.Trim();
                    if (name.Length == 0)
                    {
                        continue;
                    }

                    _lSkinParts.Add(name);
                }
            }
        }

        private void LoadAttachs(XmlNode node)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                if (node.ChildNodes[i].Name == "attach")
                {
                    XmlNode nodePart = node.ChildNodes[i];

                    string name = VeldaVel.Util.Xml.GetValue(nodePart, "name", "");
                    name = name.Trim();
                    string bindnode = VeldaVel.Util.Xml.GetValue(nodePart, "bindnode", "");
                    bindnode = bindnode.Trim();
                    float scale = VeldaVel.Util.Xml.GetValue(nodePart, "scale", 1.0f);

                    AttachPart ap = new AttachPart();
                    ap.strBindNode = bindnode;
                    ap.fScale = scale;
                    _attachType[name] = ap;
                }
            }
        }
        private void LoadPresent(XmlNode node)
        {
            // The preset's name is the element's own tag name. For example, an element named
            // warrior with a child hair whose text is h1.assetbundle gives preset "warrior"
            // mapping "hair" to "h1.assetbundle".
            string name = node.Name;

            AvatarPresent present = new AvatarPresent();

            for (int i = 0; i < node.ChildNodes.Count; i++)
            {              
                // Comments are not parts.
                if (node.ChildNodes[i].NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                string attach_name = node.ChildNodes[i].Name;
                string path = VeldaVel.Util.Xml.GetValue(node.ChildNodes[i], "");
                path = path.Trim();
                present._dictPart[attach_name] = path;
            }

            // A repeated preset name replaces the earlier preset.
            _dictPresents[name] = present;
        }

        private void LoadPresents(XmlNode node)
        {
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                // Comments are not presets.
                if (node.ChildNodes[i].NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                LoadPresent(node.ChildNodes[i]);
            }
        }

        private void LoadAttachDir(XmlNode node)
        {
            // If there is no path child, the types are stored under ""; if there are several, the
            // last one wins.
            string strDir = "";
            AttachPath ap = new AttachPath();
            for (int i = 0; i < node.ChildNodes.Count; i++)
            {
                if (node.ChildNodes[i].Name == "path")
                {               
                    strDir = VeldaVel.Util.Xml.GetValue(node.ChildNodes[i], "");
                    strDir = strDir.Trim();
                }
                else if (node.ChildNodes[i].Name == "type")
                {
                    string strType = VeldaVel.Util.Xml.GetValue(node.ChildNodes[i], "");
                    strType = strType.Trim();
                    ap.listTypes.Add(strType);
                }
            }

            _attachPath[strDir] = ap;
        }

        public void SetSkeletonFile(string str)
        {
            _strSkeleton = str;
        }

        public string GetSkeletonFile()
        {
            return _strSkeleton;
        }

        /// <summary>
        /// Treats each direct subdirectory of strDir as a source: one whose name is a configured
        /// attach directory feeds attachment types, and any other feeds skin types. Files directly
        /// in strDir, and folders below the first level, are not scanned.
        /// </summary>
        public void BuildAvatar(string strDir)
        {
            DirectoryInfo rootDir = new DirectoryInfo(strDir);
            if (!rootDir.Exists)
            {
                Debug.LogError("Directory not found - " + strDir);
                return;
            }

            DirectoryInfo[] dirArray = rootDir.GetDirectories();

            foreach (DirectoryInfo dir in dirArray)
            {
                if (IsAttachDir(dir.Name))
                {
                    AddDirToAttach(dir);
                }
                else
                {
                    AddDirToSkin(dir);
                }
            }
        }

        public bool IsAttachDir(string strName)
        {
            if (_attachPath.ContainsKey(strName))
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Returns null rather than an empty array for an unknown directory, and AddDirToAttach
        /// uses that to skip it.
        /// </summary>
        public string[] GetAttachTypes(string strPath)
        {
            if (!_attachPath.ContainsKey(strPath))
            {
                return null;
            }

            return _attachPath[strPath].listTypes.ToArray();
        }
        private void AddDirToAttach(DirectoryInfo dir)
        {
            string[] aTypes = GetAttachTypes(dir.Name);
            if (null == aTypes)
            {
                return;
            }
            FileInfo[] aFile = dir.GetFiles();
            foreach (FileInfo f in aFile)
            {
                // The extension comparison is case-sensitive, so a file ending in ".AssetBundle"
                // is skipped.
                if (f.Extension != ".assetbundle")
                {
                    continue;
                }

                // Each bundle is added once per listed type; a directory with types "hat" and
                // "helm" puts the same file in both lists.
                foreach (string strType in aTypes)
                {
                    AddPart(strType, "file://" + f.FullName.ToLower());
                }
            }
        }

        private void AddDirToSkin(DirectoryInfo dir)
        {
            string strCurType = "";        

            FileInfo[] asFiles = dir.GetFiles();
            foreach (FileInfo f in asFiles)
            {
                if (f.Extension != ".assetbundle")
                {
                    continue;
                }

                // Reset for each file, so a file that matches no type goes under "" instead of
                // inheriting the previous file's type.
                strCurType = "";
                // The first skin type found as a substring wins, and the test is case-sensitive.
                // With types "arm" then "armor", "x_armor.assetbundle" is filed under "arm".
                foreach (string strType in _lSkinParts)
                {
                    if (f.Name.Contains(strType))
                    {
                        strCurType = strType;
                        break;
                    }
                }
                AddPart(strCurType, "file://" + f.FullName.ToLower());
            }
        }

        /// <summary>
        /// Picks one random path per skin type; a type with no files passes "", and attachment
        /// types are left alone.
        /// </summary>
        public void RandomAvatar(Avatar a)
        {
            foreach (string strType in _lSkinParts)
            {
                a.LoadAvatarPart(strType, GetPartRandom(strType));
            }
        }

        public string[] GetSkinParts()
        {
            return _lSkinParts.ToArray();
        }


        public string[] GetAttachParts()
        {

            List<string> l = new List<string>();
            // Copies the keys into a new array, so changes to the result do not reach the
            // dictionary.
            foreach (string strType in _attachType.Keys)
            {
                l.Add(strType);
            }

            return l.ToArray();
        }

        private AttachPart GetAttachPartData(string strPartType)
        {
            AttachPart ap = null;
            if (_attachType.TryGetValue(strPartType, out ap))
            {              
                return ap;
            }

            return null;
        }

        public bool IsAttachPart(string strPartType)
        {
            return !(GetAttachPartData(strPartType) == null);
        }

        /// <summary>
        /// For an unknown type the outputs are set to "" and 1.0 and the result is false, so
        /// callers can use the outputs either way.
        /// </summary>
        public bool GetAttachParams(string strPartType, out string strBindPoint, out float fScale)
        {
            AttachPart ap = GetAttachPartData(strPartType);
            if (null == ap)
            {
                strBindPoint = string.Empty;
                fScale = 1.0f;
                return false;
            }

            strBindPoint = ap.strBindNode;
            fScale = ap.fScale;

            return true;
        }

        public string GetAttachBindPoint(string strPartType)
        {
            AttachPart ap = GetAttachPartData(strPartType);
            if (null == ap)
            {
                return "";
            }

            return ap.strBindNode;
        }

        public string GetAssetDir()
        {
            StringBuilder sb = new StringBuilder(255);
            // The directory is the persistent data path, then this avatar's name, then a slash;
            // with a path of "P/" and a name of "hero" the result is "P/hero/".
            sb.AppendFormat("{0}{1}/", VeldaVel.Res.ResourcesMgr.GetPersistentDataPath(), this.name);
            return sb.ToString();
        }

        /// <summary>
        /// An unknown preset name returns before the avatar is touched. Otherwise all current parts
        /// are destroyed and the skeleton is reloaded before any part is requested, so the preset
        /// replaces the whole look rather than adding to it.
        /// </summary>
        public void LoadPresent(string strPresent, Avatar a)
        {
            if (!_dictPresents.ContainsKey(strPresent))
            {
                return;
            }

            a.DestroyAllParts();
            a.LoadSkeleton(_strSkeleton);
            AvatarPresent present = _dictPresents[strPresent];
            string strDir = this.GetAssetDir();

            foreach (KeyValuePair<string, string> pair in present._dictPart)
            {
                string strAssetPath = strDir + pair.Value;
                if (this.IsAttachPart(pair.Key))
                {
                    string strBind;
                    float scale;
                    this.GetAttachParams(pair.Key, out strBind, out scale);
                    a.LoadAttachPart(pair.Key, strAssetPath, strBind, scale);
                }
                else
                {
                    a.LoadAvatarPart(pair.Key, strAssetPath);

                }
            }
        }

        public int GetPresentNum()
        {
            return _dictPresents.Count;
        }
        /// <summary>
        /// The index counts entries in the dictionary's enumeration order. Keys and Values of an
        /// unchanged Dictionary enumerate in the same order, so GetPresent(i) and GetPresentName(i)
        /// describe the same preset. An out-of-range index gives null here and "" in
        /// GetPresentName.
        /// </summary>
        public AvatarPresent GetPresent(int iIndex)
        {
            int iCur = 0;
            foreach (AvatarPresent part in _dictPresents.Values)
            {
                if (iCur == iIndex)
                {
                    return part;
                }
                iCur++;
            }

            return null;
        }

        public string GetPresentName(int iIndex)
        {
            int iCur = 0;
            foreach (string part in _dictPresents.Keys)
            {
                if (iCur == iIndex)
                {
                    return part;
                }
                iCur++;
            }

            return "";
        }
    }
}
