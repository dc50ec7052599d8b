/*
 * Manages the visual effects owned by one character. Each Create path takes an effect object from
 * the shared SimpleObjectPool, asks EffectManager to build its asset, and gives it this controller
 * and a fresh ID. It then applies the current layer mode and appends the effect to one of two
 * lists: looping effects, or everything else (once, line, fly, UI and curve effects). The Play
 * methods attach position providers after creation. Update must then run every frame to advance
 * each effect and to destroy, free and drop the ones that report IsOver. Init must run before
 * anything that resolves bind points or reads the owner's layer.
 */
using UnityEngine;
using System.Collections.Generic;

using VeldaVel;
using VeldaVel.Struct;
using VeldaVel.Res;
using VeldaVel.Util;

namespace VeldaVel.Base.Effect
{
	public class EffectController
	{
		//关联CharLogic
		private GameChar m_charOwner;
		public GameChar GetOwner() { return m_charOwner; }

		//参数
		bool _bEnabled = true;

		//每个character自己保存的effect列表
		private List<BaseEffect> m_listOnce = new List<BaseEffect>();
		private List<BaseEffect> m_listLoop = new List<BaseEffect>();
		/// <summary>
		/// Starts at 1 and only grows, so IDs are positive and never equal the -1 that
		/// PlayLoopEffect returns on failure. For example, the first effect gets ID 1 and the
		/// second gets ID 2. IDs are unique only within this controller, and ClearAll does not
		/// reset the counter.
		/// </summary>
		private int m_iEffectIDCounter = 1;
		/// <summary>
		/// Layer used only in SetAlone mode, both for existing effects and for new ones created
		/// while that mode is active.
		/// </summary>
		private int _nAloneEffectLayer = 0;
		/// <summary>
		/// Decides how SetEffectLayer picks a layer for new effects and whether SetLayer reaches
		/// existing ones.
		/// </summary>
		private eEffectLayerMode _layerMode = eEffectLayerMode.LayerMode_InheritFromChar;
		public bool bDebug = false;
		
		public void Init(GameChar charIn)
		{
			m_charOwner = charIn;
		}
		
		public int AllocEffectID()
		{
			return m_iEffectIDCounter++;
		}
		
		/// <summary>
		/// Pushes a new layer to all live effects only in inherit mode. In SetAlone or None mode
		/// the call is ignored, so effects keep their current layers.
		/// </summary>
		public void SetLayer(int nLayer)
		{
			if (_layerMode != eEffectLayerMode.LayerMode_InheritFromChar)
				return;
			SetAllEffectLayer( nLayer );
		}

		private void SetAllEffectLayer(int nLayer)
		{
			UpdateList_SetLayer(m_listOnce, nLayer);
			UpdateList_SetLayer(m_listLoop, nLayer);
		}

		/// <summary>
		/// Turning inheritance on copies the owner's current layer to live effects only if that
		/// layer is nonzero, so layer 0 never overrides them. Turning it off sets None mode, which
		/// leaves existing layers as they are and stops assigning a layer to new effects.
		/// </summary>
		public void SetInheritLayer(bool bInherit)
		{
			if (bInherit)
			{
				_layerMode = eEffectLayerMode.LayerMode_InheritFromChar;
				if (m_charOwner && m_charOwner.gameObject.layer != 0)
				{
					SetAllEffectLayer( m_charOwner.gameObject.layer );
				}
			}
			else
			{
				_layerMode = eEffectLayerMode.LayerMode_None;
			}
		}

		public void SetLayerAlone(int nLayer)
		{
			_layerMode = eEffectLayerMode.LayerMode_SetAlone;
			_nAloneEffectLayer = nLayer;
			SetAllEffectLayer(nLayer);
		}

		/// <summary>
		/// Runs at creation time only. In None mode, or in inherit mode with the owner on layer 0
		/// or missing, nTargetLayer is left untouched. Play methods that assign nTargetLayer
		/// afterwards replace whatever this chose, including with their default of -1.
		/// </summary>
		private void SetEffectLayer(BaseEffect effect)
		{
			if (_layerMode == eEffectLayerMode.LayerMode_InheritFromChar)
			{
				if (m_charOwner && m_charOwner.gameObject.layer != 0)
				{
					effect.nTargetLayer = m_charOwner.gameObject.layer;
				}
			}
			else if (_layerMode == eEffectLayerMode.LayerMode_SetAlone)
			{
				effect.nTargetLayer = _nAloneEffectLayer;
			}
		}

		/// <summary>
		/// Linear scan that returns the first effect with a matching ID, or null. Effects that have
		/// finished but not yet been removed by Update can still be found.
		/// </summary>
		BaseEffect FindEffect(List<BaseEffect> effects, int iEffectID)
		{
			for (int i=0; i<effects.Count; ++i)
			{
				if (iEffectID == effects[i].iEffectID)
				{
					return effects[i];
				}
			}
			return null;
		}
		/// <summary>
		/// An unknown ID does nothing. Stop only asks the effect to end; the effect stays in its
		/// list until a later Update sees IsOver and frees it.
		/// </summary>
		void EndEffect(List<BaseEffect> effects, int iEffectID, bool bForce = false)
		{
			BaseEffect e = FindEffect(effects, iEffectID);
			if (e == null)
			{
				return;
			}
			e.Stop(bForce);
		}

		Transform FindNode(string node)
		{
			return GetOwner().FindNode(node);
		}

		public void Update()
		{
			UpdateList(m_listOnce);
			UpdateList(m_listLoop);
		}

		void UpdateWaitRelease()
		{
		}

		void UpdateList(List<BaseEffect> l)
		{
			// The index advances only when nothing was removed, because RemoveAt shifts the next
			// effect into slot i. For example, with effects [A, B] and A finished, A is removed at
			// i = 0 and B is then updated at i = 0.
			for (int i=0; i<l.Count; )
			{
				BaseEffect e = l[i];
				e.Update();
				if (e.IsOver())
				{
					e.Destroy();
					e.Free();
					l.RemoveAt(i);
				}
				else
				{
					++i;
				}
			}
		}

		void UpdateList_SetLayer(List<BaseEffect> l, int nLayer)
		{
			for (int i = 0; i < l.Count; ++i)
			{
				BaseEffect e = l[i];
				if (!e.IsOver())
				{
					e.SetLayer( nLayer );
				}
			}
		}

		/// <summary>
		/// Destroys and frees every effect whether or not it has finished, then empties the list.
		/// Any effect a caller still holds from a Play method is back in the pool after this.
		/// </summary>
		void ClearList(List<BaseEffect> l)
		{
			for (int i=0; i<l.Count; ++i)
			{
				BaseEffect e = l[i];
				e.Destroy();
				e.Free();
			}
			l.Clear();
		}

		public void ClearAll()
		{
			ClearList(m_listOnce);
			ClearList(m_listLoop);
		}

		/// <summary>
		/// Finished effects are skipped, so Show never reaches an effect that is waiting to be
		/// removed.
		/// </summary>
		void ShowList(List<BaseEffect> l, bool bShow)
		{
			for (int i=0; i<l.Count; ++i)
			{
				BaseEffect e = l[i];
				if (!e.IsOver())
				{
					e.Show(bShow);
				}
			}
		}
		public void Show(bool bShow)
		{
			ShowList(m_listOnce, bShow);
			ShowList(m_listLoop, bShow);
		}

		//Loop特效
		public LoopEffect FindLoopEffect(int iEffectID)
		{
			return FindEffect(m_listLoop, iEffectID) as LoopEffect;
		}
		public void EndLoopEffect(int iEffectID, bool bForce = false)
		{
			EndEffect(m_listLoop, iEffectID, bForce);
		}

		/// <summary>
		/// Creation order matters: the object is taken from the pool, InitAndAddRef is called, the
		/// asset is requested, then the owner and ID are set. No position provider is set here, so
		/// a public caller must assign pos itself.
		/// </summary>
		public LoopEffect CreateLoopEffect(string strEffect)
		{
			if (!_bEnabled)
				return null;
			LoopEffect loopEffect = VeldaVel.Struct.Singleton<SimpleObjectPool>.It.Create<LoopEffect>();
			loopEffect.InitAndAddRef();
			Singleton<EffectManager>.It.CreateEffect(strEffect, loopEffect);
			loopEffect.InitEffect(this, AllocEffectID());
			loopEffect.effect = null;
			SetEffectLayer(loopEffect);
			m_listLoop.Add(loopEffect);
			return loopEffect;
		}
		/// <summary>
		/// The bind point is resolved before creation, so a missing node returns -1 without taking
		/// an object from the pool. The provider follows the node's transform, so the effect moves
		/// with the character.
		/// </summary>
		public int PlayLoopEffect(string strEffect, string strBindPoint)
		{
			Transform trans = FindNode(strBindPoint);
			if (trans == null)
			{
				return -1;
			}
			LoopEffect loopEffect = CreateLoopEffect(strEffect);
			if (loopEffect == null)
			{
				return -1;
			}
			TransformPosProvider posProvider = new TransformPosProvider();
			posProvider.SetTransform(trans);
			loopEffect.pos = posProvider;

			return loopEffect.iEffectID;
		}
		/// <summary>
		/// The position is fixed at vPos. The nTargetLayer argument, even its default of -1,
		/// replaces the layer chosen by the mode.
		/// </summary>
		public int PlayLoopEffect(string strEffect, Vector3 vPos, int nTargetLayer = -1, float fScale = 1f)
		{
			LoopEffect loopEffect = CreateLoopEffect(strEffect);
			if (loopEffect == null)
			{
				return -1;
			}
			loopEffect.nTargetLayer = nTargetLayer;
			NormalPosProvider posProvider = new NormalPosProvider();
			posProvider.vPos = vPos;
			loopEffect.pos = posProvider;
			loopEffect.fEffectScale = fScale;
			return loopEffect.iEffectID;
		}
		public int PlayLoopEffect(string strEffect, Transform tran, int nTargetLayer = -1, float fScale = 1f)
		{
			LoopEffect loopEffect = CreateLoopEffect(strEffect);
			if (loopEffect == null)
			{
				return -1;
			}
			loopEffect.nTargetLayer = nTargetLayer;
			TransformPosProvider posProvider = new TransformPosProvider();
			posProvider.SetTransform(tran);
			loopEffect.pos = posProvider;
			loopEffect.fEffectScale = fScale;
			return loopEffect.iEffectID;
		}
		
		//Once特效
		public BaseEffect FindOnceEffect(int iEffectID)
		{
			return FindEffect(m_listOnce, iEffectID);
		}
		public void EndOnceEffect(int iEffectID, bool bForce = false)
		{
			EndEffect(m_listOnce, iEffectID, bForce);
		}
		
		/// <summary>
		/// fLife is stored unchanged in m_fLife, and the effect goes into the once list so Update
		/// frees it when it reports over.
		/// </summary>
		OnceEffect CreateOnceEffect(string strName, float fLife = 0f)
		{
			if (!_bEnabled)
				return null;
			OnceEffect onceEffect = VeldaVel.Struct.Singleton<SimpleObjectPool>.It.Create<OnceEffect>();
			onceEffect.InitAndAddRef();
			Singleton<EffectManager>.It.CreateEffect(strName, onceEffect);
			onceEffect.InitEffect(this, AllocEffectID());
			onceEffect.effect = null;
			onceEffect.m_fLife = fLife;
			SetEffectLayer(onceEffect);
			m_listOnce.Add(onceEffect);
			return onceEffect;
		}
		
		public void PlayOnceEffect(string strName, string strBindPoint, float fLife = 0f, float fScale = 1f)
		{
			if (string.IsNullOrEmpty(strName))
				return;
			if (!_bEnabled)
				return;
			Transform trans = FindNode(strBindPoint);
			if (trans == null)
			{
				return;
			}
			OnceEffect onceEffect = CreateOnceEffect(strName, fLife);
			if (onceEffect == null)
			{
				return;
			}
			TransformPosProvider posProvider = new TransformPosProvider();
			posProvider.SetTransform(trans);
			onceEffect.pos = posProvider;
			onceEffect.fEffectScale = fScale;
		}
		
		/// <summary>
		/// Same as the overload above, but it also sets the rotation so the effect faces along
		/// vForward via LookRotation.
		/// </summary>
		public void PlayOnceEffect(string strName, string strBindPoint, Vector3 vForward, float fLife = 0, float fScale = 1f)
		{
			if (string.IsNullOrEmpty(strName))
				return;
			if (!_bEnabled)
				return;
			Transform trans = FindNode(strBindPoint);
			if (trans == null)
			{
				return;
			}
			OnceEffect onceEffect = CreateOnceEffect(strName, fLife);
			if (onceEffect == null)
			{
				return;
			}
			TransformPosProvider posProvider = new TransformPosProvider();
			posProvider.SetTransform(trans);
			posProvider.SetRot(Quaternion.LookRotation( vForward ));
			onceEffect.pos = posProvider;
			onceEffect.fEffectScale = fScale;
		}
		
		/// <summary>
		/// Unlike the other overloads, it returns the created effect, so the caller can adjust it
		/// after creation.
		/// </summary>
		public OnceEffect PlayOnceEffect(string strName, Transform t, float fLife = 0)
		{
			if (!_bEnabled)
				return null;
			if (string.IsNullOrEmpty(strName))
				return null;
			OnceEffect onceEffect = CreateOnceEffect(strName, fLife);
			if (onceEffect == null)
			{
				return null;
			}
			TransformPosProvider posProvider = new TransformPosProvider();
			posProvider.SetTransform(t);
			onceEffect.pos = posProvider;
			return onceEffect;
		}
		
		public void PlayOnceEffect2(string strName, Transform t, Vector3 vForward, float fLife = 0)
		{
			if (!_bEnabled)
				return;
			if (string.IsNullOrEmpty(strName))
				return;
			OnceEffect onceEffect = CreateOnceEffect(strName, fLife);
			if (onceEffect == null)
			{
				return;
			}
			TransformPosProvider posProvider = new TransformPosProvider();
			posProvider.SetTransform(t);
			posProvider.SetRot(Quaternion.LookRotation( vForward ));
			onceEffect.pos = posProvider;
		}
		
		/// <summary>
		/// Both transforms are required; a null one returns before anything is created. The
		/// provider comes from PosProviderUtil using the start and target transforms.
		/// </summary>
		public void PlayOnceEffect_KeepArmming(string strName, Transform t, Transform target, float fLife = 0)
		{
			if (!_bEnabled)
				return;
			if (string.IsNullOrEmpty(strName))
				return;
			if (t == null || target == null)
				return;
			OnceEffect onceEffect = CreateOnceEffect(strName, fLife);
			if (onceEffect == null)
			{
				return;
			}
			KeepArmmingProvider posProvider = PosProviderUtil.CreateKeepArming(t, target);
			onceEffect.pos = posProvider;
		}
		
		public BaseEffect PlayOnceEffectAtPos(string strName, Vector3 vStartPos, float fLife = 0, int nTargetLayer = -1)
		{
			if (string.IsNullOrEmpty(strName))
				return null;
			if (!_bEnabled)
				return null;
			OnceEffect onceEffect = CreateOnceEffect(strName, fLife);
			if (onceEffect == null)
			{
				return null;
			}
			onceEffect.nTargetLayer = nTargetLayer;
			NormalPosProvider posProvider = new NormalPosProvider();
			posProvider.vPos = vStartPos;
			onceEffect.pos = posProvider;
			
			return onceEffect;
		}
		
		public void PlayOnceEffectAtPos2(string strName, Vector3 vStartPos, Vector3 vForward, float fLife = 0, int nTargetLayer = -1, float fScale = 1f)
		{
			if (string.IsNullOrEmpty(strName))
				return;
			if (!_bEnabled)
				return;
			OnceEffect onceEffect = CreateOnceEffect(strName, fLife);
			if (onceEffect == null)
			{
				return;
			}
			onceEffect.nTargetLayer = nTargetLayer;
			NormalPosProvider2 posProvider = new NormalPosProvider2();
			posProvider.vPos = vStartPos;
			posProvider.rot = Quaternion.LookRotation(vForward);
			onceEffect.pos = posProvider;
			
			onceEffect.fEffectScale = fScale;
		}
		
		
		/// <summary>
		/// Plays at a fixed position on the NGUI layer and flags the result as a UI effect. Nothing
		/// happens if creation fails.
		/// </summary>
		public void UIPlayOnceEffect(string strName, Vector3 vStartPos, float fLife = 0)
		{
			if (!_bEnabled)
				return;
			BaseEffect eff = PlayOnceEffectAtPos(strName, vStartPos, fLife, NGUIDefine.NGUI_Layer);
			if (eff == null)
				return;
			eff.bUIEffect = true;
		}
		
		/// <summary>
		/// An nTargetLayer other than -1 replaces the layer chosen by the mode.
		/// </summary>
		LineEffect CreateLineEffect(string strName, float fLife = 0f, int nTargetLayer = -1)
		{
			if (string.IsNullOrEmpty(strName))
				return null;
			if (!_bEnabled)
				return null;
			// Follows the same creation order as the other Create methods, but it also applies the
			// explicit layer override and sets the lifetime through SetLifeTime. Line effects
			// share the once list.
			LineEffect lineEffect = VeldaVel.Struct.Singleton<SimpleObjectPool>.It.Create<LineEffect>();
			lineEffect.InitAndAddRef();
			Singleton<EffectManager>.It.CreateEffect(strName, lineEffect);
			lineEffect.InitEffect(this, AllocEffectID());
			lineEffect.effect = null;
			SetEffectLayer(lineEffect);
			if (nTargetLayer != -1)
				lineEffect.nTargetLayer = nTargetLayer;
			lineEffect.SetLifeTime(fLife);
			m_listOnce.Add(lineEffect);
			return lineEffect;
		}
		
		/// <summary>
		/// The name is not checked here because CreateLineEffect already returns null for an empty
		/// one. Both ends are fixed points.
		/// </summary>
		public void PlayLineEffect(string strName, Vector3 vStartPos, Vector3 vEndPos, float fLife = 0, int nTargetLayer = -1)
		{
			LineEffect lineEffect = CreateLineEffect(strName, fLife, nTargetLayer);
			if (lineEffect == null)
			{
				return;
			}
			NormalPosProvider posProvider = new NormalPosProvider();
			posProvider.vPos = vStartPos;
			lineEffect.from = posProvider;
			NormalPosProvider posProvider2 = new NormalPosProvider();
			posProvider2.vPos = vEndPos;
			lineEffect.to = posProvider2;
		}
		
		public void PlayLineEffect(string strName, string strStartPoint, Vector3 vEndPos, float fLife = 0, int nTargetLayer = -1)
		{
			if (string.IsNullOrEmpty(strName))
				return;
			Transform trans = FindNode(strStartPoint);
			if (trans == null)
			{
				return;
			}
			LineEffect lineEffect = CreateLineEffect(strName, fLife, nTargetLayer);
			if (lineEffect == null)
			{
				return;
			}
			TransformPosProvider posProvider = new TransformPosProvider();
			posProvider.SetTransform(trans);
			lineEffect.from = posProvider;
			NormalPosProvider posProvider2 = new NormalPosProvider();
			posProvider2.vPos = vEndPos;
			lineEffect.to = posProvider2;
		}
		
		public void PlayLineEffect(string strName, string strStartPoint, Transform tranTarget, float fLife = 0, int nTargetLayer = -1)
		{
			if (string.IsNullOrEmpty(strName))
				return;
			Transform trans = FindNode(strStartPoint);
			if (trans == null)
			{
				return;
			}
			LineEffect lineEffect = CreateLineEffect(strName, fLife, nTargetLayer);
			if (lineEffect == null)
			{
				return;
			}
			TransformPosProvider posProvider = new TransformPosProvider();
			posProvider.SetTransform(trans);
			lineEffect.from = posProvider;
			TransformPosProvider posProvider2 = new TransformPosProvider();
			posProvider2.SetTransform(tranTarget);
			lineEffect.to = posProvider2;
		}
		/// <summary>
		/// The start node is on the owner and the end node is on cTarget; both must resolve. No
		/// layer is passed, so the layer chosen by the mode stays.
		/// </summary>
		public void PlayLineEffect(string strName, string strStartPoint, GameChar cTarget, string strTartetPoint, float fLife)
		{
			if (string.IsNullOrEmpty(strName))
				return;
			if (cTarget == null)
				return;
			Transform tTar = FindNode(strStartPoint);
			Transform tTarget = cTarget.FindNode(strTartetPoint);
			if (tTar == null || tTarget == null)
			{
				return;
			}
			LineEffect lineEffect = CreateLineEffect(strName, fLife);
			if (lineEffect == null)
			{
				return;
			}
			TransformPosProvider posProvider = new TransformPosProvider();
			posProvider.SetTransform(tTar);
			lineEffect.from = posProvider;
			TransformPosProvider posProvider2 = new TransformPosProvider();
			posProvider2.SetTransform(tTarget);
			lineEffect.to = posProvider2;
		}
		
		/// <summary>
		/// Sets speed and layer but no flight control, so a control must be attached before the
		/// effect's first Update with a live effect object.
		/// </summary>
		FlyEffect CreateFlyEffect(string strName, float fSpeed)
		{
			if (string.IsNullOrEmpty(strName))
				return null;
			if (!_bEnabled)
				return null;
			FlyEffect flyEffect = VeldaVel.Struct.Singleton<SimpleObjectPool>.It.Create<FlyEffect>();
			flyEffect.InitAndAddRef();
			Singleton<EffectManager>.It.CreateEffect(strName, flyEffect);
			flyEffect.InitEffect(this, AllocEffectID());
			SetEffectLayer(flyEffect);
			flyEffect.m_fSpeed = fSpeed;
			m_listOnce.Add(flyEffect);
			return flyEffect;
		}
		
		/// <summary>
		/// The start position is read once, now. If the start transform moves later, the line
		/// control does not follow it. If the factory returns another type, no control is attached.
		/// </summary>
		void InitFlyLineControl(FlyEffect effect, IPosProvider from, float fSpeed)
		{
			if (effect == null)
				return;
			FlyLineControl obj = FlyControlFactory.CreateFlyControl(eFlyControl.Line) as FlyLineControl;
			if (obj != null)
			{
				obj.Init(from.GetPos(), fSpeed);
				effect.SetControl(obj);
			}
		}
		/// <summary>
		/// Both endpoints are sampled once, at this call, and passed with the height, circle count
		/// and initial wave to the parabola control.
		/// </summary>
		void InitParabolaLineControl(FlyEffect effect, IPosProvider from, IPosProvider to, float fSpeed, 
			                                 float fMaxHei = 1f, float fCircleTimes = 1f, float fInitWave = 0f)
		{
			if (effect == null)
				return;
			FlyParabolaControl obj = FlyControlFactory.CreateFlyControl(eFlyControl.Parabola) as FlyParabolaControl;
			if (obj != null)
			{
				obj.Init(from.GetPos (), to.GetPos(), fSpeed, fMaxHei, fCircleTimes, fInitWave);
				effect.SetControl(obj);
			}
		}
		
		//参数，绑定类型控制
		public BaseFlyEffect PlayBaseFlyEffect(string strName, string strStartPoint, Transform tranTarget, float fSpeed)
		{
			if (!_bEnabled)
				return null;
			Transform trans = FindNode(strStartPoint);
			if (trans == null)
			{
				return null;
			}
			if (tranTarget == null)
			{
				return null;
			}
			FlyEffect flyEffect = CreateFlyEffect(strName, fSpeed);
			if (flyEffect == null)
			{
				return null;
			}
			TransformPosProvider posProvider = new TransformPosProvider();
			posProvider.SetTransform(trans);
			flyEffect.from = posProvider;
			TransformPosProvider posProvider2 = new TransformPosProvider();
			posProvider2.SetTransform(tranTarget);
			flyEffect.to = posProvider2;
			return flyEffect;
		}
		
		public BaseFlyEffect PlayLineFlyEffect(string strName, string strStartPoint, Transform tranTarget, float fSpeed)
		{
			BaseFlyEffect be = this.PlayBaseFlyEffect(strName, strStartPoint, tranTarget, fSpeed);
			if (be == null)
				return null;
			this.InitFlyLineControl(be as FlyEffect, be.from, fSpeed);		
			return be;
		}

		/// <summary>
		/// The parabola parameters are looked up first, so an unknown index returns null before any
		/// effect is created.
		/// </summary>
		public BaseFlyEffect PlayWaveFlyEffect(string strName, string strStartPoint, Transform tranTarget, float fSpeed, int paramindex = 0)
		{
			ParabolaParam param = Singleton<EffectParams>.It.GetParabolaParam(paramindex);
			if (param == null)
				return null;
			BaseFlyEffect be = PlayBaseFlyEffect(strName, strStartPoint, tranTarget, fSpeed);
			if (be == null)
				return null;
			this.InitParabolaLineControl(be as FlyEffect, be.from, be.to, fSpeed, param.fMaxHei, param.fCircleTimes, param.fInitWave);		
			return be;
		}

		public BaseFlyEffect PlayBaseFlyEffect(string strName, Vector3 vStart, Vector3 vTarget, float fSpeed)
		{
			if (string.IsNullOrEmpty(strName))
				return null;
			if (!_bEnabled)
				return null;
			FlyEffect flyEffect = CreateFlyEffect(strName, fSpeed);
			if (flyEffect == null)
			{
				return null;
			}
			NormalPosProvider posProvider = new NormalPosProvider();
			posProvider.vPos = vStart;
			flyEffect.from = posProvider;
			NormalPosProvider posProvider2 = new NormalPosProvider();
			posProvider2.vPos = vTarget;
			flyEffect.to = posProvider2;
			return flyEffect;
		}
		
		public BaseFlyEffect PlayLineFlyEffect(string strName, Vector3 vStart, Vector3 vTarget, float fSpeed)
		{
			BaseFlyEffect be = PlayBaseFlyEffect(strName, vStart, vTarget, fSpeed);
			if (be == null)
				return null;
			this.InitFlyLineControl(be as FlyEffect, be.from, fSpeed);
			return be;
		}

		public BaseFlyEffect PlayWaveFlyEffect(string strName, Vector3 vStart, Vector3 vTarget, float fSpeed, int paramindex = 0)
		{
			ParabolaParam param = Singleton<EffectParams>.It.GetParabolaParam(paramindex);
			if (param == null)
				return null;
			BaseFlyEffect be = PlayBaseFlyEffect(strName, vStart, vTarget, fSpeed);
			if (be == null)
				return null;
			this.InitParabolaLineControl(be as FlyEffect, be.from, be.to, fSpeed,  param.fMaxHei, param.fCircleTimes, param.fInitWave);
			return be;
		}
		
		/// <summary>
		/// Takes a separate path: the asset comes from CreateEffectFromStream, the layer is fixed
		/// to the NGUI particle layer instead of following the mode, and timing comes from
		/// fTarCostTime and fXOffset rather than speed.
		/// </summary>
		public BaseFlyEffect UIPlayFlyEffect(string strName , Vector3 vStart, Vector3 vTarget, float fXOffset, float fTarCostTime)
		{
			if (string.IsNullOrEmpty(strName))
				return null;
			if (!_bEnabled)
				return null;
			UIFlyBallEffect flyEffect = VeldaVel.Struct.Singleton<SimpleObjectPool>.It.Create<UIFlyBallEffect>();
			flyEffect.InitAndAddRef();
			Singleton<EffectManager>.It.CreateEffectFromStream(strName, flyEffect);
			flyEffect.InitEffect(this, AllocEffectID());
			flyEffect.m_fTarCostTime = fTarCostTime;
			flyEffect.m_fWaveOffset = fXOffset;
			flyEffect.nTargetLayer  = NGUIDefine.NGUI_Particle_Layer;
			m_listOnce.Add(flyEffect);
			NormalPosProvider posProvider = new NormalPosProvider();
			posProvider.vPos = vStart;
			flyEffect.from = posProvider;
			NormalPosProvider posProvider2 = new NormalPosProvider();
			posProvider2.vPos = vTarget;
			flyEffect.to = posProvider2;
			return flyEffect;
		}
		
		/// <summary>
		/// This path does not apply the layer mode. The height defaults to 0.8.
		/// </summary>
		public FlyCurveEffect CreateFlyCurveEffect(string strName, float fSpeed)
		{
			if (string.IsNullOrEmpty(strName))
				return null;
			if (!_bEnabled)
				return null;
			FlyCurveEffect flyEffect = VeldaVel.Struct.Singleton<SimpleObjectPool>.It.Create<FlyCurveEffect>();
			flyEffect.InitAndAddRef();
			GameObject go = Singleton<EffectManager>.It.CreateEffectFromStream(strName, flyEffect);
			flyEffect.InitEffect(this, AllocEffectID());
			flyEffect.effect = go;
			flyEffect.m_fSpeed = fSpeed;
			flyEffect.m_fHeight = 0.8f;
			m_listOnce.Add(flyEffect);
			return flyEffect;
		}
		
		/// <summary>
		/// The curve height stays at the 0.8 default. Both ends track their transforms.
		/// </summary>
		public BaseFlyEffect PlayCurveFlyEffect(string strName, string strStartPoint, Transform tranTarget, float fSpeed)
		{
			if (string.IsNullOrEmpty(strName))
				return null;
			Transform trans = FindNode(strStartPoint);
			if (trans == null)
			{
				return null;
			}
			if (tranTarget == null)
			{
				return null;
			}
			FlyCurveEffect flyEffect = CreateFlyCurveEffect(strName, fSpeed);
			if (flyEffect == null)
			{
				return null;
			}
			TransformPosProvider posProvider = new TransformPosProvider();
			posProvider.SetTransform(trans);
			flyEffect.from = posProvider;
			TransformPosProvider posProvider2 = new TransformPosProvider();
			posProvider2.SetTransform(tranTarget);
			flyEffect.to = posProvider2;
			return flyEffect;
		}
		
		public BaseFlyEffect PlayCurveFlyEffect(string strName, Vector3 vStart, Vector3 vTarget, float fSpeed, float fHeight)
		{
			if (string.IsNullOrEmpty(strName))
				return null;
			if (!_bEnabled)
				return null;
			FlyCurveEffect flyEffect = CreateFlyCurveEffect(strName, fSpeed);
			if (flyEffect == null)
			{
				return null;
			}
			flyEffect.m_fHeight = fHeight;
			NormalPosProvider posProvider = new NormalPosProvider();
			posProvider.vPos = vStart;
			flyEffect.from = posProvider;
			NormalPosProvider posProvider2 = new NormalPosProvider();
			posProvider2.vPos = vTarget;
			flyEffect.to = posProvider2;
			return flyEffect;
		}
		
		/// <summary>
		/// Resolves the target node on cTarget and delegates. If the node is missing,
		/// PlayBaseFlyEffect sees a null target and returns null.
		/// </summary>
		public BaseFlyEffect PlayFlyEffect(string strName, string strStartPoint, GameChar cTarget, string strTartetPoint, float fSpeed)
		{
			if (string.IsNullOrEmpty(strName))
				return null;
			if (!_bEnabled)
				return null;
			Transform tEnd = cTarget.FindNode(strTartetPoint);
			return PlayLineFlyEffect(strName, strStartPoint, tEnd, fSpeed);
		}
		
		/// <summary>
		/// The start follows the owner's node, the destination is fixed, and a line control is
		/// attached from the start position sampled now.
		/// </summary>
		public BaseFlyEffect PlayFlyEffect(string strName, string strStartPoint, Vector3 vDst, float fSpeed)
		{
			if (string.IsNullOrEmpty(strName))
				return null;
			if (!_bEnabled)
				return null;
			Transform trans = FindNode(strStartPoint);
			if (trans == null)
			{
				return null;
			}
			FlyEffect flyEffect = CreateFlyEffect(strName, fSpeed);
			if (flyEffect == null)
			{
				return null;
			}
			TransformPosProvider posProvider = new TransformPosProvider();
			posProvider.SetTransform(trans);
			flyEffect.from = posProvider;
			NormalPosProvider posProvider2 = new NormalPosProvider();
			posProvider2.vPos = vDst;
			flyEffect.to = posProvider2;
			InitFlyLineControl(flyEffect, flyEffect.from, fSpeed);
			return flyEffect;
		}
		
		public BaseFlyEffect PlayFlyEffect(string strName, Vector3 vFrom, Vector3 vDst, float fSpeed)
		{
			if (string.IsNullOrEmpty(strName))
				return null;
			if (!_bEnabled)
				return null;
			FlyEffect flyEffect = CreateFlyEffect(strName, fSpeed);
			if (flyEffect == null)
			{
				return null;
			}
			NormalPosProvider posProvider = new NormalPosProvider();
			posProvider.vPos = vFrom;
			flyEffect.from = posProvider;
			NormalPosProvider posProvider2 = new NormalPosProvider();
			posProvider2.vPos = vDst;
			flyEffect.to = posProvider2;
			InitFlyLineControl(flyEffect, flyEffect.from, fSpeed);
			return flyEffect;
		}
		
		/// <summary>
		/// The caller's control is attached exactly as given; unlike the other overloads it is not
		/// initialized here, so it must already be set up.
		/// </summary>
		public BaseFlyEffect PlayFlyEffect(string strName, Vector3 vFrom, Vector3 vDst, float fSpeed, IFlyControl ctrl)
		{
			if (string.IsNullOrEmpty(strName))
				return null;
			if (!_bEnabled)
				return null;
			FlyEffect flyEffect = CreateFlyEffect(strName, fSpeed);
			if (flyEffect == null)
			{
				return null;
			}
			NormalPosProvider posProvider = new NormalPosProvider();
			posProvider.vPos = vFrom;
			flyEffect.from = posProvider;
			NormalPosProvider posProvider2 = new NormalPosProvider();
			posProvider2.vPos = vDst;
			flyEffect.to = posProvider2;
			flyEffect.SetControl(ctrl);
			return flyEffect;
		}
	}
}
