/*
 * Reuses instances of one prefab. Each entry pairs an instance with a used flag. Instantiate hands
 * out the first free instance or grows the list, and Destroy only deactivates an instance and
 * marks it free. Callers that ask before the prefab exists are kept as notifiers, and each gets
 * its own instance when NotifyPending runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace VeldaVel.Res
{
    public class GameObjectPool
    {
        public GameObjectPool()
        {
        }

        /// <summary>
        /// The number of instances InitPrefab prefills; 0 skips prefilling.
        /// </summary>
        private int _nInitSize = 1;
        private GameObject _objPrefab = null;
        private List<PoolObjectRef> _listPool = new List<PoolObjectRef>();
        private List<ResNotify> _listNotify = new List<ResNotify>();

        public void SetInitSize(int nInitSize)
        {
            _nInitSize = nInitSize;
        }

        public void InitPrefab(GameObject prefab)
        {
            _objPrefab = prefab;
            // With no prefab, nothing is prefilled and Instantiate returns null, so pending
            // waiters later get null.
            if (_objPrefab == null)
            {
                return;
            }

            for (int i = 0; i < _nInitSize; i++)
            {
                AllocOne();
            }
        }

        private GameObject AllocOne(bool bUsed = false)
        {
            PoolObjectRef pe = new PoolObjectRef();

            GameObject obj = GameObject.Instantiate(_objPrefab) as GameObject;
            // Pooled copies start inactive and become active only when handed out.
            obj.SetActive(false);
            pe.obj = obj;
            pe.bUsed = bUsed;
            _listPool.Add(pe);
            return obj;
        }

        public GameObject Instantiate()
        {
            if (_objPrefab == null)
            {
                return null;
            }

            // Linear search for the first free entry, so the cost grows with the pool size.
            foreach (PoolObjectRef id in _listPool)
            {
                if (id.bUsed == false)
                {
                    id.bUsed = true;
                    id.obj.SetActive(true);
                    return id.obj;
                }
            }

            GameObject newObj = AllocOne(true);
            newObj.SetActive(true);
            return newObj;
        }

        public void Destroy(GameObject obj)
        {
            foreach (PoolObjectRef id in _listPool)
            {
                if (id.obj == obj)
                {
                    id.obj.SetActive(false);
                    id.bUsed = false;
                    break;
                }
            }
        }

        public void Clear()
        {
            foreach (PoolObjectRef id in _listPool)
            {
                // In-use instances are destroyed too. The prefab stays set, so later requests fill
                // the pool again.
                GameObject.Destroy(id.obj);
            }
            _listPool.Clear();
        }

        public void AddPendingNotify(ResNotify notify)
        {
            _listNotify.Add(notify);
        }

        public void NotifyPending()
        {
            // Each waiter gets its own instance, and a notifier that throws does not stop the
            // rest.
            for (int i = 0; i < _listNotify.Count; i++)
            {
                try
                {
                    try
                    {
                        _listNotify[i].OnResNotify(Instantiate());
                    }
                    catch (Exception)
                    {
                    }
                }
                catch (Exception)
                {
                }
            }

            // Cleared afterwards so that no waiter is notified a second time.
            _listNotify.Clear();
        }
    }
}
