using System.Collections;
using System.Reflection;
using UnityEngine;
using VeldaVel.Manager;
using VeldaVel.Res;
using VeldaVel.Sound;
using Xunit;

namespace Game.Tests
{
	public class AudioTests
	{
		/// <summary>
		/// A new scene pumping the frame services, no cached sounds, both volumes at 1. The manager
		/// persists, and a one-shot an earlier test asked for may still be loading and start here:
		/// play a local one-shot and run until no one-shot is left.
		/// </summary>
		private static void StartScene()
		{
			Host.Reset();
			new GameObject("app").AddComponent<CommonTaskDriver>();
			ResourcesMgr.It.ReleaseAll(true);
			AudioManager.It.SetSoundVolume(1f);
			AudioManager.It.SetMusicVolume(1f);
			AudioManager.It.PlayLocalOnce(Resources.Load("hit") as AudioClip);
			for (int i = 0; i < 2000 && Source("hit", false) != null; i++)
			{
				Host.RunSeconds(1f);
			}
			Assert.True(Source("hit", false) == null);
		}

		/// <summary>
		/// The playing source of a clip under the sound root, or null.
		/// </summary>
		private static AudioSource Source(string clip, bool loop)
		{
			foreach (Transform t in GlobalRoot.globalSoundRoot.transform)
			{
				AudioSource s = t.GetComponent<AudioSource>();
				if (s != null && s.clip != null && s.clip.name == clip && s.loop == loop)
				{
					return s;
				}
			}
			return null;
		}

		private static SoundController Owner()
		{
			SoundController ctrl = new SoundController();
			ctrl.Init(new GameObject("owner"));
			return ctrl;
		}

		[Fact]
		public void OneShotFollowsItsOwnerAtItsVolumeAndIsFreedAfterItsLength()
		{
			StartScene();
			GameObject owner = new GameObject("owner");
			SoundController ctrl = new SoundController();
			ctrl.Init(owner);
			int sources = GlobalRoot.globalSoundRoot.transform.childCount;
			ctrl.PlayOnce("hit", 0.3f);
			// A second one-shot asked for while the clip is still loading plays as well.
			Host.RunFrames(1);
			AudioManager.It.PlayOnce("hit", 1f);
			Host.RunFrames(5);
			Assert.Equal(sources + 2, GlobalRoot.globalSoundRoot.transform.childCount);
			AudioSource src = Source("hit", false);
			Assert.True(src.isPlaying);
			Assert.Equal(0.3f, src.volume, 3);

			owner.transform.position = new Vector3(4f, 0f, 2f);
			Host.RunFrames(1);
			Assert.Equal(4f, src.transform.position.x, 3);
			Assert.Equal(2f, src.transform.position.z, 3);

			// The bundle's clip lasts 1 s; the source goes at the first cleanup a second after that.
			Host.RunSeconds(3f);
			Assert.True(src == null);
		}

		[Fact]
		public void LoopPlaysUntilStoppedThenFadesAndIsFreed()
		{
			StartScene();
			SoundController ctrl = Owner();
			int id = ctrl.PlayLoop("hit", 0.5f);
			Host.RunSeconds(2.5f);
			AudioSource src = Source("hit", true);
			Assert.True(src.isPlaying);
			Assert.Equal(0.5f, src.volume, 3);

			// It falls to zero over 2 s and the source is freed at 3 s.
			ctrl.StopLoop(id);
			Host.RunSeconds(1f);
			Assert.InRange(src.volume, 0.24f, 0.26f);
			Host.RunSeconds(2.1f);
			Assert.True(src == null);
		}

		[Fact]
		public void VolumesScaleOnceAndChangeWhatIsPlaying()
		{
			StartScene();
			SoundController ctrl = Owner();
			AudioManager.It.SetMusicVolume(0.5f);
			AudioManager.It.PlayMusic("music");
			ctrl.ABPlayLoop("hit", 0.5f);
			Host.RunFrames(5);
			// The hit bundle is loaded now, so this one-shot starts at once.
			ctrl.ABPlayOnce("hit", 0.5f);
			AudioSource music = Source("music", true);
			AudioSource loop = Source("hit", true);
			AudioSource once = Source("hit", false);
			Assert.Equal(0.5f, music.volume, 3);
			Assert.Equal(0.5f, loop.volume, 3);
			Assert.Equal(0.5f, once.volume, 3);

			// Each sound keeps its own factor under the new global value; music has its own.
			AudioManager.It.SetSoundVolume(0.8f);
			Assert.Equal(0.4f, loop.volume, 3);
			Assert.Equal(0.4f, once.volume, 3);
			Assert.Equal(0.5f, music.volume, 3);
			AudioManager.It.SetMusicVolume(0.8f);
			Assert.Equal(0.8f, music.volume, 3);
			AudioManager.It.StopMusic();
		}

		[Fact]
		public void MissingSoundGivesMinusOneOrLeavesNothingBehind()
		{
			StartScene();
			Assert.Equal(-1, AudioManager.It.DABPlayLoop("none", 1f));

			// A one-shot loads later: its failed load starts no source and its entry goes.
			int id = AudioManager.It.PlayOnce("none", 1f);
			Host.RunSeconds(2.1f);
			Assert.Equal(0, GlobalRoot.globalSoundRoot.transform.childCount);
			// The manager's list of one-shots is private.
			IList once = (IList)typeof(AudioManager).GetField("_listOnce", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AudioManager.It);
			foreach (SoundOnceObject so in once)
			{
				Assert.NotEqual(id, so.idSound);
			}
		}
	}
}
