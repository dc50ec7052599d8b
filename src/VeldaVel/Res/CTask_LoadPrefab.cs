/*
 * Idle task that loads a local prefab under the delay lifetime and hands it to a notifier; it runs
 * once, because the inherited IsOver returns true.
 */
using System;
using UnityEngine;
namespace VeldaVel.Res
{
    public class CTask_LoadPrefab : IdleTask
    {
        string _path;
        Type _type;
        ResNotify _notify;

        public CTask_LoadPrefab(string path, ResNotify notify)
        {
            _path = path;
            _notify = notify;
        }

        public override void Execute()
        {
            // With no one to notify, nothing is loaded.
            if (_notify == null)
            {
                return;
            }
            UnityEngine.Object objLoaded = ResourcesMgr.It.LoadLocalPrefab(_path, eResLifeType.lifetype_delay);
            _notify.OnResNotify(objLoaded);
        }
    }

}
