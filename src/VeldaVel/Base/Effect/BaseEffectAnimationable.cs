/*
 * Places a pooled effect's GameObject in the scene. Bind parents it under transformParent, or else
 * under the UI effect root for UI effects when that root exists, or else the global root. It sets
 * the position from GetStartPos, sets the rotation from GetStartRot only when there is no parent,
 * resets the scale, applies the layer and calls OnBinded. Finally it adds a particle scaler when
 * the effect is scaled or parented, then marks the effect bound.
 */
using VeldaVel.Util;
using UnityEngine;
using VeldaVel.Struct;
using VeldaVel.Engine;

namespace VeldaVel.Base.Effect
{
    public class BaseEffectAnimationable : BaseObjectEffect
    {
        public static GameObject globalRoot
        {
            get
            {
                return GlobalRoot.globalRoot;
            }
        }

        public override void spoCleanup()
        {
            m_animation = null;
            base.spoCleanup();
        }

        public override void spoInit()
        {
            base.spoInit();
        }

		Transform FindBindPoint()
		{
			return transformParent;
		}
		
		GameObject GetRoot()
		{
			if(bUIEffect && Singleton<EffectManager>.It.uiEffectRoot != null)
				return Singleton<EffectManager>.It.uiEffectRoot;
			
			return globalRoot;
		}
		
        public override void Bind()
        {
            if (m_effect == null)
            {
                return;
            }

            // This is decided before the scale is reset below, from the configured scale and
            // parent.
            bool bAddScaler = fEffectScale != 1 || transformParent != null;

			Transform transformPoint = FindBindPoint();
			if(transformPoint == null) transformPoint = GetRoot().transform;

            Transform transformEffect = m_effect.transform;
            transformEffect.parent = transformPoint;
            // This is a world position; GetStartPos defaults to zero, the world origin.
            transformEffect.position = GetStartPos();


            if (NeedSetStartRot())
            {
                transformEffect.rotation = GetStartRot();
            }
            else
            {
                transformEffect.localRotation = Quaternion.identity;
            }

            // The scale stays one through OnBinded; fEffectScale is applied only after the scaler
            // is added. For example, a scale of 2 gives (2,2,2), while a scale of 1 with no parent
            // adds no scaler.
            transformEffect.localScale = Vector3.one;
            
            SetLayer();
			
			OnBinded();
            if (bAddScaler)
            {                
                Singleton<Engine.Engine>.It.Plugin.AddParticleScaler(m_effect.transform);
                transformEffect.localScale = new Vector3(fEffectScale, fEffectScale, fEffectScale);
            }

            _bBinded = true;

            if (m_ctrlOwner != null && m_ctrlOwner.bDebug)
            {
                Log.Log.Dfk.Print("object({0},{1}) Bind effect", _poolID, _allocID);
            }
        }

        void InitStartRot()
        {            
            if (transformParent == null)
            {
                return;
            }
        }
        public virtual void OnBinded()
        {
        }
	}
}
