/*
 * Serializable asset that stores, for each submesh of one avatar part, a list of bone names and a
 * list of material names.
 */
using System;
using UnityEngine;

namespace Avatar
{
    [Serializable]
    public class AvatarPartDesc : ScriptableObject
    {
        public SubMesh[] subMeshs;      
    }

    [Serializable]
    public class SubMesh
    {
        /// <summary>
        /// index到节点名称的映射列表
        /// </summary>
        public string[] boneNames;  
        public string[] materialNames;  
    }
}
