/*
 * Loads one attachment object from an asset bundle, keeps a hidden instance of it, and parents
 * that instance under a bone on request. Load starts the request and OnLoaded receives the result.
 * IsReady reports when the reply has come back. Attach, Detach and Destroy act only if an instance
 * was made.
 */
using System;
using UnityEngine;
using VeldaVel.Res;

namespace Avatar
{
    public class AvatarPartAttached
    {
        public string strBindNode;
        private Transform _tranAvatarPart;
        private float _fScale = 1.0f;
        private bool _bLoaded = false;
        private int _iReqWaiting = 0;
        public AvatarPartAttached(string bindNode,string alignNode)
        {
            strBindNode = bindNode;
        }

        public void SetScale(float fScale)
        {
            _fScale = fScale;
        }
        public void Load(string strUrl)
        {
            // Set before the request, so IsReady is false until Load has been called and after
            // that depends on the pending count.
            _bLoaded = true;

            ResourcesMgr.It.LoadStreamingRes(strUrl, "main", new SPAttach_Notify(this), typeof(GameObject), eResLifeType.lifetype_delay);
            _iReqWaiting++;
        }

        private void OnObjectLoaded(AssetBundleRequest req, object param)
        {
            OnLoaded(req.asset as GameObject);
        }
        public void OnLoaded(GameObject objPart)
        {            
            _iReqWaiting--;

            if (objPart == null)
            {
                return;
            }

            // A copy is made and hidden until Attach, so the bundle's own asset is not the object
            // that gets parented or shown.
            GameObject objAvtPart = UnityEngine.Object.Instantiate(objPart) as GameObject;
            _tranAvatarPart = objAvtPart.transform;

            _tranAvatarPart.gameObject.SetActive(false);
        }

        public bool IsReady()
        {
            return (_bLoaded && _iReqWaiting == 0);
        }

        public void Attach(Transform tranBindNode)
        {
            if (null == _tranAvatarPart)
            {
                return;
            }

            // Local position and rotation are reset to identity so the part sits exactly on the
            // bind node, and the configured scale is applied evenly on all axes.
            _tranAvatarPart.parent = tranBindNode;
            _tranAvatarPart.localPosition = new Vector3(0, 0, 0);
            _tranAvatarPart.localRotation = new Quaternion(0, 0, 0, 1);
            _tranAvatarPart.localScale = new Vector3(_fScale, _fScale, _fScale);

            _tranAvatarPart.gameObject.SetActive(true);
        }

        public void Detach()
        {
            if (null == _tranAvatarPart)
            {
                return;
            }
            // The instance stays alive and visible after it is unparented; Destroy is what removes
            // it.
            _tranAvatarPart.parent = null;
        }

        public void Destroy()
        {
            if (null == _tranAvatarPart)
            {
                return;
            }
            GameObject.Destroy(_tranAvatarPart.gameObject);
        }
    }
}
