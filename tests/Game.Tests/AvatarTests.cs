/*
 * Checks that an avatar built from the hero config's knight present gets its skins and sword onto
 * one skeleton, that switching or clearing parts changes only what it should, and that an unknown
 * present or part leaves the avatar unchanged. Each test resets the host, reads the configs and
 * loads the present through StartKnight, then pumps frames before asserting, because parts finish
 * loading on later frames. Skins are told apart by the name of their last bone.
 */
using Avatar;
using UnityEngine;
using VeldaVel.Res;
using VeldaVel.Util;
using Xunit;

namespace Game.Tests
{
	public class AvatarTests
	{
		/// <summary>
		/// A new scene with the frame services, the configs read and an avatar wearing the
		/// "knight" present of the hero config.
		/// </summary>
		private static Avatar.Avatar StartKnight(out AvatarData data)
		{
			Host.Reset();
			new GameObject("app").AddComponent<CommonTaskDriver>();
			AvatarDatabase.It.LoadAllCfg();
			data = AvatarDatabase.It.GetData("hero");
			Avatar.Avatar a = new GameObject("avatar").AddComponent<Avatar.Avatar>();
			data.LoadPresent("knight", a);
			// Parts load on later frames, so frames are pumped before the caller looks at the
			// skeleton; each load in this file is followed by ten.
			Host.RunFrames(10);
			return a;
		}

		private static Transform Skeleton(Avatar.Avatar a)
		{
			// Everything the avatar builds must sit under a single child, the skeleton, so a
			// second child fails the test here.
			Assert.Equal(1, a.transform.childCount);
			return a.transform.GetChild(0);
		}

		/// <summary>
		/// The skin bound to a bone of that name.
		/// </summary>
		private static SkinnedMeshRenderer SkinOn(Transform skeleton, string bone)
		{
			foreach (SkinnedMeshRenderer s in skeleton.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>())
			{
				// Only the last bone is compared: in these bundles the body skin ends at spine,
				// the head skin at head and the second body at hand_r.
				if (s.bones.Length > 0 && s.bones[s.bones.Length - 1].name == bone)
				{
					return s;
				}
			}
			return null;
		}

		[Fact]
		public void PresentFromTheConfigPutsSkinsAndAttachmentOnTheSkeleton()
		{
			AvatarData data;
			Avatar.Avatar a = StartKnight(out data);
			Assert.Equal(new string[] { "body", "head" }, data.GetSkinParts());
			Assert.Equal(new string[] { "weapon" }, data.GetAttachParts());
			Assert.True(data.IsAttachDir("weapon"));
			Assert.Equal("knight", data.GetPresentName(0));

			Transform skeleton = Skeleton(a);
			Assert.Equal(2, skeleton.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>().Length);
			SkinnedMeshRenderer body = SkinOn(skeleton, "spine");
			Assert.Same(skeleton, body.transform.parent);
			// The skin's first bone is the bip01 found inside this skeleton, so the skin's bones
			// are bound to transforms of the avatar's own skeleton.
			Assert.Same(TransformUtil.FindChildRecursively(skeleton, "bip01"), body.bones[0]);
			Assert.Single(body.sharedMaterials);
			Assert.NotNull(body.sharedMaterials[0]);
			Assert.NotNull(SkinOn(skeleton, "head"));

			Transform hand = TransformUtil.FindChildRecursively(skeleton, "hand_r");
			Assert.Equal(1, hand.childCount);
			Transform sword = hand.GetChild(0);
			Assert.True(sword.gameObject.activeSelf);
			Assert.InRange(sword.localScale.x, 1.49f, 1.51f);
		}

		[Fact]
		public void SwitchingAPartReplacesOnlyItsSkinAndDestroyAllPartsKeepsTheSkeleton()
		{
			AvatarData data;
			Avatar.Avatar a = StartKnight(out data);
			Transform skeleton = Skeleton(a);
			SkinnedMeshRenderer body = SkinOn(skeleton, "spine");
			SkinnedMeshRenderer head = SkinOn(skeleton, "head");
			Material bodyMat = body.sharedMaterials[0];

			a.LoadAvatarPart("body", data.GetAssetDir() + "body/hero_body02.assetbundle");
			Host.RunFrames(10);
			// A destroyed Unity object compares equal to null, so these check that the old skin
			// and its material were destroyed, not just taken off.
			Assert.True(body == null);
			Assert.True(bodyMat == null);
			// The head skin is still the very same object, untouched by the body switch.
			Assert.Same(head, SkinOn(skeleton, "head"));
			SkinnedMeshRenderer body2 = SkinOn(skeleton, "hand_r");
			Assert.Equal(3, body2.bones.Length);
			Assert.Equal(2, skeleton.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>().Length);

			Transform hand = TransformUtil.FindChildRecursively(skeleton, "hand_r");
			GameObject sword = hand.GetChild(0).gameObject;
			a.DestroyAllParts();
			Host.RunFrames(1);
			// The skeleton survives DestroyAllParts as the same object, and one frame is enough
			// for the destroys to show.
			Assert.Same(skeleton, Skeleton(a));
			Assert.Empty(skeleton.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>());
			Assert.True(sword == null);
			Assert.Equal(0, hand.childCount);
		}

		[Fact]
		public void APresentOrPartTheConfigLacksLeavesTheAvatarAsItWas()
		{
			AvatarData data;
			Avatar.Avatar a = StartKnight(out data);
			Transform skeleton = Skeleton(a);
			SkinnedMeshRenderer body = SkinOn(skeleton, "spine");
			Transform hand = TransformUtil.FindChildRecursively(skeleton, "hand_r");
			Transform sword = hand.GetChild(0);

			data.LoadPresent("nopresent", a);
			// GetCurPart of a part the config lacks is passed on as it comes; together with the
			// unknown present, nothing on the avatar may change.
			a.LoadAvatarPart("wing", data.GetCurPart("wing"));
			Host.RunFrames(10);
			Assert.Same(skeleton, Skeleton(a));
			Assert.Same(body, SkinOn(skeleton, "spine"));
			Assert.Equal(2, skeleton.gameObject.GetComponentsInChildren<SkinnedMeshRenderer>().Length);
			Assert.Same(sword, hand.GetChild(0));

			// A part whose bundle lacks its first mesh still puts on the second, with its own bones
			// and material.
			a.LoadAvatarPart("body", "tests/Game.Tests/Data/body_nomesh0.assetbundle");
			Host.RunFrames(10);
			SkinnedMeshRenderer second = SkinOn(skeleton, "hand_r");
			Assert.Equal(3, second.bones.Length);
			Assert.Equal("material1", second.sharedMaterials[0].name);
		}
	}
}
