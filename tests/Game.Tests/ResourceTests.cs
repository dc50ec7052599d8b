using System.Threading;
using UnityEngine;
using VeldaVel.Manager;
using VeldaVel.Res;
using Xunit;

namespace Game.Tests
{
	public class ResourceTests
	{
		private class Notify : ResNotify
		{
			public bool called;
			public Object obj;

			public override void OnResNotify(Object objLoaded)
			{
				called = true;
				obj = objLoaded;
			}
		}

		private class SleepTask : IdleTask
		{
			public int runs;
			public int runsNeeded = 1;

			public override void Execute()
			{
				runs++;
				Thread.Sleep(20);
			}

			public override bool IsOver()
			{
				return runs >= runsNeeded;
			}
		}

		/// <summary>
		/// A new scene whose app object pumps the frame services, with an empty resource cache.
		/// </summary>
		private static void StartScene()
		{
			Host.Reset();
			new GameObject("app").AddComponent<CommonTaskDriver>();
			ResourcesMgr.It.ReleaseAll(true);
		}

		[Fact]
		public void LocalLoadIsCachedUntilItsLifeEndsAndNoLockHoldsIt()
		{
			StartScene();
			BaseRes res = ResourcesMgr.It.LoadLocalRes("hit", eResLifeType.lifetype_delay);
			Assert.IsType<AudioClip>(((LocalRes)res).GetObject());
			Assert.Same(res, ResourcesMgr.It.LoadLocalRes("hit", eResLifeType.lifetype_delay));

			// 180 s after its last use the sweep frees it, unless it is locked.
			res.Lock();
			Host.RunSeconds(185f);
			Assert.Same(res, ResourcesMgr.It.FindRes("hit"));
			res.Unlock();
			Host.RunSeconds(185f);
			Assert.Null(ResourcesMgr.It.FindRes("hit"));
		}

		[Fact]
		public void BundleLoadBringsDependenciesFirstAndTheAssetOnALaterFrame()
		{
			StartScene();
			// abwhere.ini: the effects ship in streaming assets, their shared material in UData.
			string hitUrl = ResUtil.MakePath("effects/hit");
			string depUrl = ResUtil.MakePath("effects/fx_common");
			Assert.EndsWith("/StreamingAssets/UData/effects/hit.assetbundle", hitUrl);
			Assert.DoesNotContain("StreamingAssets", depUrl);
			Assert.EndsWith("/UData/effects/fx_common.assetbundle", depUrl);

			Notify n = new Notify();
			ISResProxy proxy = SAssetBundleMgr.It.LoadRes(ResCategoryMgr.It.effect, "effects/hit", n, typeof(GameObject));
			proxy.Lock();
			Assert.NotNull(ResourcesMgr.It.FindBundleRes(depUrl, "fx_common", typeof(Object)));
			Assert.Null(ResourcesMgr.It.FindBundleRes(hitUrl, "hit", typeof(GameObject)));
			Assert.False(n.called);

			Host.RunFrames(8);
			GameObject prefab = n.obj as GameObject;
			Assert.NotNull(prefab);
			Assert.Equal("hit", prefab.name);
			BaseRes main = ResourcesMgr.It.FindBundleRes(hitUrl, "hit", typeof(GameObject));
			Assert.StartsWith("category:effect", main.Dump());

			// The dependency is unlocked once the main asset came; the caller's lock holds the main one.
			ResourcesMgr.It.ReleaseAll();
			Assert.Same(main, ResourcesMgr.It.FindBundleRes(hitUrl, "hit", typeof(GameObject)));
			Assert.Null(ResourcesMgr.It.FindBundleRes(depUrl, "fx_common", typeof(Object)));
			proxy.Unlock();
			ResourcesMgr.It.ReleaseAll();
			Assert.Null(ResourcesMgr.It.FindBundleRes(hitUrl, "hit", typeof(GameObject)));
		}

		[Fact]
		public void PoolFillsFromItsBundleAndReusesReturnedClones()
		{
			StartScene();
			string url = ResUtil.MakePath("effects/fly");
			GPoolMgr.It.UnloadRes(url);
			Notify a = new Notify();
			Notify b = new Notify();
			GPoolMgr.It.InstantiateStreamingRes(url, "fly", a, 1);
			GPoolMgr.It.InstantiateStreamingRes(url, "fly", b, 1);
			Assert.False(a.called);
			Host.RunFrames(8);
			GameObject ga = a.obj as GameObject;
			GameObject gb = b.obj as GameObject;
			Assert.NotNull(ga);
			Assert.NotNull(gb);
			Assert.NotSame(ga, gb);
			Assert.True(ga.activeSelf);

			GPoolMgr.It.PoolDestroy(url, ga);
			Assert.False(ga.activeSelf);
			Notify c = new Notify();
			GPoolMgr.It.InstantiateStreamingRes(url, "fly", c, 1);
			Assert.False(c.called);
			Host.RunFrames(1);
			Assert.Same(ga, c.obj);
			Assert.True(ga.activeSelf);

			// The local-prefab pool hands out clones at once and reuses one given back.
			string local = "Prefabs/Models/monster";
			GameObject la = Decoreate_ResPool.LocalRes_Instantiate(local, 2);
			GameObject lb = Decoreate_ResPool.LocalRes_Instantiate(local, 2);
			Assert.NotNull(la);
			Assert.NotNull(lb);
			Assert.NotSame(la, lb);
			GPoolMgr.It.PoolDestroy(local, lb);
			Assert.Same(lb, Decoreate_ResPool.LocalRes_Instantiate(local, 2));
		}

		[Fact]
		public void IdleQueueKeepsToItsBudgetAndRequeuesUnfinishedTasks()
		{
			while (!IdleTaskMgr.It.IsEmpty())
			{
				IdleTaskMgr.It.ProcessOneStep();
			}
			SleepTask first = new SleepTask();
			first.runsNeeded = 2;
			SleepTask second = new SleepTask();
			IdleTaskMgr.It.AddTask(first);
			IdleTaskMgr.It.AddTask(second);

			// With no budget left after a task, each step runs one.
			IdleTaskMgr.It.SetTotalCost(0);
			IdleTaskMgr.It.ProcessOneStep();
			Assert.Equal(1, first.runs);
			Assert.Equal(0, second.runs);
			IdleTaskMgr.It.ProcessOneStep();
			Assert.Equal(1, second.runs);

			// The unfinished task went back to the queue and runs again.
			IdleTaskMgr.It.RestoreTotalCost();
			IdleTaskMgr.It.ProcessOneStep();
			Assert.Equal(2, first.runs);
			Assert.True(IdleTaskMgr.It.IsEmpty());
		}

		[Fact]
		public void FailedLoadsReachTheNotifyAsNull()
		{
			StartScene();
			Notify noFile = new Notify();
			Notify noAsset = new Notify();
			BaseRes res = ResourcesMgr.It.LoadStreamingRes(ResUtil.MakePath("effects/none"), "none", noFile, typeof(GameObject));
			ResourcesMgr.It.LoadStreamingRes(ResUtil.MakePath("effects/hit"), "none", noAsset, typeof(GameObject));
			Assert.False(noFile.called);
			Host.RunFrames(5);
			Assert.True(noFile.called);
			Assert.Null(noFile.obj);
			Assert.True(res.IsError());
			Assert.True(noAsset.called);
			Assert.Null(noAsset.obj);

			// A dependency that fails to load still lets the main asset come.
			SAssetBundleMgr.It.LoadDependFile("tests/Game.Tests/Data/depend_missing.json");
			try
			{
				Notify fly = new Notify();
				SAssetBundleMgr.It.LoadRes(ResCategoryMgr.It.effect, "effects/fly", fly, typeof(GameObject));
				Host.RunFrames(8);
				Assert.NotNull(fly.obj as GameObject);
			}
			finally
			{
				SAssetBundleMgr.It.df.Reset();
				SAssetBundleMgr.It.LoadDependFile(ResourcesMgr.GetFullNameInExternPath("depend.json"));
			}

			// Loading at once: a bundle file in UData gives its asset.
			Assert.True(AudioManager.It.DABPlayLoop("hit", 1f) >= 0);
		}
	}
}
