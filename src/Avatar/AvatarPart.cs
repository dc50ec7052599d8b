/*
 * Contract for an avatar piece that loads from a URL, reports readiness, and supplies skins,
 * submeshes and materials.
 */
using UnityEngine;

namespace Avatar
{
    public interface AvatarPart
    {
        bool IsReady();
        void Load(string strUrl);
        SkinnedMeshRenderer[] InstantiateSkins();
        SubMesh[] GetSubMeshs();
        Material[] GetMaterials();
        void OnAttached();
        void Destroy();
    }
}
