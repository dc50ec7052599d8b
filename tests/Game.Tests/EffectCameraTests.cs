/*
 * Xunit tests that drive the game's effect and camera code through a simulated host. Each test
 * calls Host.Reset, adds a CommonTaskDriver, advances time with Host.RunSeconds or RunFrames, then
 * checks transforms, hit callbacks, pooled or destroyed objects and camera rects. Effects come
 * from the global EffectController or from a character's own controller, and Hand gives each one a
 * bare GameObject. Camera tests register a Unity camera as system camera "main" through CameraMgr
 * and switch it between named modes. Dispose undoes the shared state that the camera manager and
 * Time.timeScale carry between tests.
 */
using UnityEngine;
using VeldaVel.Base.Effect;
using VeldaVel.MyCamera;
using VeldaVel.Res;
using VeldaVel.Scene;
using VeldaVel.Skill;
using VeldaVel.Struct;
using VeldaVel.TEvent;
using VeldaVel.Util;
using Xunit;

namespace Game.Tests
{
	public class EffectCameraTests : System.IDisposable
	{
		// No data ships an effect of this name: the load finds nothing and the test hands the
		// effect its object, as the load notify would.
		const string Fx = "test_none";

		/// <summary>
		/// Adds the CommonTaskDriver on an "app" object. Tests that advance time create it after
		/// Host.Reset, and camera tests create it after registering the camera.
		/// </summary>
		static void StartDriver()
		{
			new GameObject("app").AddComponent<CommonTaskDriver>();
		}

		/// <summary>
		/// Tags the camera, registers it as system camera "main" and puts it in "normal" mode, so a
		/// test's first mode change starts from that mode.
		/// </summary>
		static Camera MainCamera()
		{
			GameObject go = new GameObject("Main Camera");
			go.tag = "MainCamera";
			Camera cam = go.AddComponent<Camera>();
			CameraMgr.It.SetSystemCamera("main", cam);
			CameraMgr.It.ChangeCamera("main", "normal");
			return cam;
		}

		/// <summary>
		/// Sets the effect's object before Bind so that Bind works on it, then returns the object
		/// so the test can read its transform or see whether it was destroyed.
		/// </summary>
		static GameObject Hand(BaseObjectEffect e)
		{
			GameObject go = new GameObject("fx");
			e.effect = go;
			e.Bind();
			return go;
		}

		/// <summary>
		/// Compares by distance, not per component. With the default 0.01, (0,0,7) against
		/// (0,0,7.008) passes. On failure the message prints both vectors.
		/// </summary>
		static void Near(Vector3 expected, Vector3 actual, float tol = 0.01f)
		{
			Assert.True((expected - actual).magnitude <= tol, "expected " + Xml.Vector3ToString(expected) + " got " + Xml.Vector3ToString(actual));
		}

		// The camera items outlive a test: "main" starts and ends each test in the mode that does nothing.
		public void Dispose()
		{
			CameraMgr.It.ChangeCamera("main", "normal");
			// The wave test sets the scale to 0, and it goes back to 1 here so no later test
			// starts with it.
			Time.timeScale = 1f;
		}

		// A fly effect from the global controller flies to its target, calls back and is released.
		[Fact]
		public void FlyEffectReachesItsTargetAndCallsBack()
		{
			Host.Reset();
			StartDriver();
			EffectController ctrl = Singleton<EffectManager>.It.GetGlobalCtrl();
			// The line from (0,1,0) to (0,1,4) is 4 long at speed 8, so it should arrive at about
			// 0.5 s. At 0.26 s it has gone about 2.08, which puts z inside 1.5..2.5 with no hit
			// yet. By 0.76 s the hit has fired once.
			BaseFlyEffect fly = ctrl.PlayLineFlyEffect(Fx, new Vector3(0, 1, 0), new Vector3(0, 1, 4), 8f);
			GameObject obj = Hand(fly);
			int hits = 0;
			fly.AddHitCallback(delegate(object arg) { hits++; }, null);
			Host.RunSeconds(0.26f);
			Assert.Equal(0, hits);
			Assert.InRange(obj.transform.position.z, 1.5f, 2.5f);
			Host.RunSeconds(0.5f);
			Assert.Equal(1, hits);
			// Unity's overloaded == reports a destroyed object as null, so this shows the object
			// was released after the hit.
			Assert.True(obj == null);
		}

		[Fact]
		public void CurveFlyEffectRisesToTheAskedHeightAndLandsOnItsTarget()
		{
			Host.Reset();
			StartDriver();
			EffectController ctrl = Singleton<EffectManager>.It.GetGlobalCtrl();
			Vector3 target = new Vector3(6, 1, 0);
			// The trace goes from the origin to (6,1,0) at speed 6 with height 2. Its peak should
			// sit near 3, which is 2 above the target's y of 1.
			BaseFlyEffect fly = ctrl.PlayCurveFlyEffect(Fx, Vector3.zero, target, 6f, 2f);
			GameObject obj = Hand(fly);
			float top = -100f;
			Vector3 last = Vector3.zero;
			Vector3 first = Vector3.zero;
			bool hit = false;
			fly.AddHitCallback(delegate(object arg) { hit = true; }, null);
			// Stops at the hit or after 60 frames, so a flight that never lands fails the first
			// assert rather than looping on.
			for (int i = 0; i < 60 && !hit; i++)
			{
				Host.RunFrames(1);
				// On the hit frame the object may already be released, so its position is read
				// only on frames before the hit.
				if (hit)
				{
					break;
				}
				Vector3 p = obj.transform.position;
				if (i == 0)
				{
					first = p;
				}
				top = System.Math.Max(top, p.y);
				last = p;
			}
			Assert.True(hit);
			// The first frame should still be near the start height. The last frame before the hit
			// should be close to (6,1,0).
			Assert.InRange(first.y, 0f, 0.3f);
			Assert.InRange(top, 2.9f, 3.01f);
			Assert.InRange(last.y, 0.95f, 1.3f);
			Assert.InRange(last.x, 5.7f, 6f);
		}

		[Fact]
		public void WaveFlyEffectKeepsItsHeadingOnAFrameWithoutMovement()
		{
			Host.Reset();
			StartDriver();
			EffectController ctrl = Singleton<EffectManager>.It.GetGlobalCtrl();
			// The flight runs from the origin toward (0,0,10) at speed 5. After 10 frames the
			// object should face mostly +z.
			BaseFlyEffect fly = ctrl.PlayWaveFlyEffect(Fx, Vector3.zero, new Vector3(0, 0, 10), 5f);
			GameObject obj = Hand(fly);
			Host.RunFrames(10);
			Vector3 heading = obj.transform.forward;
			Assert.True(heading.z > 0.5f);
			// A time scale of 0 gives a frame with no movement. The heading must carry over from
			// the last frame and not be recomputed from a zero step.
			Time.timeScale = 0f;
			Host.RunFrames(1);
			Near(heading, obj.transform.forward);
		}

		[Fact]
		public void StoppedParticleLoopEffectPlaysItsEnd()
		{
			Host.Reset();
			StartDriver();
			EffectController ctrl = Singleton<EffectManager>.It.GetGlobalCtrl();
			// PlayLoopEffect returns an id, and FindLoopEffect finds the effect by that id until
			// it is removed.
			int id = ctrl.PlayLoopEffect(Fx, new Vector3(1, 0, 0));
			GameObject obj = Hand(ctrl.FindLoopEffect(id));
			// A ParticleSystem is added so the test can see emission switched off when the loop is
			// ended.
			ParticleSystem ps = obj.AddComponent<ParticleSystem>();
			Host.RunFrames(2);
			// Ending the loop does not remove it at once. After 1 s the effect is still found and
			// emission is off. By 3.1 s the effect is gone and its object destroyed.
			ctrl.EndLoopEffect(id);
			Host.RunSeconds(1f);
			Assert.NotNull(ctrl.FindLoopEffect(id));
			Assert.True(obj != null);
			Assert.False(ps.enableEmission);
			Host.RunSeconds(2.1f);
			Assert.Null(ctrl.FindLoopEffect(id));
			Assert.True(obj == null);
		}

		[Fact]
		public void LineMissEffectThatHitsNothingReachesTheFarPoint()
		{
			Host.Reset();
			// The caster stands at the origin, the target at (0,0,5), and the two are on sides 0
			// and 1.
			GameChar caster = CharacterTests.NewChar(GameCharCustom.enumCharCustomType.CharCustomType_ARPG_AI, Vector3.zero, 0);
			GameChar target = CharacterTests.NewChar(GameCharCustom.enumCharCustomType.CharCustomType_ARPG_AI, new Vector3(0, 0, 5), 1);
			Skill skill = new Skill();
			skill.SetOwner(caster);
			SkillAction_LineMissEffect act = new SkillAction_LineMissEffect();
			act.cTarget = target;
			act.lineEffect = Fx;
			act.lineTail = Fx;
			// The line should run 2 past the target. With the target at z = 5, its end point is
			// (0,0,7).
			act.fExtDist = 2f;
			act.Start(skill);
			// Each character's controller numbers its effects from 1.
			LineEffect line = caster.GetEffectCtrl().FindOnceEffect(1) as LineEffect;
			Near(new Vector3(0, 0, 7), line.to.GetPos());
			// The tail effect should be a loop effect on the target, starting at the line's far
			// point.
			Near(new Vector3(0, 0, 7), target.GetEffectCtrl().FindLoopEffect(1).GetStartPos());
			// A line model 2 long, set 1 ahead of its pivot, is stretched over the whole line.
			GameObject obj = new GameObject("line");
			GameObject model = new GameObject("model");
			model.transform.parent = obj.transform;
			model.transform.localPosition = new Vector3(0, 0, 1);
			Bounds bounds = new Bounds();
			// The mesh bounds run 0..2 on z, so the model is 2 long. With from at the origin and
			// to at (0,0,7), the expected z scale is 7 / 2 = 3.5.
			bounds.SetMinMax(new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 2));
			model.AddComponent<MeshRenderer>();
			model.AddComponent<MeshFilter>().mesh.bounds = bounds;
			line.effect = obj;
			line.Bind();
			Host.RunFrames(1);
			Assert.Equal((line.to.GetPos() - line.from.GetPos()).magnitude / 2f, obj.transform.localScale.z, 3);
		}

		[Fact]
		public void EffectObjectsBindWithoutAnOwnerAndAreDroppedWithTheirEffect()
		{
			Host.Reset();
			StartDriver();
			OnceEffect once = new OnceEffect();
			// With no owner, Bind should still apply fEffectScale, giving a local scale of
			// (2,2,2).
			once.fEffectScale = 2f;
			Near(new Vector3(2, 2, 2), Hand(once).transform.localScale);

			// The owner lets go of the effect while its object waits to be made.
			OnceEffect late = Singleton<SimpleObjectPool>.It.Create<OnceEffect>();
			late.InitAndAddRef();
			// The notify hands the effect an object while the effect still holds a ref. Unity
			// names Instantiate copies with "(Clone)", so the final check looks for a copy made
			// from "late".
			new VeldaVel.Effect.DelayInitEffectResNotify(late).OnResNotify(new GameObject("late"));
			// Freeing the effect before any frame runs must leave no clone behind once the frames
			// pass.
			late.Free();
			Host.RunFrames(2);
			Assert.Null(GameObject.Find("late(Clone)"));
		}

		// Camera modes move the system camera "main".
		[Fact]
		public void CameraModesMoveTheMainCamera()
		{
			Host.Reset();
			Camera cam = MainCamera();
			StartDriver();
			// moveto should take the camera from (0,10,-20) to (0,5,-10) in 0.5 s, facing the
			// origin. Its forward should then be (0,-5,10) normalized.
			cam.transform.position = new Vector3(0, 10, -20);
			CameraModeMoveTo moveTo = CameraMgr.It.GetCamera("main").GetMode("moveto") as CameraModeMoveTo;
			moveTo.Init(new Vector3(0, 5, -10), Vector3.zero, 0.5f);
			CameraMgr.It.ChangeCamera("main", "moveto");
			Host.RunSeconds(0.6f);
			Near(new Vector3(0, 5, -10), cam.transform.position);
			Near(new Vector3(0, -5, 10).normalized, cam.transform.forward);

			CameraModeRotate rotate = CameraMgr.It.GetCamera("main").GetMode("Rotate") as CameraModeRotate;
			// After 1 s the camera should be turned 90 degrees about the y axis through the
			// origin. That turns (0,5,-10) into (-10,5,0).
			rotate.Init(Vector3.zero, Vector3.up, 90f);
			CameraMgr.It.ChangeCamera("main", "Rotate");
			Host.RunSeconds(1f);
			Near(new Vector3(-10, 5, 0), cam.transform.position, 0.05f);

			CameraModeRotateTo rotateTo = CameraMgr.It.GetCamera("main").GetMode("rotateto") as CameraModeRotateTo;
			// rotateto should end on direction (0,0,-1) at distance 8 from the origin, which is
			// (0,0,-8).
			rotateTo.Init(Vector3.zero, Vector3.zero, Vector3.zero, new Vector3(0, 0, -1), 0f, 0f, 0f, 0f, 4f, 8f, 0.5f);
			CameraMgr.It.ChangeCamera("main", "rotateto");
			Host.RunSeconds(0.6f);
			Near(new Vector3(0, 0, -8), cam.transform.position);

			// Between points that lie in different directions from the origin the move is straight.
			cam.transform.position = new Vector3(10, 0, 0);
			moveTo.Init(new Vector3(0, 0, 10), new Vector3(0, 0, 20), 1f);
			CameraMgr.It.ChangeCamera("main", "moveto");
			Host.RunSeconds(0.5f);
			// Halfway along a straight move from (10,0,0) to (0,0,10), the camera is at (5,0,5).
			// An arc around the origin would instead give about (7.07,0,7.07).
			Near(new Vector3(5, 0, 5), cam.transform.position, 0.3f);
		}

		[Fact]
		public void ShakeSwingsTheMainCameraBothWaysAndSettlesBack()
		{
			Host.Reset();
			// Asked for with no main camera, a shake does nothing.
			CameraMgr.It.SetSystemCamera("main", null);
			// Asking for a shake while no camera is registered must not throw.
			CameraShakeMgr.It.SetShakeInfo(1f, 0.5f, 2f, 0f, 0f, 0f, 0f);
			Camera cam = MainCamera();
			StartDriver();
			cam.transform.position = new Vector3(1, 2, 3);
			// Horizontal only, 2 Hz, a quarter-turn phase: the first offset is a full swing to -x.
			CameraShakeMgr.It.SetShakeInfo(1f, 0.5f, 2f, Mathf.PI / 2f, 0f, 0f, 0f);
			float min = 0f;
			float max = 0f;
			float early = 0f;
			float late = 0f;
			// Over 45 frames the test records the extremes of the x offset and the largest offset
			// in the last 10 frames, which shows the swing dying down.
			for (int i = 0; i < 45; i++)
			{
				Host.RunFrames(1);
				float dx = cam.transform.position.x - 1f;
				min = System.Math.Min(min, dx);
				max = System.Math.Max(max, dx);
				if (i == 0)
				{
					early = dx;
				}
				if (i >= 35)
				{
					late = System.Math.Max(late, System.Math.Abs(dx));
				}
			}
			// The first offset should be close to the full -0.5 swing.
			Assert.InRange(early, -0.5f, -0.45f);
			Assert.True(min < -0.3f && max > 0.2f, "min " + min + " max " + max);
			Assert.True(late < 0.15f);
			Host.RunSeconds(0.2f);
			// Once the shake ends, the camera should be back exactly at its base position and not
			// keep any leftover offset.
			Near(new Vector3(1, 2, 3), cam.transform.position);

			// A new shake started mid-swing takes the old one's offset off the camera.
			CameraShakeMgr.It.SetShakeInfo(1f, 0.5f, 2f, Mathf.PI / 2f, 0f, 0f, 0f);
			Host.RunFrames(1);
			// The second shake uses different settings. It must replace the first shake, removing
			// that shake's offset, rather than adding to it.
			CameraShakeMgr.It.SetShakeInfo(0.2f, 0f, 0f, 0f, 0.3f, 2f, 0f);
			Host.RunSeconds(0.3f);
			Near(new Vector3(1, 2, 3), cam.transform.position);
		}

		[Fact]
		public void MoveCameraEventStopsAtItsTarget()
		{
			Host.Reset();
			Camera cam = MainCamera();
			StartDriver();
			TEventMoveCamera ev = new TEventMoveCamera();
			ev.camera = "main";
			ev.vTarget = new Vector3(10, 0, 0);
			ev.aspeed = 7f;
			// Handle should return true, meaning the scene handler accepted the move for camera
			// "main".
			Assert.True(SceneEventHandler.It.Handle(ev, new VeldaVel.Anim.SuperAnim()));
			Host.RunSeconds(1f);
			// After 1 s the camera should be partway along, with x between 3 and 4.2.
			Assert.InRange(cam.transform.position.x, 3f, 4.2f);
			// Speeding up and slowing down take 1.2 s each; then it holds at the target.
			Host.RunSeconds(3f);
			Near(new Vector3(10, 0, 0), cam.transform.position);
		}

		[Fact]
		public void SpaceLookAtModeFollowsItsSpace()
		{
			Host.Reset();
			Camera cam = MainCamera();
			StartDriver();
			GameObject space = new GameObject("space");
			space.transform.position = new Vector3(5, 0, 0);
			CameraModeSpaceLookAt mode = CameraMgr.It.GetCamera("main").GetMode("slookat") as CameraModeSpaceLookAt;
			mode.Init(space.transform, new Vector3(0, 0, -4), Vector3.zero);
			CameraMgr.It.ChangeCamera("main", "slookat");
			// The mode places the camera as soon as it is switched on, before any frame runs:
			// space (5,0,0) plus offset (0,0,-4) gives (5,0,-4).
			Near(new Vector3(5, 0, -4), cam.transform.position);
			space.transform.position = new Vector3(0, 0, 10);
			Host.RunFrames(1);
			// One frame after the space moves to (0,0,10), the camera should follow to (0,0,6),
			// still looking along +z.
			Near(new Vector3(0, 0, 6), cam.transform.position);
			Near(Vector3.forward, cam.transform.forward);
		}

		// Scene parameters and the camera look-at and align calls.
		[Fact]
		public void SceneControllerParamsAndCameraCalls()
		{
			Host.Reset();
			Camera cam = MainCamera();
			SceneController sc = Singleton<SceneController>.It;
			GameChar attacker = CharacterTests.NewChar(GameCharCustom.enumCharCustomType.CharCustomType_ARPG_AI, Vector3.zero, 0);
			sc.SetParam(SceneParamDefine.sceneparam_attacker, attacker);
			// The target param gets a string, and GetParam_Target must return null for anything
			// that is not a character.
			sc.SetParam(SceneParamDefine.sceneparam_target, "not a char");
			sc.SetParam(SceneParamDefine.sceneparam_attackerside, 1);
			Assert.Same(attacker, sc.GetParam_Attacker());
			Assert.Null(sc.GetParam_Target());
			Assert.Equal(1, sc.GetParam_AttackerSide());

			GameObject target = new GameObject("target");
			target.transform.position = new Vector3(0, 1, 0);
			// The camera should end up 5 from the target along forward turned 90 degrees about y,
			// which is +x. That gives (5,1,0), looking along -x.
			sc.Camera_LookAt("main", target.transform, Vector3.forward, 5f, Vector3.zero, new Vector3(0, 90, 0));
			Near(new Vector3(5, 1, 0), cam.transform.position);
			Near(new Vector3(-1, 0, 0), cam.transform.forward);

			GameObject anchor = new GameObject("anchor");
			anchor.transform.position = new Vector3(1, 2, 3);
			anchor.transform.rotation = Quaternion.Euler(0, 45, 0);
			anchor.AddComponent<Camera>().fieldOfView = 30f;
			// Align should copy the anchor's position and facing, and also its camera's field of
			// view.
			sc.Camera_Align("main", anchor.transform);
			Near(new Vector3(1, 2, 3), cam.transform.position);
			Near(anchor.transform.forward, cam.transform.forward);
			Assert.Equal(30f, cam.fieldOfView);

			sc.Camera_LookAtInSpace("main", anchor.transform, new Vector3(0, 0, -2), Vector3.zero);
			// The offset (0,0,-2) is taken in the anchor's local space, so the camera should sit 2
			// behind the anchor along its forward.
			Near(new Vector3(1, 2, 3) - anchor.transform.forward * 2f, cam.transform.position);
		}

		[Fact]
		public void CoolPoseShowsItsStripEnlargesAndCloses()
		{
			Host.Reset();
			SceneController sc = Singleton<SceneController>.It;
			GameObject go = new GameObject("coolpose");
			Camera cpCam = go.AddComponent<Camera>();
			cpCam.enabled = false;
			go.AddComponent<CoolPoseCamera>();
			sc.SetParam(SceneParamDefine.sceneparam_coolpose_camera, cpCam);
			sc.SetParam(SceneParamDefine.sceneparam_attackerside, 1);
			// On attacker side 1 the strip should appear as the rect (0.4,0,0.45,1).
			sc.StartCoolPose(0);
			Assert.True(cpCam.enabled);
			Assert.Equal(new Rect(0.4f, 0f, 0.45f, 1f), cpCam.rect);
			sc.CoolPoseEnlarge(0.5f);
			Host.RunSeconds(0.26f);
			// Halfway through the 0.5 s enlarge, x should be near 0.2. By 0.56 s the strip should
			// fill the screen.
			Assert.InRange(cpCam.rect.x, 0.15f, 0.25f);
			Host.RunSeconds(0.3f);
			Assert.Equal(new Rect(0f, 0f, 1f, 1f), cpCam.rect);
			sc.CloseCoolPose();
			Assert.False(cpCam.enabled);
		}
	}
}
