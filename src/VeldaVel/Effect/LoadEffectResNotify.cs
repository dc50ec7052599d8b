/*
 * Creates an effect's object as soon as its resource finishes loading, at the effect's start
 * position and rotation, and binds it to the effect. The reference taken in the constructor is
 * released first, whatever the load result.
 */
using System;
using UnityEngine;
using VeldaVel.Base.Effect;
using VeldaVel.Res;

namespace VeldaVel.Effect
{
    public class LoadEffectResNotify : ResNotify
    {
        public LoadEffectResNotify(BaseEffect c)
            : base()
        {
            m_effect = c;
            m_effect.AddRef();
        }

        public override void OnResNotify(UnityEngine.Object objLoaded)
        {
            // When Free returns 0, nothing is created, whatever was loaded.
            if (m_effect.Free() == 0)
            {
                return;
            }

            // A load that is not a GameObject is dropped quietly.
            GameObject objPrefab = objLoaded as GameObject;
            if (objPrefab == null)
            {
                return;
            }
            GameObject objEffect = null;
            try
            {
                BaseObjectEffect boe = m_effect as BaseObjectEffect;
                objEffect = UnityEngine.Object.Instantiate(objPrefab, boe.GetStartPos(), boe.GetStartRot()) as GameObject;
                boe.effect = objEffect;
                boe.Bind();
            }
            catch (Exception e)
            {
                // If m_effect is not a BaseObjectEffect, boe is null and the call throws into
                // here. The failure is logged and any instance already made is destroyed.
                Debug.LogException(e);
                if (objEffect != null)
                {
                    UnityEngine.Object.Destroy(objEffect);
                }
            }
        }

        /// <summary>
        /// Set only in the constructor.
        /// </summary>
        private BaseEffect m_effect;
    }
}
