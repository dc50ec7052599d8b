using System;
using VeldaVel.Res;
using UnityEngine;

namespace Avatar
{
    /// <summary>
    /// Remembers which material slot this request fills and passes the loaded asset on to the skin
    /// part.
    /// </summary>
    public class SPMaterial_Notify : ResNotify
    {
        private AvatarPartSkin _part;
        private APSLoadParam _param;
        public SPMaterial_Notify(AvatarPartSkin part, APSLoadParam param)
        {
            _part = part;
            _param = param;
        }
        public override void OnResNotify(UnityEngine.Object objLoaded)
        {         
            // An exception here, such as a non-Material asset failing the cast, is logged and the
            // slot stays null.
            try
            {
                _part.OnMaterialLoaded(objLoaded,_param);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
