/*
 * Loaders that fetch a resource by path, optionally prefixed with a root, and report it through a
 * ResNotify. The prefab loader defers a local load to the idle task queue, and the bundle loader
 * asks SAssetBundleMgr for a GameObject in the effect category.
 */
using UnityEngine;
using VeldaVel.Struct;

namespace VeldaVel.Res
{
    public abstract class BaseResLoader
    {
        public abstract void LoadRes(string path, ResNotify notify, object arg);

        string _root = string.Empty;

        public void SetResRoot(string root)
        {
            _root = root;
        }

        protected string MakeFullPath(string path)
        {
            // Root "fx" and path "a/b" give "fx/a/b"; an empty or null root leaves the path as it
            // is.
            if (string.IsNullOrEmpty(_root))
            {
                return path;
            }

            return string.Format("{0}/{1}", _root, path);
        }

        protected BaseResLoader()
        {
        }
    }

    public class EffectPrefabLoader : BaseResLoader
    {
        public EffectPrefabLoader()
        {           
        }

        public override void LoadRes(string path, ResNotify notify, object arg)
        {
            IdleTaskMgr.It.AddTask(new CTask_LoadPrefab(MakeFullPath(path), notify));
        }
    }

    public class EffectABLoader : BaseResLoader
    {
        public EffectABLoader()
        {
        }

        public override void LoadRes(string path, ResNotify notify, object arg)
        {
            Singleton<SAssetBundleMgr>.It.LoadRes(Singleton<ResCategoryMgr>.It.effect, MakeFullPath(path), notify, typeof(GameObject));    
        }
    }
}
