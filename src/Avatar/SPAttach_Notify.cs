/*
 * Forwards a finished resource load to its AvatarPartAttached as a GameObject. An exception thrown
 * by OnLoaded is swallowed, and a loaded object that is not a GameObject arrives as null.
 */
using System;
using UnityEngine;
using System.Xml.Serialization;
using Res = VeldaVel.Res;


namespace Avatar
{
    /// <summary>
    /// 挂接资源通知回调
    /// </summary>
    public class SPAttach_Notify : VeldaVel.Res.ResNotify
    {
        private AvatarPartAttached _part;


        public SPAttach_Notify(AvatarPartAttached part)
        {
            _part = part;
        }

        public override void OnResNotify(UnityEngine.Object objLoaded)
        {
            try
            {
                _part.OnLoaded(objLoaded as GameObject);
            }
            catch (Exception)
            {
                /// 出错一般是因为调异步加载之后，调用方做了特殊处理（比如关掉场景）
            }
        }
    }
}
