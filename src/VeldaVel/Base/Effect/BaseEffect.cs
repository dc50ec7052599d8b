/*
 * Base for pooled effects. It holds the owning controller, effect id, parent transform, layer and
 * scale, and gives subclasses virtual hooks for showing, binding, updating and stopping. Two
 * static counters number the objects: _poolID once per construction and _allocID on each spoInit,
 * so the debug log pair tells apart an object and each reuse of it. spoCleanup resets the fields
 * to their defaults before the object goes back to the pool.
 */
using UnityEngine;
using VeldaVel;
using VeldaVel.Res;
using VeldaVel.Util;


namespace VeldaVel.Base.Effect
{
    public abstract class BaseEffect : SimplePoolObj
    {
        private static int s_poolIDAlloc = 1;
        private static int s_allocIDAlloc = 1;

        protected int _poolID;
        protected int _allocID;
		protected EffectController m_ctrlOwner = null;

        /// <summary>
        /// -1 means no explicit layer has been set.
        /// </summary>
        public int nTargetLayer = -1;
        public int iEffectID;

        public Transform transformParent = null;

        // 绑定到anchor调用
        protected bool _bBinded = false;
        public bool bUIEffect = false;

        public float fEffectScale = 1;	//特效缩放

		public BaseEffect()
		{
            _poolID = AllocPoolID();
		}

        static int AllocPoolID()
        {
            // Post-increment, so the first ID handed out is 1; the counters are static and shared
            // by every effect type.
            return s_poolIDAlloc++;
        }

        static int AllocAllocID()
        {
            return s_allocIDAlloc++;
        }
		
		public void InitEffect(EffectController ctrl,int effectid)
		{
            m_ctrlOwner = ctrl;
            iEffectID = effectid;

            if (m_ctrlOwner != null && m_ctrlOwner.bDebug)
            {
                Log.Log.Dfk.Print("object({0},{1}) Init effect",_poolID,_allocID);
            }
		}

        public override void spoCleanup()
        {
            transformParent = null;

            fEffectScale = 1;
            _bBinded = false;
            m_ctrlOwner = null;
            // The ID stays -1 after cleanup until InitEffect sets it again.
            iEffectID = -1;
            nTargetLayer = -1;
            bUIEffect = false;
            base.spoCleanup();         
        }

        public override void spoInit()
        {
            base.spoInit();

            _allocID = AllocAllocID();
        }

        public abstract void Show(bool bShow);
        public virtual void Bind()
        {
        }

		public virtual void Destroy(){}
		
		public virtual bool IsOver(){ return false;}
	
		public virtual void Update(){}
		
		public virtual Vector3 GetStartPos() { return Vector3.zero; }

        /// <summary>
        /// A parented effect keeps its rotation relative to the parent; Bind resets its local
        /// rotation instead.
        /// </summary>
        public virtual bool NeedSetStartRot()
        {
            if (transformParent != null)
            {
                return false;
            }
            return true;
        }
		
		public virtual Quaternion GetStartRot(){return Quaternion.identity;}

        public virtual void SetLayer(int nLayer)
        {
            nTargetLayer = nLayer;
        }
		
		public virtual void Stop(bool bForce){}
    }
}
