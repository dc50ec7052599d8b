using UnityEngine;
using VeldaVel.Base.AI;

/// <summary>
/// The owner of one character in the battle: its place, ranges, and where its single-target hits
/// land.
/// </summary>
public class GameCharOwner : ICharOwner
{
	GameChar m_char;
	Vector3 m_vBattlePos;
	float m_fBodyRange = 0.5f;

	public GameCharOwner(GameChar c, Vector3 vBattlePos)
	{
		m_char = c;
		m_vBattlePos = vBattlePos;
	}

	public void OnInitOver()
	{
	}

	public Transform GetModelParent()
	{
		return m_char.modelRoot;
	}

	public void OnPreModelAttached(Transform model)
	{
	}

	public void OnModelAttached(Transform model)
	{
	}

	public Vector3 GetCharBattlePos()
	{
		return m_vBattlePos;
	}

	public void PreSkill(object skillID, object ret)
	{
	}

	/// <summary>
	/// The hit lands on the character's current attack target; without one it lands nowhere.
	/// </summary>
	public void OnSkillHit(object skillID)
	{
		GameChar target = GetAttackTarget();
		if (target == null)
		{
			return;
		}
		target.GetFightCtrl().BeAttack(m_char.GetFightCtrl());
	}

	public void PostSkill(object skillID)
	{
	}

	public void OnDead()
	{
		Debug.Log(m_char.name + " is dead");
	}

	public float GetAttackRange()
	{
		return m_char.GetFightCtrl().GetAttackRange();
	}

	public float GetBodyRange()
	{
		return m_fBodyRange;
	}

	public void Update()
	{
	}

	public void LateUpdate()
	{
	}

	GameChar GetAttackTarget()
	{
		IAICoreControl ai = m_char.GetCoreCtrl() as IAICoreControl;
		if (ai != null)
		{
			return ai.GetAttackTarget();
		}
		return null;
	}
}
