using System;
using VeldaVel.Res;
using UnityEngine;

namespace Avatar
{
    /// <summary>
    /// Forwards the description load to the skin part.
    /// </summary>
    public class SPDesc_Notify : ResNotify
    {
        private AvatarPartSkin _part;
        public SPDesc_Notify(AvatarPartSkin part)
        {
            _part = part;
        }
     
        public override void OnResNotify(UnityEngine.Object objLoaded)
        {         
            // Exceptions thrown by the handler are logged; they do not undo the waiting count.
            try
            {
                _part.OnDescLoaded(objLoaded);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
