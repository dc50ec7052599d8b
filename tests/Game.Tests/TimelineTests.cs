/*
 * Checks SAnimConfig timelines: parsing from XML strings, saving and reloading, skipping unknown
 * events, and playback. Playback is tested on a character's animation controller, on the scene
 * controller and on a SACGameChar. Load parses a string into a new config. MakeMonster builds a
 * GameChar whose child model holds empty clips under the given names, bound under the model name
 * monster, so PlayAnim picks up that model's timeline for a clip. Time moves only through Host, so
 * the scene and SACGameChar tests call their player's Update after each frame.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Game.CharState;
using UnityEngine;
using VeldaVel.Anim;
using VeldaVel.Scene;
using VeldaVel.TEvent;
using Xunit;

namespace Game.Tests
{
	public class TimelineTests
	{
		static SAnimConfig Load(string xml)
		{
			SAnimConfig cfg = new SAnimConfig();
			cfg.LoadFromString(xml);
			return cfg;
		}

		static GameChar MakeMonster(params string[] clips)
		{
			GameChar c = new GameObject("char").AddComponent<GameChar>();
			c.Init();
			GameObject model = new GameObject("model");
			Animation anim = model.AddComponent<Animation>();
			foreach (string clip in clips)
			{
				anim.AddClip(new AnimationClip(), clip);
			}
			model.transform.parent = c.transform;
			c.ChangeModel(model.transform, "monster");
			return c;
		}

		[Fact]
		public void TimelineSavesAndReloadsEqual()
		{
			CultureInfo culture = CultureInfo.CurrentCulture;
			// Invariant culture makes decimals save and parse with a point, so the saved text
			// matches in any locale; the old culture is put back in finally.
			CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
			string first = Path.GetTempFileName();
			string second = Path.GetTempFileName();
			try
			{
				// The XML holds a comment, which does not become an event, plus events carrying
				// strings, floats, vectors, ints, bools and no attributes at all.
				SAnimConfig a = Load("<root totaltime=\"1.5\">"
					+ "<frame time=\"0\"><playanim anim=\"attack\" time=\"0.5\"/><!-- c --><note note=\"n\"/></frame>"
					+ "<frame time=\"0.25\"><scharcameralookat camera=\"main\" target=\"hero\" lookat=\"Bip01\" dist=\"4.5\" offset=\"0,1.5,0\" euler=\"10,20,0\"/>"
					+ "<timescale scale=\"0.5\"/></frame>"
					+ "<frame time=\"0.75\"><startcoolpose mode=\"2\"/><chareffectlayerinherit inherit=\"False\"/><closecoolpose/>"
					+ "<playsound sound=\"hit\" volume=\"0.8\"/></frame></root>");
				a.SaveXml(first);
				SAnimConfig b = new SAnimConfig();
				b.LoadFromXml(first);
				b.SaveXml(second);

				// Saving what was loaded from the first save gives identical text, so saving and
				// loading round-trip every event used here.
				Assert.Equal(File.ReadAllText(first), File.ReadAllText(second));
				Assert.Equal(1.5f, b.fTotalTime, 4);
				Assert.Equal(3, b.frames.Count);
				Assert.Equal(0.25f, b.frames[1].fTime, 4);
				Assert.Equal(2, b.frames[0].events.Count);
				TEventSCharCameraLookAt look = (TEventSCharCameraLookAt)b.frames[1].events[0];
				Assert.Equal("hero", look.gamechar);
				Assert.Equal(4.5f, look.fDist, 4);
				// offset "0,1.5,0" is read as a comma-separated vector, so its y is 1.5.
				Assert.Equal(1.5f, look.vOffset.y, 4);
				Assert.Equal(20f, look.vEuler.y, 4);
				Assert.Equal(0.5f, ((TEventTimeScale)b.frames[1].events[1]).fScale, 4);
				Assert.Equal(2, ((TEventStartCoolPose)b.frames[2].events[0]).mode);
				Assert.False(((TEventCharEffectLayerInherit)b.frames[2].events[1]).bInherit);
				// closecoolpose carries no attributes, so it is checked by its type name alone.
				Assert.Equal("closecoolpose", b.frames[2].events[2].GetTypeName());
				Assert.Equal(0.8f, ((TEventPlaySound)b.frames[2].events[3]).volume, 4);
			}
			finally
			{
				CultureInfo.CurrentCulture = culture;
				File.Delete(first);
				File.Delete(second);
			}
		}

		[Fact]
		public void UnknownEventIsSkippedWithTheLog()
		{
			StringWriter log = new StringWriter();
			TextWriter console = Console.Out;
			// Console output is captured because the skipped event is reported there.
			Console.SetOut(log);
			SAnimConfig cfg;
			try
			{
				cfg = Load("<root totaltime=\"1\"><frame time=\"0\"><nosuchevent a=\"1\"/><note note=\"n\"/></frame></root>");
			}
			finally
			{
				Console.SetOut(console);
			}
			// The unknown element is dropped and the note after it still loads, so one bad event
			// does not end the frame.
			Assert.Single(cfg.frames[0].events);
			Assert.Equal("note", cfg.frames[0].events[0].GetTypeName());
			Assert.Contains("can not find event:nosuchevent", log.ToString());
		}

		[Fact]
		public void MonsterAttackTimelineFiresEachFrameAtItsTime()
		{
			Host.Reset();
			// The monster model has a timeline for attack, while hurt, used in the next tests, has
			// none.
			GameChar c = MakeMonster("standby", "attack");
			// AllocEffectID hands out one id now, so the attack's effect is expected to get the
			// next id.
			int nextEffect = c.GetEffectCtrl().AllocEffectID() + 1;
			c.GetAnimCtrl().PlayAnim("attack");

			// models/monster/attack: the clip at 0, the effect (and sound) at 0.4, over at 1.
			Assert.True(c.GetAnimation().IsPlaying("attack"));
			// At 0.3 s the effect, due at 0.4 s, has not appeared; by 0.5 s it exists and the
			// action is still playing.
			Host.RunSeconds(0.3f);
			Assert.Null(c.GetEffectCtrl().FindOnceEffect(nextEffect));
			Host.RunSeconds(0.2f);
			Assert.NotNull(c.GetEffectCtrl().FindOnceEffect(nextEffect));
			Assert.True(c.GetAnimCtrl().IsActionPlaying());
			// 0.6 s more reaches 1.1 s, past the timeline's end at 1, and the character is back in
			// standby.
			Host.RunSeconds(0.6f);
			Assert.False(c.GetAnimCtrl().IsActionPlaying());
			Assert.True(c.GetAnimation().IsPlaying("standby"));
		}

		[Fact]
		public void MissingTimelineFallsBackToTheClip()
		{
			Host.Reset();
			// Without a timeline for hurt, the action still plays and has ended by 1.1 s.
			GameChar c = MakeMonster("standby", "hurt");
			c.GetAnimCtrl().PlayAnim("hurt");
			Assert.True(c.GetAnimation().IsPlaying("hurt"));
			Assert.True(c.GetAnimCtrl().IsActionPlaying());
			Host.RunSeconds(1.1f);
			Assert.False(c.GetAnimCtrl().IsActionPlaying());
		}

		[Fact]
		public void FrozenClipPausesAndResumes()
		{
			Host.Reset();
			GameChar c = MakeMonster("standby", "hurt");
			Animation anim = c.GetAnimation();
			c.GetAnimCtrl().PlayAnim("hurt");
			// Five frames advance the clip before the freeze. The freeze holds its time through
			// five more, and the five after unfreezing add 0.1 s, which is 0.02 s a frame.
			Host.RunFrames(5);
			c.GetStateCtrl().AddState(enumCharState.CharState_Freeze);
			float frozen = anim["hurt"].time;
			Host.RunFrames(5);
			Assert.Equal(frozen, anim["hurt"].time, 4);
			c.GetStateCtrl().RemoveState(enumCharState.CharState_Freeze);
			Host.RunFrames(5);
			Assert.Equal(frozen + 0.1f, anim["hurt"].time, 3);
		}

		[Fact]
		public void SceneTimelineLoopsUntilStopped()
		{
			Host.Reset();
			List<float> fired = new List<float>();
			float t0 = Time.time;
			// The note handler records seconds since t0, so firing times can be compared with
			// frame times.
			SceneEventHandler.It.RegisterHandler("note", delegate(ITEvent e, object arg) { fired.Add(Time.time - t0); });
			BaseSAnimController scene = SceneController.It.sceneAnim;
			SAnimConfig cfg = Load("<root totaltime=\"0.2\"><frame time=\"0.05\"><note note=\"n\"/></frame></root>");
			// Played once first, the same config then asked to loop loops.
			scene.PlayAnim(cfg, false);
			for (int i = 0; i < 15; i++)
			{
				Host.RunFrames(1);
				SceneController.It.Update();
			}
			Assert.False(scene.IsPlaying());
			fired.Clear();
			t0 = Time.time;
			// 25 frames cover 0.5 s, two and a half passes; a note due at 0.05 is first seen on
			// the frame at 0.06, then every 0.2 s.
			scene.PlayAnim(cfg, true);
			for (int i = 0; i < 25; i++)
			{
				Host.RunFrames(1);
				SceneController.It.Update();
			}
			// Once a 0.2 s pass: at 0.06, 0.26 and 0.46.
			Assert.Equal(3, fired.Count);
			Assert.Equal(0.06f, fired[0], 3);
			Assert.Equal(0.46f, fired[2], 3);
			Assert.True(scene.IsPlaying());
			// After StopAnim, twenty more frames add no note and IsPlaying turns false.
			scene.StopAnim();
			Host.RunFrames(20);
			SceneController.It.Update();
			Assert.False(scene.IsPlaying());
			Assert.Equal(3, fired.Count);
		}

		[Fact]
		public void CharTimelineRunsTheCharCoolPose()
		{
			Host.Reset();
			Camera full = new GameObject("coolpose").AddComponent<Camera>();
			Camera skill = new GameObject("skillcoolpose").AddComponent<Camera>();
			full.enabled = false;
			skill.enabled = false;
			// Both cool-pose cameras reach the handler through scene parameters and start
			// disabled, so any enabled camera was switched on by the timeline.
			SceneController.It.SetParam(SceneParamDefine.sceneparam_coolpose_camera, full);
			SceneController.It.SetParam(SceneParamDefine.sceneparam_skillcoolpose_camera, skill);
			SACGameChar sac = new SACGameChar();
			sac.Init(SAnimEventHandler.It.GetHandler());
			// Mode 3 at time 0 enables the skill camera as soon as PlayAnim is called, with no
			// frame run. closecoolpose at 0.1 disables it within six frames (0.12 s).
			sac.PlayAnim(Load("<root totaltime=\"0.2\"><frame time=\"0\"><startcoolpose mode=\"3\"/></frame>"
				+ "<frame time=\"0.1\"><closecoolpose/></frame></root>"), false);

			// The char's handler takes the skill camera for every mode but 0 and 2 (the scene's only for 1).
			Assert.True(skill.enabled);
			Assert.False(full.enabled);
			for (int i = 0; i < 6; i++)
			{
				Host.RunFrames(1);
				sac.Update();
			}
			Assert.False(skill.enabled);
		}
	}
}
