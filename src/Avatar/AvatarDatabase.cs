/*
 * Keeps every avatar config loaded from text assets in the Resources folder "avatarcfg", keyed by
 * asset name, behind a lazily created shared instance. LoadAllCfg must run first. BuildDatabase
 * then rescans StreamingAssets for each loaded name. RandomAvatar and SetNextAvatar pick configs
 * by their position in the dictionary's enumeration order, tracked in _iAvatarIndex.
 */
using System;
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using VeldaVel.Util;
using VeldaVel.Res;

namespace Avatar
{
    public class AvatarDatabase
    {
        private static AvatarDatabase _instance;
        /// <summary>
        /// Null until RandomAvatar finds a config, or until SetNextAvatar runs with at least one
        /// config loaded.
        /// </summary>
        private AvatarData _curData;
        private Dictionary<string, AvatarData> _dictAvatarData = new Dictionary<string, AvatarData>();
        private int _iAvatarIndex = 0;

        public AvatarDatabase()
        {
        }

        public static AvatarDatabase It
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new AvatarDatabase();
                }
                return _instance;
            }
        }

        public AvatarData GetCurData()
        {
            return _curData;
        }

        public AvatarData GetData(string strAvatar)
        {
            if (!_dictAvatarData.ContainsKey(strAvatar))
            {
                return null;
            }
            return _dictAvatarData[strAvatar];
        }

        public void LoadAllCfg()
        {
            LoadAllCfgFromResources();
        }

        private void LoadAllCfgFromResources()
        {
            UnityEngine.Object[] aCfgs = Resources.LoadAll("avatarcfg", typeof(TextAsset));
            foreach (UnityEngine.Object obj in aCfgs)
            {
                TextAsset textCfg = obj as TextAsset;
                if (textCfg == null)
                {
                    continue;
                }

                // The name is set after parsing but before GetAssetDir is called, because
                // GetAssetDir builds its path from it.
                AvatarData data = new AvatarData();
                data.LoadFromString(textCfg.text);
                data.name = textCfg.name;
                // For example, config "hero" gets "<persistent
                // path>hero/hero_characterbase.assetbundle".
                string strSkeleton = data.GetAssetDir() + textCfg.name + "_characterbase.assetbundle";
                data.SetSkeletonFile(strSkeleton);
                // A repeated asset name replaces the earlier config.
                _dictAvatarData[textCfg.name] = data;
            }

            UnityEngine.Debug.Log("avatar cfg loaded:" + _dictAvatarData.Count);
        }

        public void BuildDatabase()
        {
            string strRoot = Application.dataPath + "/StreamingAssets/";
            DirectoryInfo rootDir = new DirectoryInfo(strRoot);
            if (!rootDir.Exists)
            {
                UnityEngine.Debug.LogError("Directory not found - " + strRoot);
                return;
            }

            foreach (KeyValuePair<string, AvatarData> pair in _dictAvatarData)
            {
                // Each avatar's directory is named after its config; BuildAvatar logs an error for
                // a missing one and skips it.
                string strDir = strRoot + pair.Key + "/";
                AvatarData data = pair.Value;
                data.SetSkeletonFile("file://" + strDir + pair.Key + "_characterbase.assetbundle");
                data.BuildAvatar(strDir);
            }
        }

        /// <summary>
        /// Walks the values in enumeration order and returns null for an index past the end.
        /// </summary>
        private AvatarData GetAvatarData(int iIndex)
        {
            int iCur = 0;
            foreach (AvatarData data in _dictAvatarData.Values)
            {
                if (iCur == iIndex)
                {
                    return data;
                }
                iCur++;
            }

            return null;
        }

        public void RandomAvatar(Avatar a)
        {
            AvatarData data = GetAvatarData(_iAvatarIndex);
            if (null == data)
            {
                return;
            }

            a.LoadSkeleton(data.GetSkeletonFile());
            data.RandomAvatar(a);
            _curData = data;
        }

        public void SetNextAvatar()
        {
            if (_dictAvatarData.Count == 0)
            {
                return;
            }

            _iAvatarIndex++;
            // Wraps around: with 3 configs, index 2 becomes 3 and then 0.
            _iAvatarIndex %= _dictAvatarData.Count;
            _curData = GetAvatarData(_iAvatarIndex);
        }
    }
}
