/*
 * Builds one scene with several small frame-driven components, advances the shared clock through
 * Host, and checks what each component has done. The first test adds almost everything before any
 * frame runs, so the later assertions see the effects of the same frames. The two DontDestoryed
 * objects are the exception: one frame runs between them. The second test checks that values
 * written to a BaseSpecialityB on an AI character appear on the speciality that the character's
 * core controller returns.
 */
using UnityEngine;
using VeldaVel.Base.AI;
using VeldaVel.Manager;
using Xunit;

namespace Game.Tests
{
	public class SceneComponentTests
	{
		[Fact]
		public void SmallComponentsDoTheirFrameWork()
		{
			// Every test here starts with Host.Reset, because the tests share one scene and one
			// clock and run one at a time.
			Host.Reset();
			// DontDestoryed: once one has started, a later BOnly one destroys itself.
			DontDestoryed keep = new GameObject("keep").AddComponent<DontDestoryed>();
			keep.BOnly = false;
			// One frame lets keep start before second exists, which is the order the DontDestoryed
			// rule needs for second to be gone when it is checked later.
			Host.RunFrames(1);
			GameObject second = new GameObject("second");
			second.AddComponent<DontDestoryed>();

			// UpdateScript expires the timers every frame.
			new GameObject("update").AddComponent<UpdateScript>();
			int fired = 0;
			// The third argument 0 gives no repeat interval, so this timer fires once; fired is
			// expected to be exactly 1 after the later half-second run.
			TimerManager.Instance.addTimer(delegate(object[] ps) { fired++; }, 0.1f, 0);

			Transform target = new GameObject("target").transform;
			FollowTargetTransform follow = new GameObject("follower").AddComponent<FollowTargetTransform>();
			follow._target = target;
			// The target moves after the follower is linked, so a matching follower position shows
			// the follower copied the target during a frame.
			target.position = new Vector3(1f, 2f, 3f);

			GameObject music = new GameObject("music");
			AudioSource source = music.AddComponent<AudioSource>();
			source.volume = 1f;
			MusicFadeout fade = music.AddComponent<MusicFadeout>();
			fade.source = source;
			fade.fFadeSpeed = 2f;

			// TestNavAgent: a mouse press sends the agent to where the ray hits; a miss leaves it where it is.
			GameObject cam = new GameObject("cam");
			// The MainCamera tag makes this camera Unity's Camera.main, the camera the mouse ray
			// is cast from.
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			GameObject walker = new GameObject("walker");
			walker.transform.position = new Vector3(5f, 0f, 5f);
			walker.AddComponent<NavMeshAgent>();
			walker.AddComponent<TestNavAgent>();
			// A TestNavAgent with no NavMeshAgent sits at the same spot, so the same press also
			// checks that an object without an agent stays put.
			GameObject noAgent = new GameObject("noAgent");
			noAgent.transform.position = new Vector3(5f, 0f, 5f);
			noAgent.AddComponent<TestNavAgent>();

			IsRendered rendered = new GameObject("model").AddComponent<IsRendered>();
			// IsRendered reads false after a plain frame, true after the frame in which
			// OnWillRenderObject was sent, and false again one frame later, so the flag covers a
			// single frame.
			Host.RunFrames(1);
			Assert.False(rendered.bIsRendered);
			// SendMessage calls OnWillRenderObject directly, as a camera would for a visible
			// object; DontRequireReceiver avoids an error if no component has that method.
			rendered.gameObject.SendMessage("OnWillRenderObject", SendMessageOptions.DontRequireReceiver);
			Host.RunFrames(1);
			Assert.True(rendered.bIsRendered);
			Host.RunFrames(1);
			Assert.False(rendered.bIsRendered);

			Assert.True(keep != null);
			Assert.True(second == null);
			Assert.Equal(new Vector3(1f, 2f, 3f), follow.transform.position);
			Assert.InRange(source.volume, 0.8f, 0.9f);
			// Half a second covers both the 0.1 s timer and the rest of the volume fade, after
			// which MusicFadeout is gone from the object.
			Host.RunSeconds(0.5f);
			Assert.Equal(1, fired);
			Assert.Equal(0f, source.volume);
			Assert.True(music.GetComponent<MusicFadeout>() == null);

			Assert.Equal(new Vector3(5f, 0f, 5f), walker.transform.position);
			// No object in this scene was given a collider, so the press should miss and leave
			// both objects at (5,0,5) through 2.5 s.
			Host.PressMouseButton(0);
			Host.RunSeconds(2.5f);
			Assert.Equal(new Vector3(5f, 0f, 5f), walker.transform.position);
			Assert.Equal(new Vector3(5f, 0f, 5f), noAgent.transform.position);
		}

		[Fact]
		public void SpecialityComponentEditsTheLiveAiValues()
		{
			Host.Reset();
			// An ARPG AI character on side 1 whose core controller holds the live speciality that
			// BaseSpecialityB edits.
			GameChar c = CharacterTests.NewChar(GameCharCustom.enumCharCustomType.CharCustomType_ARPG_AI, Vector3.zero, 1);
			BaseSpecialityB b = c.gameObject.AddComponent<BaseSpecialityB>();
			// After one frame, b's fTraceTimeout already equals the live value, and later writes
			// to b show up on live with no further frame, so b reads and writes the live object
			// instead of keeping its own values.
			Host.RunFrames(1);
			BaseSpeciality live = c.GetCoreCtrl().GetSpeciality();
			Assert.Equal(live.fTraceTimeout, b.fTraceTimeout);
			b.AttackPrepareTime = 0.5f;
			b.WatchToWalkAround = 20f;
			Assert.Equal(0.5f, live.AttackPrepareTime);
			Assert.Equal(20f, live.WatchToWalkAround);
		}
	}
}
