using System;
using System.Collections.Generic;

using UnityEngine;
using VeldaVel.Res;
using VeldaVel.Util;

namespace Avatar
{
    /// <summary>
    /// A character put together at run time: a skeleton from one bundle, one skin part per part
    /// type and one attached object per attach type. Parts load asynchronously; Update puts each
    /// one on the skeleton once it is ready and the skeleton is there.
    /// </summary>
    public class Avatar : MonoBehaviour
    {
        private Transform _tranSkeleton;
        private Dictionary<string, AvatarPart> _dictSkins = new Dictionary<string, AvatarPart>();
        private Dictionary<string, AvatarPartAttached> _dictAttachs = new Dictionary<string, AvatarPartAttached>();
        private List<AvatarPart> _listSkinWaiting = new List<AvatarPart>();
        private List<AvatarPartAttached> _listAttachWaiting = new List<AvatarPartAttached>();

        public void LoadSkeleton(string url)
        {
            DropSkeleton();
            ResourcesMgr.It.LoadStreamingRes(url, "main", new Skelecton_Notify(this), typeof(GameObject), eResLifeType.lifetype_delay);
        }

        public void OnSkeletonLoaded(UnityEngine.Object objLoaded)
        {
            if (objLoaded == null)
            {
                return;
            }

            // A second skeleton request answered late replaces the first skeleton.
            DropSkeleton();
            GameObject objSkeleton = UnityEngine.Object.Instantiate(objLoaded) as GameObject;
            _tranSkeleton = objSkeleton.transform;
            _tranSkeleton.parent = transform;
            _tranSkeleton.localPosition = Vector3.zero;
            _tranSkeleton.localRotation = Quaternion.identity;
        }

        /// <summary>
        /// The skins die with the skeleton they were put on; attached objects are taken off and
        /// wait for the next skeleton.
        /// </summary>
        private void DropSkeleton()
        {
            if (_tranSkeleton == null)
            {
                return;
            }

            foreach (AvatarPart part in _dictSkins.Values)
            {
                part.Destroy();
            }
            _dictSkins.Clear();
            _listSkinWaiting.Clear();

            foreach (AvatarPartAttached part in _dictAttachs.Values)
            {
                part.Detach();
            }
            _listAttachWaiting = new List<AvatarPartAttached>(_dictAttachs.Values);

            Destroy(_tranSkeleton.gameObject);
            _tranSkeleton = null;
        }

        /// <summary>
        /// Replaces the skin of that type; an empty url only takes it off.
        /// </summary>
        public void LoadAvatarPart(string partType, string url)
        {
            AvatarPart old;
            if (_dictSkins.TryGetValue(partType, out old))
            {
                old.Destroy();
                _dictSkins.Remove(partType);
                _listSkinWaiting.Remove(old);
            }
            if (url.Length == 0)
            {
                return;
            }

            AvatarPartSkin part = new AvatarPartSkin();
            part.Load(url);
            _dictSkins[partType] = part;
            _listSkinWaiting.Add(part);
        }

        /// <summary>
        /// Replaces the attached object of that type; an empty url only takes it off.
        /// </summary>
        public void LoadAttachPart(string partType, string url, string bindNode, float scale)
        {
            AvatarPartAttached old;
            if (_dictAttachs.TryGetValue(partType, out old))
            {
                old.Destroy();
                _dictAttachs.Remove(partType);
                _listAttachWaiting.Remove(old);
            }
            if (url.Length == 0)
            {
                return;
            }

            AvatarPartAttached part = new AvatarPartAttached(bindNode, bindNode);
            part.SetScale(scale);
            part.Load(url);
            _dictAttachs[partType] = part;
            _listAttachWaiting.Add(part);
        }

        /// <summary>
        /// Takes off every skin and attached object; the skeleton stays.
        /// </summary>
        public void DestroyAllParts()
        {
            foreach (AvatarPart part in _dictSkins.Values)
            {
                part.Destroy();
            }
            foreach (AvatarPartAttached part in _dictAttachs.Values)
            {
                part.Destroy();
            }
            _dictSkins.Clear();
            _dictAttachs.Clear();
            _listSkinWaiting.Clear();
            _listAttachWaiting.Clear();
        }

        void Update()
        {
            if (_tranSkeleton == null)
            {
                return;
            }

            for (int i = _listSkinWaiting.Count - 1; i >= 0; i--)
            {
                AvatarPart part = _listSkinWaiting[i];
                if (part.IsReady())
                {
                    _listSkinWaiting.RemoveAt(i);
                    AttachSkin(part);
                }
            }

            for (int i = _listAttachWaiting.Count - 1; i >= 0; i--)
            {
                AvatarPartAttached part = _listAttachWaiting[i];
                if (part.IsReady())
                {
                    _listAttachWaiting.RemoveAt(i);
                    part.Attach(TransformUtil.FindChildRecursively(_tranSkeleton, part.strBindNode));
                }
            }
        }

        /// <summary>
        /// Skin i takes the bones named by sub-mesh i from the skeleton, and the next
        /// materialNames.Length materials in the order the part loaded them.
        /// </summary>
        private void AttachSkin(AvatarPart part)
        {
            SkinnedMeshRenderer[] aSkins = part.InstantiateSkins();
            SubMesh[] aSubMeshs = part.GetSubMeshs();
            Material[] aMaterials = part.GetMaterials();
            int iMaterial = 0;

            for (int i = 0; i < aSkins.Length; i++)
            {
                // A skin whose mesh failed to load is skipped, past its materials too.
                if (aSkins[i] == null)
                {
                    iMaterial += aSubMeshs[i].materialNames.Length;
                    continue;
                }
                Transform tranSkin = aSkins[i].transform;
                tranSkin.parent = _tranSkeleton;
                tranSkin.localPosition = Vector3.zero;
                tranSkin.localRotation = Quaternion.identity;

                SubMesh sm = aSubMeshs[i];
                Transform[] aBones = new Transform[sm.boneNames.Length];
                for (int j = 0; j < aBones.Length; j++)
                {
                    aBones[j] = TransformUtil.FindChildRecursively(_tranSkeleton, sm.boneNames[j]);
                }
                aSkins[i].bones = aBones;

                Material[] aSkinMaterials = new Material[sm.materialNames.Length];
                Array.Copy(aMaterials, iMaterial, aSkinMaterials, 0, aSkinMaterials.Length);
                iMaterial += aSkinMaterials.Length;
                aSkins[i].sharedMaterials = aSkinMaterials;
            }

            part.OnAttached();
        }
    }
}
