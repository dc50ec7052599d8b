using System.Collections.Generic;
using Game.CharState;
using UnityEngine;
using VeldaVel.Base.AI;
using VeldaVel.Events;
using VeldaVel.Skill;
using VeldaVel.Util;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Movement and orders, fight and char states, real-time AI and round battle AI.
	/// </summary>
	public class CharacterTests
	{
		/// <summary>
		/// The least owner the character calls: the battle position at the origin, a count of deaths
		/// and the skills that ended.
		/// </summary>
		internal class TestOwner : ICharOwner
		{
			public int deaths;
			public List<object> posted = new List<object>();
			public List<object> hits = new List<object>();

			public void OnInitOver() { }
			public Transform GetModelParent() { return null; }
			public void OnPreModelAttached(Transform model) { }
			public void OnModelAttached(Transform model) { }
			public Vector3 GetCharBattlePos() { return Vector3.zero; }
			public void PreSkill(object skillID, object ret) { }
			public void OnSkillHit(object skillID) { hits.Add(skillID); }
			public void PostSkill(object skillID) { posted.Add(skillID); }
			public void OnDead() { deaths++; }
			public float GetAttackRange() { return 1.5f; }
			public float GetBodyRange() { return 0.5f; }
			public void Update() { }
			public void LateUpdate() { }
		}

		internal static GameChar NewChar(GameCharCustom.enumCharCustomType type, Vector3 pos, int side)
		{
			GameObject go = new GameObject("char");
			go.transform.position = pos;
			GameChar c = go.AddComponent<GameChar>();
			c.SetCharOwner(new TestOwner());
			c.Init();
			GameCharCustom.GameChar_InitCoreControl(type, c);
			c.GetFightCtrl().SetSide(side);
			return c;
		}

		static void Near(Vector3 expected, Vector3 actual, float tol)
		{
			Assert.True((expected - actual).magnitude <= tol, "expected " + expected + ", got " + actual);
		}

		// An order goes through the operation controller to the core and the move controller;
		// an order given while frozen by a hit waits and is carried out after the freeze.
		[Fact]
		public void MoveOrderWalksThereAndWaitsOutAFreeze()
		{
			Host.Reset();
			GameChar c = NewChar(GameCharCustom.enumCharCustomType.CharCustomType_ARPG_AI, Vector3.zero, 1);
			GameChar e = NewChar(GameCharCustom.enumCharCustomType.CharCustomType_RRPG, new Vector3(0, 0, 50), 2);
			c.GetCoreCtrl().ReqMoveTo(new Vector3(2, 0, 0));
			Host.RunSeconds(1.2f);
			Near(new Vector3(2, 0, 0), c.transform.position, 0.01f);
			Assert.False(c.GetMoveCtrl().IsMoving());

			c.GetFightCtrl().BeAttack(e.GetFightCtrl());
			Assert.True(c.GetStateCtrl().IsState(enumCharState.CharState_BeAttackFreeze));
			c.GetCoreCtrl().ReqMoveTo(new Vector3(2, 0, 1));
			Host.RunSeconds(0.4f);
			Near(new Vector3(2, 0, 0), c.transform.position, 0.01f);
			Host.RunSeconds(1.0f);
			Assert.False(c.GetStateCtrl().IsState(enumCharState.CharState_BeAttackFreeze));
			Near(new Vector3(2, 0, 1), c.transform.position, 0.01f);
		}

		// Paths with a repeated point or starting where the character stands, a jump of time 0, and
		// the walking speed after the jump.
		[Fact]
		public void PathsAndJumpsKeepPositionAndWalkSpeedSound()
		{
			Host.Reset();
			GameChar c = NewChar(GameCharCustom.enumCharCustomType.CharCustomType_RRPG, Vector3.zero, 1);
			MoveController mc = c.GetMoveCtrl();
			mc.MoveToTarList(new Vector3[] { Vector3.zero, new Vector3(2, 0, 0), new Vector3(2, 0, 0), new Vector3(4, 0, 0) });
			Host.RunSeconds(0.5f);
			Near(new Vector3(4, 0, 0), c.transform.position, 0.001f);
			Assert.False(mc.IsMoving());

			// A jump of time 0 takes 0.1 s: 4 units at 40 a second, 0.8 a frame.
			mc.JumpTo(new Vector3(8, 0, 0), 0f, 0f);
			Host.RunFrames(1);
			Assert.InRange(c.transform.position.x, 4.79f, 4.81f);
			Host.RunSeconds(0.3f);
			Near(new Vector3(8, 0, 0), c.transform.position, 0.001f);

			// The round character walks at 16 units a second: 0.32 a frame, not the jump's 40.
			mc.MoveTo(new Vector3(20, 0, 0));
			Host.RunFrames(1);
			Assert.InRange(c.transform.position.x - 8f, 0.31f, 0.33f);
		}

		// Around a target with no CharacterController: the move ends at the new angle.
		[Fact]
		public void AroundMoveEndsAtTheNewAngle()
		{
			Host.Reset();
			GameChar c = NewChar(GameCharCustom.enumCharCustomType.CharCustomType_RRPG, new Vector3(3, 0, 0), 1);
			GameChar t = NewChar(GameCharCustom.enumCharCustomType.CharCustomType_RRPG, Vector3.zero, 2);
			c.GetMoveCtrl().MoveAroundTarget(t, 0f, Mathf.PI / 2);
			Host.RunSeconds(1.5f);
			Assert.False(c.GetMoveCtrl().IsMoving());
			// A quarter turn from +x toward +z, within one frame's step (1.8 degrees).
			Near(new Vector3(0, 0, 3), c.transform.position, 0.1f);
		}

		// A hit takes HP, reports it and freezes for 0.5 s; a deadly hit reports the death to
		// the world and the owner. The role starts at 1000 of 1000.
		[Fact]
		public void HitsTakeHpAndDeathIsReported()
		{
			Host.Reset();
			GameChar c = NewChar(GameCharCustom.enumCharCustomType.CharCustomType_ARPG_AI, Vector3.zero, 1);
			GameChar e = NewChar(GameCharCustom.enumCharCustomType.CharCustomType_RRPG, new Vector3(0, 0, 50), 2);
			List<string> hp = new List<string>();
			c.eventd.addEventListener("OnHPChanged", delegate(HEvent ev)
			{
				HEventWithParams p = (HEventWithParams)ev;
				hp.Add(p.paras[0] + "/" + p.paras[1]);
			});
			int deadEvents = 0;
			System.Action<HEvent> onDead = delegate(HEvent ev) { deadEvents++; };
			GlobalEvents.It.events.addEventListener("OnCharDead", onDead);

			Assert.Equal(30, c.GetFightCtrl().BeAttack(e.GetFightCtrl()));
			Assert.Equal(70, c.GetFightCtrl().GetHP());
			Assert.True(c.GetStateCtrl().IsState(enumCharState.CharState_BeAttackFreeze));
			Host.RunSeconds(0.6f);
			Assert.False(c.GetStateCtrl().IsState(enumCharState.CharState_BeAttackFreeze));

			e.GetFightCtrl().SetAttack(100);
			c.GetFightCtrl().BeAttack(e.GetFightCtrl());
			GlobalEvents.It.events.removeEventListener("OnCharDead", onDead);
			Assert.True(c.GetFightCtrl().IsDead());
			Assert.Equal(new string[] { "70/100", "0/100" }, hp.ToArray());
			Assert.Equal(1, deadEvents);
			Assert.Equal(1, ((TestOwner)c.GetCharOwner()).deaths);
			Assert.True(c.GetMoveCtrl().IsCanNotMove());

			GameChar role = NewChar(GameCharCustom.enumCharCustomType.CharCustomType_ARPG_Role, Vector3.zero, 1);
			role.GetFightCtrl().OffsetHP(-10);
			Assert.Equal(990, role.GetFightCtrl().GetHP());
			Assert.Equal(1000, role.GetFightCtrl().GetHPMax());
		}

		// The idle AI finds the enemy, watches it and, as its speciality decides, traces it
		// into attack range.
		[Fact]
		public void ArpgAiFindsWatchesAndTracesAnEnemy()
		{
			Host.Reset();
			GameChar c = NewChar(GameCharCustom.enumCharCustomType.CharCustomType_ARPG_AI, Vector3.zero, 1);
			GameChar e = NewChar(GameCharCustom.enumCharCustomType.CharCustomType_RRPG, new Vector3(6, 0, 0), 2);
			AICoreControl core = (AICoreControl)c.GetCoreCtrl();
			core.GetSpeciality().WatchToWalkAround = 0f;
			core.GetSpeciality().WatchToTraceFactor = 100f;
			Host.RunSeconds(1.1f);
			Assert.Same(e, core.GetAttackTarget());
			Near(Vector3.zero, c.transform.position, 0.001f);
			// The first decision comes 3 s into the watch; 3 units at 2 a second take 1.5 s.
			Host.RunSeconds(5f);
			Assert.False(c.GetMoveCtrl().IsMoving());
			Assert.InRange((e.transform.position - c.transform.position).magnitude, 2.9f, 3.01f);
		}

		// Idle wanders head to both sides on x and z.
		[Fact]
		public void IdleWandersSpreadOnBothSides()
		{
			Host.Reset();
			GameChar c = NewChar(GameCharCustom.enumCharCustomType.CharCustomType_ARPG_AI, Vector3.zero, 1);
			AICoreControl core = (AICoreControl)c.GetCoreCtrl();
			int negX = 0, posX = 0, negZ = 0, posZ = 0;
			for (int i = 0; i < 40; i++)
			{
				Vector3 before = c.transform.position;
				core.ChangeState(AIState.enumAIState.AIState_IdleMove);
				Host.RunFrames(1);
				Vector3 d = c.transform.position - before;
				negX += d.x < 0 ? 1 : 0;
				posX += d.x > 0 ? 1 : 0;
				negZ += d.z < 0 ? 1 : 0;
				posZ += d.z > 0 ? 1 : 0;
				core.ChangeState(AIState.enumAIState.AIState_Idle);
			}
			Assert.True(negX > 0 && posX > 0 && negZ > 0 && posZ > 0, negX + " " + posX + " " + negZ + " " + posZ);
		}

		// ChangeToAICore sets the AI core; a character from the char prefab follows through its
		// NavMeshAgent; a follow ended by an order leaves the character able to move.
		[Fact]
		public void FollowEndedLeavesTheCharacterAbleToMove()
		{
			Host.Reset();
			GameChar c = NewChar(GameCharCustom.enumCharCustomType.CharCustomType_RRPG, Vector3.zero, 1);
			GameChar t = NewChar(GameCharCustom.enumCharCustomType.CharCustomType_RRPG, new Vector3(0, 0, 5), 1);
			GameChar f = CharCreateUtil.CreateChar(new Vector3(0, 0, 11), GameCharCustom.enumCharCustomType.CharCustomType_RRPG).GetComponent<GameChar>();
			f.ChangeToAICore();
			f.FollowTarget(t.transform);
			c.ChangeToAICore();
			Assert.IsType<AICoreControl>(c.GetCoreCtrl());
			c.FollowTarget(t.transform);
			Host.RunFrames(2);
			c.GetCoreCtrl().MoveTo(new Vector3(1, 0, 0));
			Host.RunSeconds(0.5f);
			Near(new Vector3(1, 0, 0), c.transform.position, 0.001f);
			Assert.False(c.GetMoveCtrl().IsMoving());
			Host.RunSeconds(1.5f);
			Assert.InRange(f.transform.position.z - 5f, 3.9f, 4.1f);
		}

		// An attack order queued behind a round start runs at once: the fighter walks to melee
		// range, strikes the target (skill 1) and not a bystander, jumps back to its battle position
		// and waits again.
		[Fact]
		public void RoundAttackOrderRunsBehindARoundStartAndJumpsBack()
		{
			Host.Reset();
			SkillController.SetSkillFactory(SkillFactory.Instance);
			GameChar c = NewChar(GameCharCustom.enumCharCustomType.CharCustomType_RRPG, Vector3.zero, 1);
			GameChar t = NewChar(GameCharCustom.enumCharCustomType.CharCustomType_RRPG_AI, new Vector3(0, 0, 4), 2);
			GameChar bystander = NewChar(GameCharCustom.enumCharCustomType.CharCustomType_RRPG_AI, new Vector3(0, 0, -1.5f), 2);
			RoundAICoreControl core = (RoundAICoreControl)c.GetCoreCtrl();
			core.Cmd_BeginRound();
			core.Cmd_Attack(1, t);
			Assert.True(core.IsState(AIState.enumAIState.RAIState_MeleeTraceTarget));
			Assert.False(core.HasNewOP());
			core.Cmd_RoundEnd();
			Host.RunSeconds(0.5f);
			Assert.True(c.transform.position.z > 2f);
			Host.RunSeconds(1.5f);
			Assert.True(t.GetFightCtrl().GetHP() < 100);
			Assert.Equal(100, bystander.GetFightCtrl().GetHP());
			Near(Vector3.zero, c.transform.position, 0.001f);
			Assert.True(core.IsState(AIState.enumAIState.RAIState_Idle));

			// A chase state entered again times out afresh, not on its first frame.
			core.AttackTarget(t.gameObject);
			AIState chase = AIState.CreateAIState(core, AIState.enumAIState.RAIState_MeleeTraceTarget);
			for (int i = 0; i < 2; i++)
			{
				chase.OnEnter();
				chase.Update();
				Assert.True(core.IsState(AIState.enumAIState.RAIState_Idle));
				for (int f = 0; f < 50; f++)
				{
					chase.Update();
				}
				Assert.True(core.IsState(AIState.enumAIState.RAIState_MeleeAttackTarget));
				core.ChangeState(AIState.enumAIState.RAIState_Idle);
			}
		}

		// A round character hit in combat-wait loses HP, leaves the freeze and obeys a move order.
		[Fact]
		public void RoundCharacterHitInCombatWaitLosesHpAndGoesOn()
		{
			Host.Reset();
			GameChar c = NewChar(GameCharCustom.enumCharCustomType.CharCustomType_RRPG, Vector3.zero, 1);
			GameChar t = NewChar(GameCharCustom.enumCharCustomType.CharCustomType_RRPG_AI, new Vector3(0, 0, 5), 2);
			RoundAICoreControl core = (RoundAICoreControl)c.GetCoreCtrl();
			core.SetCombatState(AIState.enumAIState.RAIState_CombatWait);
			core.AttackTarget(t.gameObject);
			Assert.True(core.IsState(AIState.enumAIState.RAIState_CombatWait));

			c.GetFightCtrl().BeAttack(t.GetFightCtrl());
			Assert.Equal(70, c.GetFightCtrl().GetHP());
			Host.RunSeconds(0.6f);
			Assert.True(core.IsState(AIState.enumAIState.RAIState_CombatWait));

			core.ReqMoveTo(new Vector3(-2, 0, 0));
			Host.RunSeconds(0.5f);
			Near(new Vector3(-2, 0, 0), c.transform.position, 0.001f);
			Assert.True(core.IsState(AIState.enumAIState.RAIState_Idle));
		}

		// Stepping around the target in combat-wait keeps to the enemy-forward angle (-90 degrees).
		[Fact]
		public void RoundCombatWaitStepsAroundToTheForwardAngle()
		{
			Host.Reset();
			GameCharCfg.SetEnemyForwardAngel(-Mathf.PI / 2);
			GameChar c = NewChar(GameCharCustom.enumCharCustomType.CharCustomType_RRPG, new Vector3(3, 0, 0), 1);
			GameChar t = NewChar(GameCharCustom.enumCharCustomType.CharCustomType_RRPG_AI, Vector3.zero, 2);
			RoundAICoreControl core = (RoundAICoreControl)c.GetCoreCtrl();
			core.SetCombatState(AIState.enumAIState.RAIState_CombatWait);
			core.AttackTarget(t.gameObject);
			// A 30% chance each second to step: after 40 s one step has come all but surely.
			Host.RunSeconds(40f);
			Near(new Vector3(0, 0, -3), c.transform.position, 0.2f);
		}
	}
}
