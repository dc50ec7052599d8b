/*
 * Loads a skinned part from one bundle in two stages: a description asset first, then one mesh per
 * sub-mesh and one material per material name the description lists. Each request is counted in
 * _iReqWaiting. Each reply lands in a preallocated slot chosen by the APSLoadParam index it
 * carries, so the lists keep description order whatever order replies arrive in. Once IsReady is
 * true, InstantiateSkins, GetSubMeshs and GetMaterials give views of the result, and Destroy
 * releases the instances and material copies this object made.
 */
using System;
using System.Collections.Generic;
using VeldaVel.Res;

using UnityEngine;
namespace Avatar
{
    public class APSLoadParam
    {
        /// <summary>
        /// The slot in the mesh or material list that a reply fills.
        /// </summary>
        public int _iIndex;
    }
    public class APSPrefab
    {
        public List<GameObject> _listMeshs = new List<GameObject>();
        public List<Material> _listMaterials = new List<Material>();

    }
    public class AvatarPartSkin : AvatarPart
    {
        private string _strUrl;
        private AvatarPartDesc _desc;
        private APSPrefab _prefab = new APSPrefab();
        /// <summary>
        /// Every instance InstantiateSkins has made, across all calls, so Destroy can remove them.
        /// </summary>
        private List<GameObject> _listSkins = new List<GameObject>();

        private bool _bLoaded = false;
        private int _iReqWaiting = 0;
        public AvatarPartSkin()
        {

        }

        public SkinnedMeshRenderer[] InstantiateSkins()
        {
            List<SkinnedMeshRenderer> l = new List<SkinnedMeshRenderer>();
            foreach (GameObject mesh in _prefab._listMeshs)
            {
                // A mesh that failed to load keeps its place as null, so skin i still matches
                // sub-mesh i.
                if (mesh == null)
                {
                    l.Add(null);
                    continue;
                }
                // Each call makes fresh instances, so calling it twice gives two sets of skins.
                GameObject meshGo = UnityEngine.Object.Instantiate(mesh) as GameObject;
                _listSkins.Add(meshGo);

                l.Add((SkinnedMeshRenderer)meshGo.renderer);

            }

            return l.ToArray();
        }
        public SubMesh[] GetSubMeshs()
        {
            if (null == _desc)
            {
                return null;
            }
            return _desc.subMeshs;
        }

        /// <summary>
        /// Materials come in description order, all of sub-mesh 0 first and then those of sub-mesh
        /// 1, with null wherever a load failed.
        /// </summary>
        public Material[] GetMaterials()
        {
            return _prefab._listMaterials.ToArray();
        }

        public bool IsReady()
        {
            return _bLoaded && _iReqWaiting == 0;
        }

        public void Load(string strUrl)
        {
            _bLoaded = true;
            _strUrl = strUrl;
            ResourcesMgr.It.LoadStreamingRes(_strUrl, "desc", new SPDesc_Notify(this), typeof(UnityEngine.Object), eResLifeType.lifetype_delay);
            _iReqWaiting++;
        }

        private void OnDescLoaded(AssetBundleRequest req, object param)
        {
            OnDescLoaded(req.asset);
        }
        public void OnDescLoaded(UnityEngine.Object asset)
        {
            _iReqWaiting--;
            if (asset == null)
            {
                UnityEngine.Debug.Log("skin Load Error:"+_strUrl);
                return;
            }

            // The cast is unchecked, so an asset of another type throws here after the pending
            // count has already been lowered.
            _desc = (AvatarPartDesc)asset;

            // Material bundle names use one running count across all sub-meshes, while mesh names
            // use the sub-mesh index. With two sub-meshes holding 2 and 1 materials, the requests
            // are rendererobject0, material0, material1, rendererobject1 and material2.
            int iMaterialIndex = 0;
            for (int i = 0; i < _desc.subMeshs.Length; i++)
            {
                APSLoadParam p = new APSLoadParam();
                p._iIndex =  i;

                ResourcesMgr.It.LoadStreamingRes(_strUrl, "rendererobject" + i, new SPMesh_Notify(this,p), typeof(GameObject), eResLifeType.lifetype_delay);
                                    
                // The null placeholder reserves slot i for the reply to fill.
                _prefab._listMeshs.Add(null);
                _iReqWaiting++;

                SubMesh sm = _desc.subMeshs[i];
                for(int j=0;j<sm.materialNames.Length;j++)
                {
                    p = new APSLoadParam();
                    // The slot is the next free position in the material list, which the
                    // placeholder added below then reserves.
                    p._iIndex = _prefab._listMaterials.Count;
                    ResourcesMgr.It.LoadStreamingRes(_strUrl, "material" + iMaterialIndex, new SPMaterial_Notify(this,p), typeof(UnityEngine.Object), eResLifeType.lifetype_delay);

                    _prefab._listMaterials.Add(null);
                    _iReqWaiting++;
                    iMaterialIndex++;
                }
            }
        }


        private void OnMeshLoaded(AssetBundleRequest req, object paramIn)
        {
            APSLoadParam param = (APSLoadParam)paramIn;

            OnMeshLoaded(req.asset, param);
        }
        public void OnMeshLoaded(UnityEngine.Object asset, APSLoadParam param)
        {
            _iReqWaiting--;
            // The index from the reply, not the order of arrival, picks the slot.
            _prefab._listMeshs[param._iIndex] = (GameObject)asset;
        }


        private void OnMaterialLoaded(AssetBundleRequest req, object paramIn)
        {
            APSLoadParam param = (APSLoadParam)paramIn;
            OnMaterialLoaded(req.asset,param);
        }
        public void OnMaterialLoaded(UnityEngine.Object asset, APSLoadParam param)
        {
            _iReqWaiting--;
            // A failed load leaves the slot null.
            if (asset == null)
            {
                UnityEngine.Debug.Log("skin material Load Error:"+_strUrl);
                return;
            }
            Material matLoaded = (Material)asset;
            // The material is copied so Destroy can free the copy without touching the bundle's
            // asset.
            Material mat = new Material(matLoaded);
            _prefab._listMaterials[param._iIndex] = mat;

            if (mat)
            {
                // Points the copy at the shader that Shader.Find returns for the loaded shader's
                // name, looked up among the shaders available at runtime.
                mat.shader = Shader.Find(matLoaded.shader.name);
            }
        }
        public void OnAttached()
        {

        }

    

        /// <summary>
        /// Destroys the skins it made and its own material copies.
        /// </summary>
        public void Destroy()
        {
            foreach (GameObject skin in _listSkins)
            {
                UnityEngine.Object.Destroy(skin);
            }
            foreach (Material mat in _prefab._listMaterials)
            {
                UnityEngine.Object.Destroy(mat);
            }
        }
    }
}
