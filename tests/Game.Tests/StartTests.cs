/*
 * Checks game start-up, the state manager and character creation. The first test builds the App,
 * CommonTaskDriver and camera objects and runs one frame. It then follows the battle that start-up
 * creates: a role and two AI enemies, one of which traces the role into range and hits it. The
 * second test drives StateManager with the local View and Creator to check the view cache, back
 * navigation and async switching. The third test checks the core, side, tag and position that
 * CharCreateUtil gives each character type.
 */
using System.Collections.Generic;
using UnityEngine;
using VeldaVel.Base.AI;
using VeldaVel.Manager;
using VeldaVel.MyCamera;
using VeldaVel.Res;
using VeldaVel.States;
using VeldaVel.Struct;
using VeldaVel.Util;
using Xunit;

namespace Game.Tests
{
	public class StartTests
	{
		[Fact]
		public void StartEntersBattleAndAnEnemyTracesTheRole()
		{
			Host.Reset();
			// What the example builds: Unity's part.
			new GameObject("Anchor");
			GameObject app = new GameObject("App");
			app.AddComponent<AppComponent>();
			app.AddComponent<CommonTaskDriver>();
			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.AddComponent<AudioListener>();
			// One frame is enough for start-up to enter BattleStateView and to register the tagged
			// camera as CameraMgr's main camera.
			Host.RunFrames(1);

			Assert.IsType<BattleStateView>(StateManager.Instance.currentState);
			Assert.Same(cam.GetComponent<Camera>(), Singleton<CameraMgr>.It.GetMainCamera());
			GameChar role = null;
			List<GameChar> enemies = new List<GameChar>();
			// Characters are found through the GameChar tag, which the creation test below shows
			// CharCreateUtil sets.
			foreach (GameObject go in GameObject.FindGameObjectsWithTag("GameChar"))
			{
				GameChar c = go.GetComponent<GameChar>();
				Assert.NotNull(c.GetCharOwner());
				Assert.NotNull(c.GetModel());
				if (c.GetCoreCtrl() is RoleCoreControl)
				{
					role = c;
				}
				else
				{
					Assert.IsType<AICoreControl>(c.GetCoreCtrl());
					enemies.Add(c);
				}
			}
			Assert.NotNull(role);
			Assert.Equal(2, enemies.Count);
			// The role stands at the battle position that its owner reports.
			Assert.Equal(role.transform.position, role.GetCharOwner().GetCharBattlePos());

			// The enemies find the role within a second, watch it, then trace it into attack range.
			GameChar tracer = null;
			// Up to 80 half-second steps, so 40 s of game time, waiting until an enemy has the
			// role as its attack target and also in attack range.
			for (int i = 0; i < 80 && tracer == null; i++)
			{
				Host.RunSeconds(0.5f);
				foreach (GameChar e in enemies)
				{
					AICoreControl ai = (AICoreControl)e.GetCoreCtrl();
					if (ai.GetAttackTarget() == role && ai.IsInAttackRange(role))
					{
						tracer = e;
					}
				}
			}
			Assert.NotNull(tracer);
			// The tracer is no longer at its own battle position, so it moved to reach the role.
			Assert.NotEqual(tracer.GetCharOwner().GetCharBattlePos(), tracer.transform.position);

			// In range it attacks with skill 0, whose circle hit takes HP off the role.
			int hp = role.GetFightCtrl().GetHP();
			// Up to 40 more half-second steps, waiting for the first HP the role loses to skill 0.
			for (int i = 0; i < 40 && role.GetFightCtrl().GetHP() == hp; i++)
			{
				Host.RunSeconds(0.5f);
			}
			Assert.True(role.GetFightCtrl().GetHP() < hp);

			// A single-target hit of the tracer lands on its target, the role.
			hp = role.GetFightCtrl().GetHP();
			// OnSkillHit(0) applies one single-target hit at once, with no frame run, and the role
			// loses exactly the tracer's attack value.
			tracer.GetCharOwner().OnSkillHit(0);
			Assert.Equal(hp - tracer.GetFightCtrl().GetAttack(), role.GetFightCtrl().GetHP());
		}

		/// <summary>
		/// enter keeps only the latest data and counts its calls, and the cache assertions read
		/// both.
		/// </summary>
		class View : BaseStateView
		{
			public string type;
			public string backType = "";
			public object data;
			public int entered;

			public override string getType()
			{
				return type;
			}

			public override string getBackType()
			{
				return backType;
			}

			public override void enter(BaseStateView prev, object d)
			{
				entered++;
				data = d;
			}
		}

		class Creator : IStateCreator
		{
			public List<string> asked = new List<string>();
			public CallBackDelegate pending;

			/// <summary>
			/// Records every requested type. "later" and "unknown" get null here, so the manager
			/// falls back to createAsync for them. Only b has a back type, which is a.
			/// </summary>
			public BaseStateView create(string type)
			{
				asked.Add(type);
				if (type == "later" || type == "unknown")
				{
					return null;
				}
				View v = new View();
				v.type = type;
				v.backType = type == "b" ? "a" : "";
				return v;
			}

			/// <summary>
			/// For "later" the callback is kept for the test to call later; any other type is
			/// answered with null at once.
			/// </summary>
			public void createAsync(string type, CallBackDelegate callback)
			{
				if (type == "later")
				{
					pending = callback;
				}
				else
				{
					callback(null);
				}
			}
		}

		[Fact]
		public void StatesSwitchThroughCreatorCacheAndBack()
		{
			Host.Reset();
			StateManager sm = StateManager.Instance;
			Creator creator = new Creator();
			sm.setup(new GameObject("root"), creator);

			// The data passed to setState arrives in the view's enter.
			sm.setState("a", "first");
			View a = (View)sm.currentState;
			Assert.Equal("a", sm.currentStateType);
			Assert.Equal("first", a.data);
			sm.setState("b", null);
			Assert.Equal("b", sm.currentStateType);

			// A cached view switches at once, without the creator, and receives the new data.
			sm.setState("a", "again");
			Assert.Same(a, sm.currentState);
			Assert.Equal("again", a.data);
			Assert.Equal(2, a.entered);
			Assert.Equal(new[] { "a", "b" }, creator.asked.ToArray());

			// back follows getBackType: b goes back to a, a (empty back type) stays.
			sm.setState("b", null);
			sm.back();
			Assert.Same(a, sm.currentState);
			sm.back();
			Assert.Same(a, sm.currentState);

			// An unknown type goes through the creator; an async result switches when it arrives.
			sm.setState("unknown", null);
			// Both create and createAsync answered null for "unknown", so a stays the current
			// state.
			Assert.Same(a, sm.currentState);
			sm.setState("later", null);
			// "later" is now pending, and a stays current until the held callback receives a view.
			Assert.Same(a, sm.currentState);
			View later = new View();
			later.type = "later";
			creator.pending(later);
			Assert.Same(later, sm.currentState);

			// The game's own creator also returns null for a type it does not know.
			Assert.Null(new GameStateCreator().create("unknown"));
		}

		/// <summary>
		/// Only the ARPG role gets side 0. Every other type is on side 1, and both RRPG types get a
		/// round AI core.
		/// </summary>
		[Theory]
		[InlineData(GameCharCustom.enumCharCustomType.CharCustomType_ARPG_Role, typeof(RoleCoreControl), 0)]
		[InlineData(GameCharCustom.enumCharCustomType.CharCustomType_ARPG_AI, typeof(AICoreControl), 1)]
		[InlineData(GameCharCustom.enumCharCustomType.CharCustomType_RRPG, typeof(RoundAICoreControl), 1)]
		[InlineData(GameCharCustom.enumCharCustomType.CharCustomType_RRPG_AI, typeof(RoundAICoreControl), 1)]
		public void CreatedCharGetsTheCoreOfItsType(GameCharCustom.enumCharCustomType t, System.Type core, int side)
		{
			Host.Reset();
			Transform tran = CharCreateUtil.CreateChar(new Vector3(1f, 0f, 2f), t);
			GameChar c = tran.GetComponent<GameChar>();
			// Every created character gets a positive instance id and the GameChar tag that the
			// start test uses to find characters.
			Assert.True(c.nInstantID > 0);
			Assert.Equal("GameChar", c.gameObject.tag);
			Assert.IsType(core, c.GetCoreCtrl());
			Assert.NotNull(c.GetCoreCtrl().GetSpeciality());
			Assert.Equal(side, c.GetFightCtrl().GetSide());
			Assert.Equal(new Vector3(1f, 0f, 2f), tran.position);
		}
	}
}
