/*
 * File-system helpers that ensure directories exist, list files recursively and turn absolute
 * paths into paths relative to a per-platform data root. GetAbsFileHead computes that root and
 * ToRelativePath strips it. The relative listing runs every file it finds through ToRelativePath.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;
using VeldaVel.Log;
using VeldaVel.Res;

namespace VeldaVel.Util
{
    public class PathUtil
    {
        public PathUtil()
        {
        }

        /// <summary>
        ///  共保证path路径存在
        /// </summary>
        /// <param name="path"></param>
        static public void SurePath(string path)
        {
            // Only the directory part is ensured: "a/b/c.txt" creates "a/b". A directory path with
            // no trailing slash therefore creates its parent, not itself.
            string dir = System.IO.Path.GetDirectoryName(path);
            if (System.IO.Directory.Exists(dir))
            {
                return;
            }
            System.IO.Directory.CreateDirectory(dir);
        }

        /// <summary>
        /// 获得Dir下文件的相对路径
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        static public List<string> GetRelativeFilesInDir(string path)
        {
            List<string> files = new List<string>();
            DirectoryInfo dir = new DirectoryInfo(path);
            // A missing directory gives an empty list rather than an error.
            if (!dir.Exists)
            {
                return files;
            }
            GetRelativeFilesInDir(dir, files);
            return files;
        }

        /// <summary>
        /// Each directory's own files are added before recursing into its subdirectories.
        /// </summary>
        static void GetRelativeFilesInDir(DirectoryInfo dir, List<string> ret)
        {
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                var relativePath = ToRelativePath(file.FullName);
                ret.Add(relativePath);
            }

            DirectoryInfo[] dirs = dir.GetDirectories();
            foreach (DirectoryInfo subDir in dirs)
            {
                GetRelativeFilesInDir(subDir, ret);
            }
        }

        /// <summary>
        ///  获得文件绝对路径
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        static public List<string> GetFilesInDir(string path)
        {
            List<string> files = new List<string>();

            DirectoryInfo dir = new DirectoryInfo(path);

            if (!dir.Exists)
            {
                return files;
            }
            GetFilesInDir(dir, files);
            return files;
        }

        static void GetFilesInDir(DirectoryInfo dir, List<string> ret)
        {
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                // Adds full absolute paths, unlike the relative variant above.
                ret.Add(file.FullName);
            }

            DirectoryInfo[] dirs = dir.GetDirectories();
            foreach (DirectoryInfo subDir in dirs)
            {
                GetFilesInDir(subDir, ret);
            }
        }


        /// <summary>
        /// On the editor and desktop players the root ends in "UData/". Other platforms use the
        /// persistent data path from ResourcesMgr as it is.
        /// </summary>
        static public string GetAbsFileHead()
        {
            string strHead = string.Empty;
            switch (Application.platform)
            {
                case RuntimePlatform.OSXEditor:
                case RuntimePlatform.WindowsEditor:
                    {
                        strHead = Application.dataPath;
                        // In the editor, dataPath ends in "Assets", so "/p/Assets" becomes "/p/"
                        // and then "/p/UData/".
                        strHead = strHead.Substring(0, strHead.Length - "Assets".Length);
                        
                        strHead += "UData/";
                    }
                    break;
                case RuntimePlatform.OSXPlayer:
                case RuntimePlatform.WindowsPlayer:
                    {
                        strHead = Application.dataPath;
                        string[] parts = strHead.Split('/');
                        // With two segments or fewer, the root stays as the unmodified dataPath.
                        if (parts.Length > 2)
                        {
                            Log.Log.Asset.Print("-1:" + parts[parts.Length - 1]);
                            Log.Log.Asset.Print("-2:" + parts[parts.Length - 2]);
                            // Removes the last two path segments and the slash before them.
                            // "/a/b/c" splits into "", "a", "b" and "c"; lengths 1 and 1 plus one
                            // slash drop three characters, leaving "/a/" and then "/a/UData/".
                            int nAddLen = parts[parts.Length - 1].Length +
                                parts[parts.Length - 2].Length;

                            strHead = strHead.Substring(0, strHead.Length - (nAddLen + 1));
                            strHead += "UData/";
                        }
                    }
                    break;
                case RuntimePlatform.Android:
                case RuntimePlatform.IPhonePlayer:
                default:
                    {
                        strHead = VeldaVel.Res.ResourcesMgr.GetPersistentDataPath();
                    }
                    break;
            }

            return strHead;
        }

        

        /// <summary>
        /// 将绝对路径转成相对路径
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        static public string ToRelativePath(string path)
        {
            string strHead = GetAbsFileHead();
            // Backslashes become forward slashes before matching, so Windows-style paths compare
            // against the slash-based root.
            path = path.Replace('\\', '/');
            // The root may match anywhere in the path, and everything up to the end of the match
            // is dropped. Root "/a/UData/" and path "/a/UData/x/y.txt" give "x/y.txt"; a path
            // without the root comes back only slash-normalized.
            int nIndex = path.IndexOf(strHead);
            if (nIndex == -1)
            {
                return path;
            }

            return path.Substring(nIndex + strHead.Length);
        }
    }

}
