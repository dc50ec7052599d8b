/*
 * Chooses and plays a character's looping state animation, and passes one-shot animations to a
 * SuperAnimController that does the playback. Init takes the owner's Animation and its fight, move
 * and state controllers. Each Update then works out a state from them in a fixed priority, maps
 * that state to a clip name, and sends the name to PlayStateAnim only when the state or the name
 * has changed. Every one-shot play resets the cached state, so the state clip is sent again once
 * the one-shot ends. Freezing skips all of this and the controller's update, and disables the
 * Animation.
 */
using UnityEngine;
using VeldaVel.Anim;
using Game.CharState;


/// <summary>
/// 动画控制器
/// </summary>
public class AnimController
{
	public const float DEFAULT_ANIM_FADETIME = 0.3f;

	GameChar m_charOwner = null;

	Animation m_anim = null;
	FightController m_fight = null;
	MoveController m_move = null;
	StateController m_state = null;

	SuperAnimController _controller = new SuperAnimController();

	public AnimController() { }

	public void SetEnableUpdateStateAction(bool b)
	{
		_bEnableUpdateStateAction = b;
	}

	public void SetFreezeAnim(bool bFreeze)
	{
		// Repeated calls with the same value return here, so OnStartFreeze or OnEndFreeze runs
		// only on a real change.
		if (_bFreezeAnim == bFreeze)
			return;

		_bFreezeAnim = bFreeze;
		if (bFreeze)
			OnStartFreeze();
		else
			OnEndFreeze();

	}

	public bool IsActionPlaying()
	{
		return _controller.IsOnceAnimPlaying();
	}

	public SuperAnimController GetController()
	{
		return _controller;
	}

	#region StateAnim
	/// <summary>
	/// Init sets this from whether the Animation has a "ready" clip. Without that clip, preparing
	/// to attack falls through to the plain idle state.
	/// </summary>
	bool _bHasAttackIdleAnim = true;

	/// <summary>
	/// Last clip name sent to PlayStateAnim. It is compared with the new name, so a changed idle or
	/// loop name is replayed even while the state stays the same.
	/// </summary>
	string _oldStateAnimName = null;
	string _idleAnimName = null;

	public void SetIdleAnimName(string anim)
	{
		_idleAnimName = anim;
	}

	enum enumStateAnim
	{
		StateAnim_None = 0,
		StateAnim_Idle = 1,
		StateAnim_AttackIdle = 2,
		StateAnim_Walking = 3,
		StateAnim_Running = 4,
		StateAnim_Dead = 5,
		StateAnim_BeAttackFreeze = 6,
		StateAnim_BeAttackRaise = 7,
		StateAnim_Stun = 8,
		StateAnim_LoopAction = 9,
	}

	bool _bEnableUpdateStateAction = true;
	
	bool _bFreezeAnim = false;
	string m_strLoopStateAction = "";

	/// <summary>
	/// Last state whose clip was sent. GetStateAnim never returns None, so setting None here (in
	/// Init, OnEnable and every one-shot play) forces the next UpdateAnim to send its clip again.
	/// </summary>
	enumStateAnim _stateAction = enumStateAnim.StateAnim_None;

	public void Init(GameChar charIn)
	{
		_stateAction = enumStateAnim.StateAnim_None;
		m_charOwner = charIn;
		m_anim = charIn.GetAnimation();
		m_fight = charIn.GetFightCtrl() ;
		m_move = charIn.GetMoveCtrl() ;
		m_state = charIn.GetStateCtrl();
		_controller.Init(charIn);
		if (m_anim != null)
		{
            // The Animation indexer gives null for a clip name it does not contain.
            _bHasAttackIdleAnim = m_anim["ready"] != null;
		}
	}

	public void Clear()
	{
		GetController().Clear();
		m_anim = null;
	}

	//异步加载方式在这个接口中重新初始化
	public void ResetAnim( Animation anim)
	{
		m_anim = anim;
	}

	private string GetIdleAnimName()
	{
		// With no name set through SetIdleAnimName, idle plays "standby".
		if (_idleAnimName == null)
			return "standby";
		else
			return _idleAnimName;
	}

	private enumStateAnim GetStateAnim()
	{
		// Checks run in priority order: a loop action set through SetLoopStateAnim wins over
		// everything, then freeze, stun, moving, preparing to attack, and finally idle.
		if (!string.IsNullOrEmpty(m_strLoopStateAction))
			return enumStateAnim.StateAnim_LoopAction;

		if (m_state.IsState(enumCharState.CharState_BeAttackFreeze))
			return enumStateAnim.StateAnim_BeAttackFreeze;
		if (m_state.IsState(enumCharState.CharState_Stun))
			return enumStateAnim.StateAnim_Stun;

		if (m_move.IsMoving())
		{
			if (m_move.IsRunning())
				return enumStateAnim.StateAnim_Running;
			else
				return enumStateAnim.StateAnim_Walking;
		}
		if (m_fight.IsPrepareAttack() && _bHasAttackIdleAnim)
		{
			return enumStateAnim.StateAnim_AttackIdle;
		}
		return enumStateAnim.StateAnim_Idle;
	}


	#endregion

	public void Update()
	{
		if (_bFreezeAnim)	//冻结动画
			return;

		//更新动画状态
		UpdateAnim();
		//更新自定义动画控制器
		_controller.Update();
	}

	/// <summary>
	/// obj的enable事件
	/// </summary>
	public void OnEnable()
	{
		_stateAction = enumStateAnim.StateAnim_None;
	}

	private void UpdateAnim()
	{
		if (m_anim == null)
			return;

		// While a one-shot plays, the state clip is left alone. The play call already set the
		// cached state to None, so the state clip is resent when the one-shot ends.
		if (_controller.IsOnceAnimPlaying())
			return;

		if (!_bEnableUpdateStateAction)
			return;

		//更新状态
		enumStateAnim state = GetStateAnim();

		string anim;

		switch (state)
		{
		case enumStateAnim.StateAnim_Idle:
			anim = GetIdleAnimName();
			break;
		case enumStateAnim.StateAnim_AttackIdle:
			anim = "ready";
			break;
		case enumStateAnim.StateAnim_Walking:
		case enumStateAnim.StateAnim_Running:
			anim = "run";
			break;
		case enumStateAnim.StateAnim_BeAttackFreeze:
			anim = "abs";
			break;
		case enumStateAnim.StateAnim_Dead:
			anim = "death";
			break;
		case enumStateAnim.StateAnim_LoopAction:
			anim = m_strLoopStateAction;
			break;
        case enumStateAnim.StateAnim_Stun:
            anim = "faint";
            break;
		default:
            anim = GetIdleAnimName();
			break;
		}

		// Both must match to skip. For example, LoopAction staying LoopAction while the loop name
		// changes still sends the new clip.
		if (_stateAction == state && anim == _oldStateAnimName)
		{//没有切换状态
			return;
		}
		_stateAction = state;
		_oldStateAnimName = anim;
		_controller.PlayStateAnim(anim);
	}

	/// <summary>
	/// 播放一次性动画
	/// </summary>
	/// <param name="strAnim">动画名称</param>
	/// <param name="fTime">动画事件触发时间</param>
	public void PlayAnim(string strAnim, float fTime = 0.0f)
	{
		_controller.PlayAnim(strAnim, fTime);
		_stateAction = enumStateAnim.StateAnim_None;
	}

	public void SimplePlayAnim(string anim,float fTime)
	{
		_controller.SimplePlayAnim(anim,fTime);
		_stateAction = enumStateAnim.StateAnim_None;
	}

	public void SAnimCall_PlayAnim(string anim, float fTime)
	{
		_controller.SAnimCall_PlayAnim(anim, fTime);
		_stateAction = enumStateAnim.StateAnim_None;
	}

	/// <summary>
	/// Plays and samples at once on the Animation, so the clip's pose is applied in this frame
	/// before the one-shot path takes it over.
	/// </summary>
	public void ResetAndPlayAnim(string anim)
	{
		if (m_anim == null)
			return;
		m_anim.Play(anim);
		m_anim.Sample();
		PlayAnim(anim, 0.0f);
	}

    /// <summary>
    /// 设置一个循环的动作状态
    /// </summary>
    /// <param name="strAnim"></param>
	public void SetLoopStateAnim(string strAnim)
	{
		// Passing null or an empty string clears the override, because GetStateAnim tests it with
		// IsNullOrEmpty.
		m_strLoopStateAction = strAnim;
	}

    /// <summary>
    /// 开始冻结动画
    /// </summary>
	public void OnStartFreeze()
	{
		if (m_anim == null)
			return;
		m_anim.animation.enabled = false;
	}

    /// <summary>
    /// 结束冻结动画
    /// </summary>
	public void OnEndFreeze()
	{
		if (m_anim == null)
			return;
		m_anim.animation.enabled = true;
	}
}
