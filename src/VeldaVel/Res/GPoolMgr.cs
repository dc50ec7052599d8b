/*
 * Keeps one GameObjectPool per resource path and hands out pooled instances of local or bundle
 * prefabs. A local prefab loads synchronously on its first request. A bundle prefab loads
 * asynchronously, and callers wait on the pool until PoolResNotify fills it. PoolDestroy returns
 * instances to their pool, and UnloadRes destroys a pool with all its instances.
 */
using System.Collections.Generic;
using UnityEngine;
using VeldaVel.Manager;

namespace VeldaVel.Res
{
    public class GPoolMgr
    {
        public GPoolMgr()
        {

        }

        private static GPoolMgr _instance;
        /// <summary>
        /// Keyed by the path string; once created, a pool answers every later request for that key.
        /// </summary>
        private Dictionary<string, GameObjectPool> _pools = new Dictionary<string, GameObjectPool>();

        public static GPoolMgr It
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new GPoolMgr();
                }
                return _instance;
            }
        }

        private GameObjectPool CreatePool(string strPath)
        {
            GameObjectPool ret;
            if (_pools.TryGetValue(strPath, out ret))
            {
                return ret;
            }

            ret = new GameObjectPool();
            _pools[strPath] = ret;
            return ret;
        }

        private GameObjectPool FindPool(string strPath)
        {
            GameObjectPool ret;
            if (_pools.TryGetValue(strPath, out ret))
            {
                return ret;
            }
            return null;
        }

        public void UnloadRes(string strResKey)
        {
            GameObjectPool pool = FindPool(strResKey);
            if (pool == null)
            {
                return;
            }
            // Destroys every instance, including ones still handed out, before forgetting the
            // pool.
            pool.Clear();
            _pools.Remove(strResKey);
        }

        private bool TryPoolInstantiate(string strResKey, out Object ret)
        {
            GameObjectPool pool = FindPool(strResKey);
            if (pool != null)
            {
                // A pool whose prefab is not set gives null here, yet it still counts as found.
                ret = pool.Instantiate();
                return true;
            }
            ret = null;
            return false;
        }

        public Object InstantiateLocalPrefab(string strPath, int nInitSize)
        {
            Object ret;
            if (TryPoolInstantiate(strPath, out ret))
            {
                return ret;
            }
            // Loaded synchronously. If the load fails, the pool keeps a null prefab, so this call
            // and later calls for the path return null until UnloadRes removes the pool.
            GameObject gameObj = ResourcesMgr.It.LoadLocalPrefab(strPath, eResLifeType.lifetype_delay) as GameObject;
            GameObjectPool pool = CreatePool(strPath);
            pool.SetInitSize(nInitSize);
            pool.InitPrefab(gameObj);
            return pool.Instantiate();
        }

        /// <summary>
        /// Hands notify a clone of the prefab named name in the bundle at path, never inside this
        /// call. The first request makes the pool and loads the prefab; requests made while it
        /// loads wait for it, and a prefab that failed to load gives null.
        /// </summary>
        public void InstantiateStreamingRes(string path, string name, ResNotify notify, int nInitSize)
        {
            Object ret;
            if (TryPoolInstantiate(path, out ret))
            {
                BaseRes res = ResourcesMgr.It.FindBundleRes(path, name, typeof(GameObject));
                // A null clone while the bundle is still loading means the prefab has not arrived
                // yet, so the caller waits on the pool with the others.
                if (ret == null && res != null && !res.IsLoadOver())
                {
                    FindPool(path).AddPendingNotify(notify);
                    return;
                }
                // Otherwise the result, which may be null after a failed load, goes out through a
                // zero-delay timer, so notify is never called inside this method.
                TimerManager.Instance.addTimer(OnDelayNotify, 0, 0, notify, ret);
                return;
            }
            GameObjectPool pool = CreatePool(path);
            pool.SetInitSize(nInitSize);
            // Queued before the load is requested, so the waiter is already in place whenever
            // PoolResNotify fires.
            pool.AddPendingNotify(notify);
            LoadBundleRes(path, 0, name, false, new PoolResNotify(pool));
        }

        private BaseRes LoadBundleRes(string url, int nVersion, string name, bool bLocal, ResNotify notify)
        {
            return ResourcesMgr.It.LoadStreamingRes(url, name, notify, typeof(GameObject));
        }

        private void OnDelayNotify(object[] ps)
        {
            // Unpacks the arguments in the order they were passed to addTimer: the notifier, then
            // the object.
            ResNotify notify = (ResNotify)ps[0];
            UnityEngine.Object objLoaded = (UnityEngine.Object)ps[1];
            notify.OnResNotify(objLoaded);
        }

        public void PoolDestroy(string strPath, GameObject obj)
        {
            GameObjectPool pool = FindPool(strPath);
            if (pool != null)
            {
                pool.Destroy(obj);
            }
            else
            {
                // There is no pool for this path, so the object is destroyed outright.
                GameObject.Destroy(obj);
            }
        }
    }
}
