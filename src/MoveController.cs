using UnityEngine;
using System.Collections.Generic;


/// <summary>
/// 移动控制器
/// </summary>
public class MoveController
{
	const float const_fRotSpeed = 10.0f;

	GameChar m_charOwner = null;
	protected CharacterController m_controller = null;
	protected Game.CharState.StateController m_stateCtrl = null;
	private Transform m_transform = null;

	//移动，走路，跑动，冲锋，跳跃
	List<Vector3> m_listTarget = new List<Vector3>(10);
	/// <summary>
	/// Around-moving counts as moving even when the target list is empty.
	/// </summary>
	bool m_bAroundMoving = false;
	float m_fAroundAngel = 0.0f;
	float m_fMoveSpeed = 2.0f;
	float m_fAcceleration = 0.0f;

	bool m_bEnabled = true;

	//转向
	bool _bChangeDir = true;

	GameChar m_charTarget = null;
	float m_fTargetAngel = 0.0f;

	/// <summary>
	/// 当前高度
	/// </summary>
	float _fCurHeight = 0.0f;

	/// <summary>
	/// 是否跳跃
	/// </summary>
	bool _bJump = false;

	/// <summary>
	/// 跳跃高度
	/// </summary>
	float _fJumpHeight = 0.0f;

	/// <summary>
	/// 已经跳跃的时间
	/// </summary>
	float _timePast = 0.0f;

	/// <summary>
	/// 总共跳跃时间
	/// </summary>
	float _timeTotal = 0.0f;

	/// <summary>
	/// 跳跃前的移动速度
	/// </summary>
	float _fWalkSpeed = 0.0f;

	public bool bDropToGround = true;


	public MoveController()
	{
	}

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="charIn"></param>
	public void Init(GameChar charIn)
	{
		m_charOwner = charIn;
		m_controller = m_charOwner.GetCharacterController();
		m_transform = m_charOwner.GetTransform();
		m_stateCtrl = m_charOwner.GetStateCtrl();
	}

    /// <summary>
    /// 是否不能移动
    /// </summary>
    /// <returns></returns>
	public bool IsCanNotMove()
	{
		return m_stateCtrl.IsState(Game.CharState.enumCharState.CharState_CanNotMove)
			|| m_charOwner.GetFightCtrl().IsDead()
			|| m_charOwner.GetStateCtrl().IsState(Game.CharState.enumCharState.CharState_BeAttackFreeze)
			|| m_charOwner.GetStateCtrl().IsState(Game.CharState.enumCharState.CharState_BeAttackRaise);
	}

    /// <summary>
    /// 是否在运动
    /// </summary>
    /// <returns></returns>
	public bool IsMoving()
	{
		// Reports true while either path points remain or an around-move is active.
		return m_listTarget.Count > 0 || m_bAroundMoving;
	}

    /// <summary>
    /// 是否在跑动
    /// </summary>
    /// <returns></returns>
	public bool IsRunning()
	{
		return false;
	}

    /// <summary>
    /// 设置是否可移动
    /// </summary>
    /// <param name="bEnable"></param>
	public void SetEnable(bool bEnable)
	{
		m_bEnabled = bEnable;
	}

    /// <summary>
    /// 设置移动速度
    /// </summary>
    /// <param name="fSpeed"></param>
    /// <param name="fAcceleration"></param>
	public void SetMoveSpeed(float fSpeed, float fAcceleration = 0.0f)
	{
		m_fMoveSpeed = fSpeed;
		m_fAcceleration = fAcceleration;
	}

    /// <summary>
    /// 设置是否转向
    /// </summary>
    /// <param name="b"></param>
	public void SetChangeDir(bool b)
	{
		_bChangeDir = b;
	}


    /// <summary>
    /// 移动到指定位置
    /// </summary>
    /// <param name="vTarget">指定位置</param>
	public void MoveTo(Vector3 vTarget)
	{
		if (IsCanNotMove())
			return;

		m_listTarget.Clear();
		if (bDropToGround)
			vTarget.y = VeldaVel.Util.Pick.GetHeight(vTarget.x, vTarget.z);

		m_listTarget.Add(vTarget);
	}

	public void ResetMove()
	{
		m_listTarget.Clear();
	}

	public void AddMove(Vector3 vTarget)
	{
		m_listTarget.Add(vTarget);
	}


    /// <summary>
    /// 移动到指定路径
    /// </summary>
    /// <param name="listTar">指定路径</param>
	public void MoveToTarList(Vector3[] listTar)
	{
		if (IsCanNotMove())
			return;

        Debug.Log("MoveToTarList:"+listTar.ToString());
		m_listTarget.Clear();
		for (int i = 0; i < listTar.Length; i++)
		{
            Debug.Log(listTar[i]);
			m_listTarget.Add(listTar[i]);
		}
	}

    /// <summary>
    /// 绕指定位置运动
    /// </summary>
    /// <param name="charTarget">指定位置</param>
    /// <param name="fRadiusTo">运动半径</param>
    /// <param name="fAngelOff">角度偏移</param>
	public void MoveAroundTarget(GameChar charTarget, float fRadiusTo, float fAngelOff)
	{
		m_bAroundMoving = true;
		m_charTarget = charTarget;
		m_fAroundAngel = fAngelOff;
		Vector3 vTar = m_transform.position;
		Vector3 vSource = m_charTarget.transform.position;
		Vector3 vDir = vTar - vSource;
		float fLen = vDir.magnitude;
		vDir.Normalize();
		float fAngel = VeldaVel.Util.Turn.Atan(vDir.x, vDir.z);
		m_fTargetAngel = fAngel + fAngelOff;
	}

	/// <summary>
	/// 角色停下
	/// </summary>
	public void Stop()
	{
		m_bAroundMoving = false;
		m_listTarget.Clear();
		if(m_controller != null){
			m_controller.SimpleMove(new Vector3(0.0f, 0.0f, 0.0f));
		}
	}

	private void StopMove()
	{
		m_controller.SimpleMove(new Vector3(0.0f, 0.0f, 0.0f));
	}

	private bool GetNextTarget()
	{
		if (m_listTarget.Count == 0)
		{
			return false;
		}
		// Drops the reached point; returns false only if the list was already empty.
		m_listTarget.RemoveAt(0);
		return true;
	}

    /// <summary>
    /// 刷新运动
    /// </summary>
	public void UpdateMoving()
	{
		if (!m_bEnabled)
			return;

		// Blocked characters also lose their path and around-move, so movement does not resume
		// after the block ends.
		if (IsCanNotMove())
		{
			Stop();
			return;
		}

		if (m_bAroundMoving)     //绕圆运动
		{
			UpdateAroundMoving();
			return;
		}

		if (m_listTarget.Count == 0)
		{
			return;
		}

		//应用固定路线运动插值
		ApplyJump();


		Vector3 vCurPos = m_transform.position;
		Vector3 vTarget = m_listTarget[0];

		// Flattens the target to the current height so the distance and direction ignore the
		// vertical difference.
		if (bDropToGround)
			vTarget.y = vCurPos.y;

		Vector3 vDir = vTarget - vCurPos;
		float fLen = vDir.magnitude;
		float fDelta = Time.deltaTime;

		//计算行走路程
		float fStep = m_fMoveSpeed * fDelta + 0.5f * m_fAcceleration * fDelta * fDelta;
		float fStepReal = 0.0f;
		m_fMoveSpeed += m_fAcceleration * fDelta;

		bool bReachEnd = false;

		// A zero-length segment (a repeated point, or one where the character stands) has no
		// direction: the point is consumed without moving.
		Vector3 vDirNorm = fLen > 0f ? vDir / fLen : Vector3.zero;
		// When the step would overshoot, the point is consumed and the move is clamped to the
		// remaining distance.
		if (fLen <= fStep)
		{
			GetNextTarget();
			bReachEnd = m_listTarget.Count == 0;
			fStepReal = fLen;
		}
		else
		{
			fStepReal = fStep;
		}

		//方向
		Vector3 dir = vTarget - vCurPos;
		dir.y = 0;
		// Rotation is skipped for near-zero horizontal distances so LookRotation never receives a
		// zero vector.
		if (_bChangeDir && dir.sqrMagnitude > 0.01f)
		{
			m_transform.rotation = Quaternion.Slerp(m_transform.rotation, Quaternion.LookRotation(dir), const_fRotSpeed * Time.deltaTime);
			// Keeps only the yaw so the character stays upright.
			m_transform.eulerAngles = new Vector3(0, m_transform.eulerAngles.y, 0);
		}

		if (m_controller)
		{
			m_controller.SimpleMove(vDirNorm * m_fMoveSpeed);
			if (bReachEnd)
			{
				m_transform.position = vTarget;
			}
		}
		else
		{
			Vector3 vNewPosition;
			if (bReachEnd)
			{
				vNewPosition = vTarget;
				if (bDropToGround)
					vNewPosition.y = VeldaVel.Util.Pick.GetHeight(vNewPosition.x, vNewPosition.z);
			}
			else
			{
				vNewPosition = m_transform.position;
				vNewPosition += vDirNorm * fStepReal;
				if (bDropToGround)
					vNewPosition.y = VeldaVel.Util.Pick.GetHeight(vNewPosition.x, vNewPosition.z) + _fCurHeight;
			}

			m_transform.position = vNewPosition;
		}
	}

	private void UpdateAroundMoving()
	{
		if (m_charTarget == null)
		{
			m_bAroundMoving = false;
			return;
		}
		if (m_fAroundAngel != 0)
		{
			Vector3 vPos = m_transform.position;
			Vector3 vSourcePos = m_charTarget.transform.position;
			Vector3 vDir = vPos - vSourcePos;
			float fLen = vDir.magnitude;
			vDir.Normalize();
			float fAngel = VeldaVel.Util.Turn.Atan(vDir.x, vDir.z);
			// Orbit speed is a quarter turn per second; for example, a 0.5 s frame moves π/4
			// radians.
			float fDelta = (float)System.Math.PI / 2f * Time.deltaTime;
			if (m_fAroundAngel > 0)
			{
				fAngel += fDelta;
				// The last step can overshoot the remaining angle; the remaining angle is then
				// zeroed, which ends the orbit on the next update.
				if (fDelta > m_fAroundAngel)
				{
					m_fAroundAngel = 0.0f;
				}
				else
				{
					m_fAroundAngel -= fDelta;
				}
			}
			else
			{
				fDelta = -fDelta;
				fAngel += fDelta;
				if (fDelta < m_fAroundAngel)
				{
					m_fAroundAngel = 0.0f;
				}
				else
				{
					m_fAroundAngel -= fDelta;
				}
			}
			Vector3 vNewPos;
			vNewPos = vSourcePos;
			vNewPos.x = vNewPos.x + fLen * Mathf.Cos(fAngel);
			vNewPos.z = vNewPos.z + fLen * Mathf.Sin(fAngel);
			if (!m_controller)
			{
				// Without a controller the transform is placed on the circle, as UpdateMoving
				// places it on its path.
				vNewPos.y = vPos.y;
				m_transform.position = vNewPos;
			}
			else if (vNewPos != vPos)
			{
				Vector3 vMore = vNewPos - vPos;
				vMore.y = 0;
				vMore.Normalize();
				// Moves at a fixed speed of 1 toward the next point on the circle, regardless of
				// the move speed.
				m_controller.SimpleMove(vMore * 1);
			}
			VeldaVel.Util.Turn.TurnUpdate(m_charOwner, vSourcePos);
		}
		else
		{
			m_bAroundMoving = false;
		}
	}

	private void OnMoveBegin()
	{
	}

	private void OnMoveEnd()
	{
	}

    /// <summary>
    /// 瞬移到指定位置
    /// </summary>
    /// <param name="vPos"></param>
	public void FlashMoveTo(Vector3 vPos)
	{
		m_transform.position = vPos;
	}

    /// <summary>
    /// 跳跃到指定位置
    /// </summary>
    /// <param name="vPos">指定位置</param>
    /// <param name="fHeight">最大高度</param>
    /// <param name="inTime">运动时间</param>
	public void JumpTo(Vector3 vPos, float fHeight, float inTime)
	{
		_timeTotal = inTime;
		// A zero or negative time becomes 0.1 s.
		if (_timeTotal <= 0f)
			_timeTotal = 0.1f;

		//计算速度
		Vector3 vCurPos = m_transform.position;
		Vector3 vDir = vPos;
		vDir -= vCurPos;
		// Jumps shorter than 0.1 units are ignored, and the move speed is left unchanged.
		if (vDir.sqrMagnitude < 0.01f)
			return;
		// Sets the move speed so the path is covered in the jump time; for example, 6 units over
		// 2 s gives 3. The walking speed is kept and set back when the jump ends.
		if (!_bJump)
			_fWalkSpeed = m_fMoveSpeed;
		m_fMoveSpeed = vDir.magnitude / _timeTotal;

		_timePast = 0f;

		//记录跳跃高度
		_fJumpHeight = fHeight;

		_bJump = true;

		// MoveTo returns early if movement is blocked, which leaves the jump flag set without a
		// target.
		MoveTo(vPos);
	}

	//////////////////////////////////////////////////////////////////////////
	//私有
	//////////////////////////////////////////////////////////////////////////
    /// <summary>
    /// 应用跳跃
    /// </summary>
	private void ApplyJump()
	{
		if (!_bJump)
			return;

		_timePast += Time.deltaTime;
		if (_timePast > _timeTotal)
		{
			_bJump = false;
			_fCurHeight = 0.0f;
			m_fMoveSpeed = _fWalkSpeed;
			return;
		}

		float fHalfTime = _timeTotal / 2f;


		if (_timePast < fHalfTime)
		{
			// The height rises linearly to the peak at half time and then falls linearly; for
			// example, height 2 over 1 s gives 1 at 0.25 s.
			_fCurHeight = _fJumpHeight * _timePast / fHalfTime;
		}
		else
		{
			_fCurHeight = _fJumpHeight * (_timeTotal - _timePast) / fHalfTime;
		}
	}
}
