/*
 * Defers effect creation after a resource load. The load callback queues an idle task that
 * instantiates the prefab, and the task hands the instance back to be bound to the effect. A
 * reference on the effect is held from construction until the instance arrives or the load fails.
 */
using System;
using UnityEngine;
using VeldaVel.Base.Effect;
using VeldaVel.Res;

namespace VeldaVel.Effect
{
    /// <summary>
    /// 特效 资源加载完毕后，在空闲分帧执行
    /// </summary>
    public class DelayInitEffectResNotify : ResNotify
    {
        private BaseEffect m_effect;
        public DelayInitEffectResNotify(BaseEffect c)
            : base()
        {
            m_effect = c;
            // This reference is released in OnResNotify on a failed load, or else in
            // OnInstantiated.
            m_effect.AddRef();
        }

        public override void OnResNotify(UnityEngine.Object objLoaded)
        {
            GameObject PrefabObj = objLoaded as GameObject;
            // A load that is not a GameObject releases the reference and queues nothing.
            if (PrefabObj == null)
            {
                m_effect.Free();
                return;
            }

            IdleTaskMgr.It.AddTask(new CTask_EffectDelayInstantiate(this, PrefabObj));  
        }

        public void OnInstantiated(GameObject objRes)
        {
            // Same rule as LoadEffectResNotify: a result of 0 skips binding, and the object made
            // meanwhile is destroyed.
            if (m_effect.Free() == 0)
            {
                UnityEngine.Object.Destroy(objRes);
                return;
            }

            try
            {
                // A non-BaseObjectEffect makes boe null, so the next line throws and the instance
                // is destroyed below.
                BaseObjectEffect boe = m_effect as BaseObjectEffect;
                boe.effect = objRes;
                boe.Bind();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                if (objRes != null)
                {
                    UnityEngine.Object.Destroy(objRes);
                }
            }
        }
    }

    public class CTask_EffectDelayInstantiate : IdleTask
    {
        private DelayInitEffectResNotify _notify;
        private GameObject _prefab;

        public CTask_EffectDelayInstantiate(DelayInitEffectResNotify notify, GameObject prefab)
        {
            _notify = notify;
            _prefab = prefab;
        }

        /// <summary>
        /// Instantiates only when the idle queue runs this task, then reports the instance back to
        /// the notify.
        /// </summary>
        public override void Execute()
        {
			GameObject gameObject = UnityEngine.Object.Instantiate(_prefab) as GameObject;
            _notify.OnInstantiated(gameObject);            
        }
    }
}
