/*
 * Sound counterparts of the effect loaders: the prefab loader defers a local load to the idle task
 * queue, and the bundle loader requests an AudioClip in the sound category.
 */
using UnityEngine;
using VeldaVel.Struct;

namespace VeldaVel.Res
{   
    public class SoundPrefabLoader : BaseResLoader
    {
        public SoundPrefabLoader()
        {
        }

        public override void LoadRes(string path, ResNotify notify, object arg)
        {
            IdleTaskMgr.It.AddTask(new CTask_LoadPrefab(MakeFullPath(path), notify));
        }
    }

    public class SoundABLoader : BaseResLoader
    {
        public SoundABLoader()
        {
        }

        public override void LoadRes(string soundPath, ResNotify notify, object arg)
        {
            Singleton<SAssetBundleMgr>.It.LoadRes(Singleton<ResCategoryMgr>.It.sound, MakeFullPath(soundPath), notify, typeof(AudioClip));
        }
    }
}
