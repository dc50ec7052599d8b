/*
 * On entering the state, the skill factory, the main system camera and the AI setup are put in
 * place first, and only then are the three characters created. Each CreateChar call gives its
 * character a name, a GameCharOwner and, when a prefab of that name exists, a model.
 */
using System;
using UnityEngine;
using VeldaVel.Base.AI;
using VeldaVel.MyCamera;
using VeldaVel.Skill;
using VeldaVel.States;
using VeldaVel.Struct;
using VeldaVel.Util;

/// <summary>
/// The first state: sets up the fight services and places a role and two ARPG AI enemies.
/// </summary>
public class BattleStateView : BaseStateView
{
	public const string TYPE = "battle";

	public override String getType()
	{
		return TYPE;
	}

	public override void enter(BaseStateView prev, object data)
	{
		SkillController.SetSkillFactory(SkillFactory.Instance);
		// Camera.main is the first enabled camera tagged MainCamera, so this registers null if no
		// such camera exists when the state is entered.
		Singleton<CameraMgr>.It.SetSystemCamera("main", Camera.main);
		RoundAICoreControl.InitAQ();

		CreateChar(GameCharCustom.enumCharCustomType.CharCustomType_ARPG_Role, new Vector3(0f, 0f, 0f), "hero");
		CreateChar(GameCharCustom.enumCharCustomType.CharCustomType_ARPG_AI, new Vector3(6f, 0f, 0f), "monster");
		CreateChar(GameCharCustom.enumCharCustomType.CharCustomType_ARPG_AI, new Vector3(-4f, 0f, 5f), "monster");
	}

	void CreateChar(GameCharCustom.enumCharCustomType t, Vector3 vPos, string strModel)
	{
		Transform tran = CharCreateUtil.CreateChar(vPos, t);
		GameChar c = tran.GetComponent<GameChar>();
		// Both AI characters get the name monster, which also picks their shared model prefab.
		c.name = strModel;
		// The spawn point doubles as the owner's battle position.
		c.SetCharOwner(new GameCharOwner(c, vPos));

		// For example, strModel hero loads Prefabs/Models/hero. If Resources finds nothing, the
		// character keeps no model and no error is raised.
		GameObject pb = Resources.Load("Prefabs/Models/" + strModel) as GameObject;
		if (pb != null)
		{
			GameObject model = (GameObject)GameObject.Instantiate(pb);
			model.transform.parent = c.modelRoot;
			model.transform.localPosition = Vector3.zero;
			model.transform.localRotation = Quaternion.identity;
			c.ChangeModel(model.transform, strModel);
		}
	}
}
