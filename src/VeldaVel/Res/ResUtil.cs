/*
 * Helpers for config parsing, resource paths and text files. The parsers read INI-style text made
 * of [section] headers, ';' comment lines and key=value pairs, and pass each pair with its current
 * section to a callback. ParseIniFile and ParseConfigFile read the whole file and pass it through
 * ParseConfigText into ParseConfigStream. oldParseConfigFile instead reads from disk line by line
 * with its own copy of the rules. The path helpers map a relative resource path to a bundle file
 * under streaming assets or the external data folder, and the bundle lookups split a path into its
 * bundle URL and asset name.
 */
using System;
using System.IO;
using System.Text;
using UnityEngine;
using VeldaVel.AB;
using VeldaVel.Struct;

namespace VeldaVel.Res
{
    public class ResUtil
    {
        public delegate void ConfigFileEntryParseCallback(string baseKey, string subKey, string val, object userData);

        /// <summary>
        /// Same grammar as ParseConfigStream, except that a line without '=' always logs a warning,
        /// even when it holds "//".
        /// </summary>
        public static bool oldParseConfigFile(string filePath, ConfigFileEntryParseCallback callback, object userData = null)
        {
    	    if (callback == null)
            {
                Debug.LogWarning("FileUtils.ParseConfigFile() - no callback given");
                return false;
            }

            if (!File.Exists(filePath))
            {
                Debug.LogWarning(string.Format("FileUtils.ParseConfigFile() - file {0} does not exist", filePath));
                return false;
            }

            int lineNum = 0;
            using (StreamReader sr = File.OpenText(filePath))
            {
    		    // Pairs that come before any section header get an empty section name.
    		    string baseKey = string.Empty;
                while (sr.Peek() != -1)
                {
                    string line = sr.ReadLine().Trim();
                    lineNum++;
                    // Lines are trimmed first, so indented comments and blank lines are skipped
                    // too.
                    if (line.Length < 1 || line[0] == ';') 
    				    continue;
                    if (line[0] == '[')
                    {
                        // A malformed header such as "[abc" is reported, and the previous section
                        // stays in effect.
                        if (line[line.Length-1] != ']')
                        {
                            Debug.LogWarning(string.Format
    							("FileUtils.ParseConfigFile() - bad key name \"{0}\" on line {1} in file {2}",
    							line, lineNum, filePath));
                        }
                        else
                        {
                            baseKey = line.Substring(1, line.Length - 2);
                        }
                    }
                    else if (line.Contains("=") == false)
                    {
    					Debug.LogWarning(string.Format
    						("FileUtils.ParseConfigFile() - bad value pair \"{0}\" on line {1} in file {2}",
    						line, lineNum, filePath));
                    }
                    else
                    {
                        // Split at the first '=' only, so "a=b=c" keeps "b=c" as the value.
                        string[] parts = line.Split(new char[] { '=' }, 2);
    					string subKey = parts[0].Trim();
    					string val = parts[1].Trim();
    					// Only quotes around the whole value are removed: Hi wrapped in double
    					// quotes becomes Hi, two quotes alone become an empty value, and a single
    					// quote character stays as it is.
    					if (val.Length > 1 && val[0] == '"' && val[val.Length - 1] == '"')
    					{
    						val = val.Substring(1, val.Length - 2);
    					}
    					callback(baseKey, subKey, val, userData);
                    }
                }
            }

            return true;
        }

        public static bool ParseIniFile(string filePath, ConfigFileEntryParseCallback callback, object userData = null)
        {
            return ParseConfigFile(filePath, callback, userData);
        }

        /// <summary>
        /// Returns false for a null callback, a missing file or a read error; otherwise it returns
        /// the parse result, which is true once the callback check has passed.
        /// </summary>
        public static bool ParseConfigFile(string filePath, ConfigFileEntryParseCallback callback, object userData = null)
    	{
            if (callback == null)
            {
                Debug.LogWarning("FileUtils.ParseConfigFile() - no callback given");
                return false;
            }

            if (!File.Exists(filePath))
            {
                Debug.LogWarning(string.Format("FileUtils.ParseConfigFile() - file {0} does not exist", filePath));
                return false;
            }

            try
            {
                // Read errors throw here (LoadTextFile would turn them into empty text), so an
                // unreadable file gives false.
                string content = rawLoadTextFile(filePath);
                return ParseConfigText(content, callback, userData);
            }
            catch(Exception ex)
            {
                Debug.LogError(ex);
                return false;
            }
        }

        public static bool ParseConfigText(string content, ConfigFileEntryParseCallback callback, object userData = null)
        {
            if (callback == null)
            {
                Debug.LogWarning("FileUtils.ParseConfigFile() - no callback given");
                return false;
            }

            // The text is encoded to UTF-8 bytes so that the shared stream parser can read it back
            // line by line.
            MemoryStream s = new MemoryStream(Encoding.UTF8.GetBytes(content));
            bool bRet = ParseConfigStream(s, callback, userData);
            s.Close();

            return bRet;
        }

        public static bool ParseConfigStream(Stream s, ConfigFileEntryParseCallback callback, object userData = null)
        {
            if (callback == null)
            {
                Debug.LogWarning("FileUtils.ParseConfigFile() - no callback given");
                return false;
            }

            int lineNum = 0;
            // Disposing the reader also closes the stream passed in.
            using (StreamReader sr = new StreamReader(s))
            {
    		    string baseKey = string.Empty;
                while (sr.Peek() != -1)
                {
                    string line = sr.ReadLine().Trim();
                    lineNum++;
                    if (line.Length < 1 || line[0] == ';') 
    				    continue;
                    if (line[0] == '[')
                    {
                        if (line[line.Length-1] != ']')
                        {
                            Debug.LogWarning(string.Format
    							("FileUtils.ParseConfigFile() - bad key name \"{0}\" on line {1}",
    							line, lineNum));
                        }
                        else
                        {
                            baseKey = line.Substring(1, line.Length - 2);
                        }
                    }
                    else if (line.Contains("=") == false)
                    {                  
                        // A line with no '=' but with "//" is treated as a comment and skipped
                        // silently; a line with both '=' and "//" is still read as a pair.
                        if (line.IndexOf("//") == -1)
                        {
                            Debug.LogWarning(string.Format
    						("FileUtils.ParseConfigFile() - bad value pair \"{0}\" on line {1}",
    						line, lineNum));
                        }
                    }
                    else
                    {
                        // Split at the first '=' only, so a value holding '=' reads whole.
                        string[] parts = line.Split(new char[] { '=' }, 2);
                        if (parts.Length >= 2)
                        {
    					    string subKey = parts[0].Trim();
    					    string val = parts[1].Trim();
    					    if (val.Length > 1 && val[0] == '"' && val[val.Length - 1] == '"')
    					    {
    						    val = val.Substring(1, val.Length - 2);
    					    }
    					    callback(baseKey, subKey, val, userData);
                        }
                    }
                }
            }

            // Always true here; problems on single lines are only logged.
            return true;
        }

        #region ResPath
        /// <summary>
        /// Returns the text after the last '/': "a/b/c" gives "c", "c" gives "c" and "a/" gives an
        /// empty string; backslashes are not separators.
        /// </summary>
        public static string GetNameFromPath(string path)
        {
            int nLen = path.Length;
            if (nLen < 1)
            {
                return string.Empty;
            }

            int iNamePos = nLen - 1;
            for (; iNamePos >= 0; iNamePos--)
            {
                if (path[iNamePos] == '/')
                {
                    break;
                }
            }
            if (iNamePos < 0)
            {
                return path;
            }

            return path.Substring(iNamePos + 1);
        }

        // 给定一个路径,可以转为磁盘上的具体路径
        public static string MakePath(string path)
        {
            // The mapping from a relative path to a full URL is kept by ABUrlDB.
            return Singleton<VeldaVel.AB.ABUrlDB>.It.UrlToFullUrl(path);
        }

        public static string rawMakePath(string path)
        {
            // Bundles shipped in streaming assets take priority; any other bundle is looked for in
            // the external data folder.
            if (Singleton<ABWhere>.It.IsABInStreaming(path))
            {
                return StreamingAssetsMakePath(path);
            }

            return UDataMakePath(path);
        }

        // 以UData开头磁盘路径
        public static string UDataMakePath(string path)
        {
            StringBuilder sb = new StringBuilder(200);
            // Appends ".assetbundle" to the external bundle path that ResourcesMgr builds.
            sb.AppendFormat("{0}.assetbundle", ResourcesMgr.GetABFullNameInExternPath(path));
            return sb.ToString();
        }

        public static string StreamingAssetsMakePath(string path)
        {
            // The path gets the prefix "UData/": "ui/main" becomes the streaming assets path for
            // "UData/ui/main" followed by ".assetbundle".
            return string.Format("{0}.assetbundle", ResourcesMgr.GetWWWPathInStreamingAssets("UData/"+path));
        }

        public static string MakeABPath(string path)
        {
            return MakePath(path);
        }

        public static string MakeFilePath(string path)
        {
            StringBuilder sb = new StringBuilder(200);
            // Unlike UDataMakePath, this uses GetFullNameInExternPath, not the bundle-specific
            // variant.
            sb.AppendFormat("{0}.assetbundle", ResourcesMgr.GetFullNameInExternPath(path));
            return sb.ToString();
        }

        public static bool IsABFileExsit(string path)
        {
            // Bundles in streaming assets count as present without any disk access; only external
            // bundles are checked with File.Exists.
            if (Singleton<ABWhere>.It.IsABInStreaming(path))
            {
                return true;
            }
            
            string fullPath = MakeFilePath(path);
            return File.Exists(fullPath);
        }
        #endregion ResPath
        
        #region Config
        /// <summary>
        /// Key bytes for the RC4 decoder in DecryptRawLoadTextFile.
        /// </summary>
        private static byte[] RC4_KEY = Encoding.UTF8.GetBytes("RC4_KEY_PLACEHOLDER");
        #endregion Config

        #region LoadFile

        private static string DecryptRawLoadTextFile(string strPath)
        {
            VeldaVel.Encrypt.RC4 r4 = new VeldaVel.Encrypt.RC4(RC4_KEY);
            FileStream f_data = new FileStream(strPath, FileMode.Open);
            BinaryReader br = new BinaryReader(f_data);
            // Reads the whole file, decrypts the bytes in place and decodes them as UTF-8.
            Byte[] arrByte = br.ReadBytes((int)f_data.Length);
            br.Close();

            r4.Decrypt(arrByte, arrByte.Length, 0);

            return Encoding.UTF8.GetString(arrByte);

        }

        private static string rawLoadTextFile(string strPath)
        {
            // Errors reach the caller; LoadTextFile and ParseConfigFile catch them.
            System.IO.StreamReader sr = new System.IO.StreamReader(strPath);
            string tempString = sr.ReadToEnd();
            sr.Close();
            return tempString;
        }

        public static string LoadTextFile(string strPath)
        {
            // An empty path gives empty text without touching the disk. Any read error is logged
            // and also gives empty text, so callers cannot tell a failure from an empty file.
            if(strPath.Length == 0)
            {
                return string.Empty;
            }
            try
            {
                return rawLoadTextFile(strPath);
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
                return string.Empty;
            }
        }

        public static string LoadTextRes(string path)
        {
            // Resources.Load takes a path relative to a Resources folder; an asset that is missing
            // or is not a TextAsset gives empty text.
            TextAsset text = Resources.Load(path) as TextAsset;
            if (text == null)
            {
                return string.Empty;
            }

            return text.text;
        }

        private static void rawWriteTextFile(string path, string content)
        {
            // Creates or overwrites the file; the finally block closes it even if the write
            // throws.
            StreamWriter streamWriter = new StreamWriter(path);
            try
            {
                streamWriter.Write(content);
            }
            finally
            {
                streamWriter.Close();
            }
        }

        public static void WriteTextFile(string path, string content)
        {
            // Null or empty paths are ignored and write errors are only logged, so the caller gets
            // no signal of failure.
            if (string.IsNullOrEmpty(path))
            {
                return;
            }
            try
            {
                rawWriteTextFile(path, content);
            }
            catch (Exception ex)
            {
                Debug.Log(ex);
            }
        }
        #endregion LoadFile

        public static BundleRes FindRelativeBundleRes(string path, Type type)
        {
            // The asset name is the last path segment and the bundle URL comes from the whole
            // path: "ui/main" looks up asset "main" in the bundle that MakePath gives for
            // "ui/main".
            string name = GetNameFromPath(path);
            string url = MakePath(path);
            return ResourcesMgr.It.FindBundleRes(url, name, type) as BundleRes;
        }

        public static UnityEngine.Object GetRelativeBundleRes(string path, Type type)
        {
            string name = GetNameFromPath(path);
            string url = MakePath(path);
            BundleRes res = ResourcesMgr.It.FindBundleRes(url, name, type) as BundleRes;
            // Returns only an asset that is already loaded. It starts no load, and it gives null
            // if the resource, its bundle or the named asset is missing.
            if (res == null || res.GetBundle() == null || res.GetBundle().GetAsset(name, null) == null)
            {
                return null;
            }
            return res.GetBundle().GetAsset(name, null).GetAsset();
        }

        // 加载 ab --> name
        public static void LoadRelativeStreamRes(ResCategory category, string path, ResNotify notify, Type type, eResLifeType life = eResLifeType.lifetype_delay)
        {          
            // Splits the path as FindRelativeBundleRes does, but loads through the category with
            // the given lifetime, which is delay by default.
            string name = GetNameFromPath(path);
            string url = MakePath(path);
            category.LoadStreamingRes(url, name, notify, type, life);            
        }
    }
}
