/*
 * Tracks which asset bundles are shipped in the streaming directory, stored as a set of relative
 * paths. Any path not in the set counts as external. The set is saved as one path per line in
 * abwhere.ini inside the external path, and it is loaded when the singleton is constructed.
 */
using Encoding = System.Text.Encoding;
using System.Collections.Generic;
using System;
using VeldaVel.Struct;

namespace VeldaVel.Res
{
    /// <summary>
    /// 记录哪些ab位于streaming目录中，其余的在外部目录
    /// </summary>
    public class ABWhere : Singleton<ABWhere>
    {
        private const string FILE_NAME = "abwhere.ini";

        /// <summary>
        /// Lookups are exact and case-sensitive, and adding the same path twice keeps one entry.
        /// </summary>
        private HashSet<string> _abInStreaming = new HashSet<string>();

        public ABWhere()
        {
            LoadFromFile();
        }

        private string GetFilePath()
        {
            return ResourcesMgr.GetFullNameInExternPath(FILE_NAME);
        }

        private void LoadFromFile(string fn)
        {
            // The set is cleared first, so a missing file leaves it empty and every bundle then
            // reports as external.
            _abInStreaming.Clear();
            if (!System.IO.File.Exists(fn))
                return;
            string[] files = System.IO.File.ReadAllLines(fn);
            if (null == files)
                return;
            foreach(string file in files)
            {
                // Blank lines are skipped, but lines are not trimmed, so surrounding spaces become
                // part of the stored path.
                if (string.IsNullOrEmpty(file))
                    continue;
                _abInStreaming.Add(file);
            }
        }
        public void LoadFromFile()
        {
            LoadFromFile(GetFilePath());
        }

        private void SaveToFile(string fn)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder(10 * 1024);
            foreach (string file in _abInStreaming)
            {
                // Lines end in CRLF, and they follow the HashSet's enumeration order rather than
                // the order in which paths were added.
                sb.AppendFormat("{0}\r\n", file);
            }
            ResUtil.WriteTextFile(fn, sb.ToString());
        }
        public void SaveToFile()
        {
            SaveToFile(GetFilePath());
        }

        /// <summary>
        /// Clear, AddFile and RemoveFile change only memory; SaveToFile must be called to keep the
        /// changes.
        /// </summary>
        public void Clear()
        {
            _abInStreaming.Clear();
        }

        public void AddFile(string fn)
        {
            _abInStreaming.Add(fn);
        }

        public void RemoveFile(string fn)
        {
            _abInStreaming.Remove(fn);
        }

        public bool IsABInStreaming(string abRelativePath)
        {
            return _abInStreaming.Contains(abRelativePath);
        }

        public bool IsABInExtern(string abRelativePath)
        {
            return !IsABInStreaming(abRelativePath);
        }
    }
}
