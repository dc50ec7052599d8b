/*
 * Passes the result of one mesh request to its AvatarPartSkin, together with the slot index
 * captured when the request was made.
 */
using System;
using VeldaVel.Res;
using UnityEngine;

namespace Avatar
{
    public class SPMesh_Notify : ResNotify
    {
        private AvatarPartSkin _part;
        /// <summary>
        /// The same parameter object the request was made with; its index chooses the slot in the
        /// mesh list.
        /// </summary>
        private APSLoadParam _param;
        public SPMesh_Notify(AvatarPartSkin part, APSLoadParam param)
        {
            _part = part;
            _param = param;
        }
         public override void OnResNotify(UnityEngine.Object objLoaded)
        {         
            // Exceptions are logged; a bad mesh asset leaves its slot null.
            try
            {
                _part.OnMeshLoaded(objLoaded,_param);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
