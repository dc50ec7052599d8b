/*
 * An effect backed by one GameObject and its optional Animation component. Setting effect destroys
 * any previous object first and caches the new object's Animation. Destroy removes the object and
 * logs, rather than throws, any exception. spoCleanup only drops the references and leaves the
 * object alive. Show toggles the object's active state, and both SetLayer forms apply the layer
 * through TransformUtil.SetLayer.
 */
using System;
using VeldaVel;
using UnityEngine;
using VeldaVel.Util;

namespace VeldaVel.Base.Effect
{
    public class BaseObjectEffect : BaseEffect
    {
        protected GameObject m_effect = null;
        protected Animation m_animation = null;
		
		public GameObject effect
		{
			get
			{
				return m_effect;
			}
			set
			{
				if(m_effect != null)
				{
					UnityEngine.Object.Destroy(m_effect);
					m_effect = null;
				}
				
				m_effect = value;
				if(m_effect != null)
				{
					m_animation = m_effect.GetComponent<Animation>();
				}
			}
		}
		
		public override void Destroy()
		{
			try
			{
				if(m_effect!=null)
				{
					UnityEngine.Object.Destroy(m_effect);
				}
			}
			catch(Exception e)
			{
				Debug.LogException(e);
			}
			
			// The reference is cleared even when Destroy threw.
			m_effect = null;

		}

        public override void spoCleanup()
        {
            m_effect = null;
            m_animation = null;
            base.spoCleanup();   
        }

        /// <summary>
        /// An explicit target layer wins over the owner's layer. With neither, the layer stays
        /// unchanged, as it does for an effect with no owner controller.
        /// </summary>
        public void SetLayer()
        {
            int nLayer = -1;
            if (nTargetLayer != -1)
            {
                nLayer = nTargetLayer;
            }
            else if (m_ctrlOwner != null && m_ctrlOwner.GetOwner() != null)
            {
                nLayer = m_ctrlOwner.GetOwner().transform.gameObject.layer;
            }
            if (nLayer == -1)
            {
                return;
            }
			if(m_effect == null) return;			
			TransformUtil.SetLayer(m_effect.transform, nLayer );
		}

        public override void SetLayer(int nLayer)
        {            
            // The layer is recorded in nTargetLayer even with no object, so the parameterless
            // SetLayer that Bind runs still applies it later.
            base.SetLayer(nLayer);
            if (m_effect == null)
            {
                return;
            }
            TransformUtil.SetLayer(m_effect.transform, nLayer);
        }
		
        public override void Show(bool bShow)
        {
            if (m_effect == null)
            {
                return;
            }
            m_effect.SetActive(bShow);                    
        }
    }
}
