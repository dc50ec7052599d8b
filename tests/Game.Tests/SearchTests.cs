/*
 * Checks the character searches the AI uses: the nearest-enemy query in SearchTarget, and
 * CharacterManager's radius, height and fan-angle queries. Each test places named characters on
 * side 0 or 1 with CharacterTests.NewChar, so a character is an enemy of the other side. Names
 * sorts the found names, so the assertions do not depend on the order a search returns.
 */
using System.Collections.Generic;
using UnityEngine;
using VeldaVel.Util;
using Xunit;

namespace Game.Tests
{
	public class SearchTests
	{
		static GameChar Make(string name, float x, float y, float z, int side)
		{
			GameChar c = CharacterTests.NewChar(GameCharCustom.enumCharCustomType.CharCustomType_ARPG_AI, new Vector3(x, y, z), side);
			c.gameObject.name = name;
			return c;
		}

		static List<string> Names(GameChar[] chars)
		{
			List<string> l = new List<string>();
			foreach (GameChar c in chars)
			{
				l.Add(c.name);
			}
			l.Sort();
			return l;
		}

		// The AI's search finds the nearest live enemy inside its range.
		[Fact]
		public void NearestLiveEnemyInRangeIsFound()
		{
			Host.Reset();
			GameChar ai = Make("ai", 0, 0, 0, 1);
			Make("ally", 1, 0, 0, 1);
			// HP 0 makes this the closest enemy but a dead one, so the search must pass over it
			// and pick near at distance 8.
			GameChar dead = Make("dead", 2, 0, 0, 0);
			dead.GetFightCtrl().SetHP(0);
			Make("near", 0, 0, 8, 0);
			Make("far", 0, 0, 20, 0);
			Make("outside", 40, 0, 0, 0);
			Assert.Equal("near", SearchTarget.SearchEnemyNearest(ai, 30f).name);
			// Within 5 there are only the ally at 1 and the dead enemy at 2, so no live enemy
			// qualifies and the search returns null.
			Assert.Null(SearchTarget.SearchEnemyNearest(ai, 5f));
		}

		[Fact]
		public void SearchKeepsTheHeightAndRadiusBandsAndTheComparer()
		{
			Host.Reset();
			GameChar me = Make("me", 0, 0, 0, 0);
			Make("in", 3, 0.5f, 0, 1);
			Make("edge", 0, -1, 5, 1);
			Make("high", 1, 1.5f, 0, 1);
			Make("wide", 5, 0, 1, 1);
			Make("ally", 1, 0, 1, 0);
			// With radius 5 and height band 1, in (3 away, 0.5 up) and edge (exactly 5 away, 1
			// down) stay. High is 1.5 up and wide is √26 ≈ 5.10 away, so both fall out.
			// FindEnemyComparer drops the same-side ally.
			GameChar[] found = CharacterManager.Instance.SearchTargets(me, Vector3.zero, 5f, 1f, CharacterManager.FindEnemyComparer);
			Assert.Equal(new List<string> { "edge", "in" }, Names(found));
			// Without a comparer the ally is kept too, but never the searcher.
			Assert.Equal(new List<string> { "ally", "edge", "in" }, Names(CharacterManager.Instance.SearchTargets(me, Vector3.zero, 5f, 1f)));
		}

		[Fact]
		public void FanSearchKeepsOnlyTargetsInsideTheAngle()
		{
			Host.Reset();
			GameChar me = Make("me", 0, 0, 0, 0);
			Make("ahead", 0, 0, 4, 1);
			// off30 and off60 both lie about 4 from the searcher (2² + 3.46² ≈ 16), at 30° and 60°
			// from the forward +z axis.
			Make("off30", 2, 0, 3.46f, 1);
			Make("off60", 3.46f, 0, 2, 1);
			Make("behind", 0, 0, -4, 1);
			// An angle of π/2 keeps 30° but not 60°, so it spans 45° each side; 1.5π spans 135°
			// each side, taking off60 but still not behind at 180°.
			Assert.Equal(new List<string> { "ahead", "off30" }, Names(CharacterManager.Instance.SearchTargets_InFan(me, Vector3.zero, 5f, 1f, Mathf.PI / 2f)));
			Assert.Equal(new List<string> { "ahead", "off30", "off60" }, Names(CharacterManager.Instance.SearchTargets_InFan(me, Vector3.zero, 5f, 1f, Mathf.PI * 1.5f)));
		}
	}
}
