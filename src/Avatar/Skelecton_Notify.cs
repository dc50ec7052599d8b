/*
 * Passes a loaded skeleton object back to the Avatar that requested it; any exception thrown by
 * OnSkeletonLoaded is caught and goes no further.
 */
using System;
using VeldaVel.Res;
using UnityEngine;

namespace Avatar
{
    public class Skelecton_Notify : ResNotify
    {
        private Avatar _avatar;
        public Skelecton_Notify(Avatar avatar)
        {
            _avatar = avatar;
        }

        public override void OnResNotify(UnityEngine.Object objLoaded)
        {         
            try
            {
                _avatar.OnSkeletonLoaded(objLoaded);
            }
            catch (Exception e)
            {

            }
        }
    }
}
