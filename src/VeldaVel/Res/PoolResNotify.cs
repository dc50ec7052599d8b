/*
 * Fills a pool once its bundle prefab has loaded, then wakes the pool's waiters; the prefab must
 * be set first because NotifyPending clones it.
 */
using UnityEngine;

namespace VeldaVel.Res
{
    public class PoolResNotify : ResNotify
    {
        public PoolResNotify(GameObjectPool pool)
        {
            _pool = pool;
        }

        public override void OnResNotify(Object objLoaded)
        {
            _pool.InitPrefab(objLoaded as GameObject);
            _pool.NotifyPending();
        }

        private GameObjectPool _pool;
    }
}
