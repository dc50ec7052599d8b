/*
 * Runs skills through a character's skill controller and checks their timing, the damage they do
 * and what the character owner is told. Begin resets the host and installs SkillFactory.Instance
 * as the controller's factory, so every test does this before starting a skill. MakeChar builds a
 * bare GameChar with a CharacterTests.TestOwner, an empty core and a side. The tests therefore
 * read damage from HP, state from the state controller, and reports from the owner's posted and
 * hits lists. Skills 0 and 1 come from the factory's data, while the throw test builds its skill
 * by hand from the object pool.
 */
using Game.CharState;
using UnityEngine;
using VeldaVel.Res;
using VeldaVel.Skill;
using VeldaVel.Struct;
using VeldaVel.Util;
using Xunit;

namespace Game.Tests
{
	public class SkillTests
	{
		static GameChar MakeChar(Vector3 pos, int side)
		{
			GameObject obj = new GameObject("char");
			obj.transform.position = pos;
			GameChar c = obj.AddComponent<GameChar>();
			c.SetCharOwner(new CharacterTests.TestOwner());
			c.Init();
			c.ChangeToEmptyCore();
			c.GetFightCtrl().SetSide(side);
			return c;
		}

		static void Begin()
		{
			Host.Reset();
			SkillController.SetSkillFactory(SkillFactory.Instance);
		}

		[Fact]
		public void DataSkillRunsItsActionsInDelayOrderAndEnds()
		{
			Begin();
			GameChar caster = MakeChar(Vector3.zero, 1);
			CharacterTests.TestOwner owner = (CharacterTests.TestOwner)caster.GetCharOwner();
			GameChar enemy = MakeChar(new Vector3(0, 0, 1.5f), 0);

			// CreateSkill takes the skill id and the target in an object array; this skill is only
			// inspected and cleaned up, never added to the controller.
			Skill skill = SkillFactory.Instance.CreateSkill(caster.GetSkillCtrl(), new object[] { 1, enemy });
			Assert.Equal(1, skill.GetSkillID());
			Assert.Same(enemy, skill.castTarget);
			Assert.Equal(3, skill.GetActionQueuedCount());
			Assert.IsType<SkillAction_SetState>(skill.GetActionQueued(0));
			Assert.IsType<SkillAction_DoAction>(skill.GetActionQueued(1));
			Assert.IsType<SkillAction_DoHit>(skill.GetActionQueued(2));
			skill.Cleanup();

			// As the round AI's melee state starts it.
			caster.GetSkillCtrl().WF_StartSkill(1, enemy);
			// After one frame the set-state action has already put the caster in CanNotMove, but
			// the hit has not landed, so HP is still 100.
			Host.RunFrames(1);
			Assert.True(caster.GetStateCtrl().IsState(enumCharState.CharState_CanNotMove));
			Assert.Equal(100, enemy.GetFightCtrl().GetHP());

			// By about 0.3 s the hit has taken 30 HP, but the skill is still running and nothing
			// has been posted yet.
			Host.RunSeconds(0.3f);
			Assert.Equal(70, enemy.GetFightCtrl().GetHP());
			Assert.True(caster.GetSkillCtrl().IsDoingSkill());
			Assert.Empty(owner.posted);

			// After 0.4 s more the skill has ended: CanNotMove is cleared and the owner has been
			// posted skill id 1 exactly once.
			Host.RunSeconds(0.4f);
			Assert.False(caster.GetSkillCtrl().IsDoingSkill());
			Assert.False(caster.GetStateCtrl().IsState(enumCharState.CharState_CanNotMove));
			Assert.Equal(new object[] { 1 }, owner.posted.ToArray());
		}

		[Fact]
		public void CircleHitAppliesRadiusAndAngleToEnemiesOnly()
		{
			Begin();
			GameChar caster = MakeChar(Vector3.zero, 1);
			// Skill 0's circle is centred 0.5 ahead with radius 2.5. Inside at 2.8 is 2.3 from the
			// centre and outside at 3.2 is 2.7. Behind at −1 is only 1.5 from the centre, but it
			// lies outside the front half.
			GameChar inside = MakeChar(new Vector3(0, 0, 2.8f), 0);
			GameChar outside = MakeChar(new Vector3(0, 0, 3.2f), 0);
			GameChar behind = MakeChar(new Vector3(0, 0, -1f), 0);
			// The ally is about 0.71 from the centre and in front, so only its side keeps it from
			// being hit.
			GameChar ally = MakeChar(new Vector3(0.5f, 0, 1f), 1);

			// Skill 0: centre 0.5 ahead, radius 2.5, the front half circle.
			caster.GetSkillCtrl().StartSkill(0);
			Host.RunSeconds(1f);

			Assert.Equal(70, inside.GetFightCtrl().GetHP());
			Assert.Equal(100, outside.GetFightCtrl().GetHP());
			Assert.Equal(100, behind.GetFightCtrl().GetHP());
			Assert.Equal(100, ally.GetFightCtrl().GetHP());
		}

		[Fact]
		public void UnknownIdStartsNothingAndServerSkillsComeFromTheData()
		{
			Begin();
			GameChar caster = MakeChar(Vector3.zero, 1);
			// Id 99 has no data, and neither has the string id "none", so neither call starts a
			// skill.
			caster.GetSkillCtrl().StartSkill(99);
			caster.GetSkillCtrl().WF_StartSkill("none", null);
			Assert.False(caster.GetSkillCtrl().IsDoingSkill());
			// An empty argument array carries no skill id, and CreateSkill returns null for it
			// rather than throwing.
			Assert.Null(SkillFactory.Instance.CreateSkill(caster.GetSkillCtrl(), new object[0]));
			Assert.Null(SkillFactory.Instance.CreateServerSkillPrefire(99));
			Assert.Null(SkillFactory.Instance.CreateServerSkillNoPrefire(99));

			Skill prefire = SkillFactory.Instance.CreateServerSkillPrefire(0);
			SkillAction_SPrefire pf = Assert.IsType<SkillAction_SPrefire>(prefire.GetActionQueued(0));
			Assert.Equal("attack", pf.m_strAnim);
			// Skill 0's server prefire action carries the attack clip, a 0.6 s duration and a 0.3
			// s prefire time, compared to three decimals.
			Assert.Equal(0.6f, pf.m_fDuration, 3);
			Assert.Equal(0.3f, pf.m_fPrefireTime, 3);

			Skill noPrefire = SkillFactory.Instance.CreateServerSkillNoPrefire(0);
			SkillAction_SHitNoPrefire np = Assert.IsType<SkillAction_SHitNoPrefire>(noPrefire.GetActionQueued(0));
			Assert.Equal("attack", np.m_strAnim);

			// CreateServerSkillActionHit both builds the 0.3 s hit and appends it to noPrefire, as
			// that skill's second queued action.
			SkillAction_SHit hit = SkillFactory.Instance.CreateServerSkillActionHit(noPrefire, 0);
			Assert.Equal(0.3f, hit.m_fDelay, 3);
			Assert.Same(hit, noPrefire.GetActionQueued(1));
			prefire.Cleanup();

			// Run by the caster, the no-prefire skill reports its id when it ends.
			caster.GetSkillCtrl().AddSkill(noPrefire);
			Host.RunSeconds(1f);
			Assert.Equal(new object[] { 0 }, ((CharacterTests.TestOwner)caster.GetCharOwner()).posted.ToArray());
		}

		// A throw that is the skill's last action still reports its hit when the fly effect lands.
		[Fact]
		public void ThrowAsTheLastActionStillLandsItsHit()
		{
			Begin();
			GameChar caster = MakeChar(Vector3.zero, 1);
			GameChar enemy = MakeChar(new Vector3(0, 0, 4f), 0);
			new GameObject("app").AddComponent<CommonTaskDriver>();
			// The skill comes from the shared SimpleObjectPool and gets its Init and id 7 by hand;
			// the throw is its only action, and so also its last one.
			Skill skill = Singleton<SimpleObjectPool>.It.Create<Skill>();
			skill.Init();
			skill.SetSkillID(7);
			SkillAction_Throw toss = SkillUtil.CreateSkillAction<SkillAction_Throw>();
			toss.cTarget = enemy;
			skill.AddAction(toss);
			caster.GetSkillCtrl().AddSkill(skill);
			Host.RunSeconds(1f);
			Assert.False(caster.GetSkillCtrl().IsDoingSkill());
			// Within the second, the skill has ended and the hit for id 7 has reached the owner's
			// hits list, not the posted list.
			Assert.Equal(new object[] { 7 }, ((CharacterTests.TestOwner)caster.GetCharOwner()).hits.ToArray());
		}

		[Fact]
		public void BrokenSkillEndsItsActionsWithoutPostSkill()
		{
			Begin();
			GameChar caster = MakeChar(Vector3.zero, 1);
			CharacterTests.TestOwner owner = (CharacterTests.TestOwner)caster.GetCharOwner();
			GameChar enemy = MakeChar(new Vector3(0, 0, 1f), 0);

			caster.GetSkillCtrl().WF_StartSkill(1, enemy);
			Host.RunSeconds(0.1f);
			Assert.True(caster.GetStateCtrl().IsState(enumCharState.CharState_CanNotMove));
			// Stop comes 0.1 s in, before the hit lands at about 0.3 s. The state clears at once,
			// the hit never lands during the next second, and nothing is posted.
			caster.GetSkillCtrl().Stop();

			Assert.False(caster.GetStateCtrl().IsState(enumCharState.CharState_CanNotMove));
			Assert.False(caster.GetSkillCtrl().IsDoingSkill());
			Host.RunSeconds(1f);
			Assert.Equal(100, enemy.GetFightCtrl().GetHP());
			Assert.Empty(owner.posted);
		}
	}
}
