/*
 * Provides projectile-style effects that move from a start provider toward a target provider and
 * fire hit callbacks once on arrival. BaseFlyEffect.Update asks the subclass's UpdatePosition
 * whether the flight is done; when it is, OnHit marks the effect over and runs the callbacks.
 * FlyEffect ends the flight when its timeout runs out, when its control reports over, or when the
 * control throws.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

namespace VeldaVel.Base.Effect
{
	public class FlyEffectHitCallback
	{
		public delegate void HitCallback( object arg );

		public HitCallback callback;
		public object arg;

		/// <summary>
		/// Exceptions from a callback are swallowed, so one failing callback does not stop the ones
		/// after it.
		/// </summary>
		public void Execute()
		{
			try
			{
				callback.Invoke(arg);
			}
			catch (Exception)
			{

			}
		}
	}

	public class BaseFlyEffect
		: BaseEffectAnimationable
	{
		public BaseFlyEffect()
		{
		}

		//public
		public float m_fSpeed = 0;
		public IPosProvider from = null;
		public IPosProvider to = null;

		//member
		List<FlyEffectHitCallback> _listHitCallback = new List<FlyEffectHitCallback>();
		bool m_IsToOver = false;
		public float _fTimeOut = 3f;

		public void AddHitCallback(FlyEffectHitCallback.HitCallback callback, object arg)
		{
			FlyEffectHitCallback hitCb = new FlyEffectHitCallback();
			hitCb.arg = arg;
			hitCb.callback = callback;
			_listHitCallback.Add(hitCb);
		}

		public override bool IsOver()
		{
			return m_IsToOver;
		}
		public override void spoCleanup()
		{
			m_IsToOver = false;
			from = null;
			_listHitCallback.Clear();
			m_fSpeed = 5f;
			_fTimeOut = 3f;

			base.spoCleanup();
		}

		public override void Bind()
		{
			base.Bind();
			if (m_effect == null)
				return;
			if (from != null)
			{
				Vector3 v = from.GetPos();
				m_effect.transform.position = v;
			}
		}
		public override Vector3 GetStartPos()
		{
			return from.GetPos();
		}
		public Vector3 GetFlyTarget()
		{
			return to.GetPos();
		}
		public virtual bool UpdatePosition()
		{
			return false;
		}
		public override void Update()
		{
			if (m_effect == null)
				return;
			if (IsOver())
				return;

			if (UpdatePosition())
			{
				OnHit();
			}
		}
		/// <summary>
		/// The effect is marked over before the callbacks run, so it is not hit twice.
		/// </summary>
		void OnHit()
		{
			m_IsToOver = true;
			//击中回调
			for (int i = 0; i < _listHitCallback.Count; ++i)
			{
				FlyEffectHitCallback item = _listHitCallback[i];
				item.Execute();
			}
		}
		/// <summary>
		/// Clears the callbacks, so a stopped flight never reports a hit.
		/// </summary>
		public override void Stop(bool bForce)
		{
			m_IsToOver = true;
			_listHitCallback.Clear();
		}
	}

	public class FlyEffect : BaseFlyEffect
	{
		public FlyEffect()
		{
		}

		//member
		IFlyControl _control = null;

		public override void spoCleanup()
		{
			_control = null;
			base.spoCleanup();
		}

		//api
		public void SetControl(IFlyControl control)
		{
			_control = control;
		}
		public IFlyControl GetControl()
		{
			return _control;
		}

		public override bool UpdatePosition()
		{
			// With the default 3-second timeout at 60 frames per second, the flight ends after
			// about 180 frames whether or not the target was reached.
			_fTimeOut -= Time.deltaTime;
			if (_fTimeOut <= 0)
			{
				return true;
			}

			// Throws if no control was attached; the timeout is checked first, so an expired
			// effect still ends normally.
			if (_control == null)
				throw new Exception("Fly effect with null control");

			if (_control.IsOver())
				return true;

			bool bOver = false;
			try
			{
				_control.Update(m_effect.transform, GetFlyTarget());
				bOver = _control.IsOver();
			}
			catch (Exception)
			{
				bOver = true;
			}
			return bOver;
		}
	}
}
