/*
 * Exercises the game's helper utilities: ini files, config text, XML readers, path helpers, bit
 * flags, enum names and time conversion. Tests that touch disk get a unique folder from NewTempDir
 * and delete it recursively in a finally block, so a failed assertion still cleans up. The last
 * test uses the TimeManager singleton and calls setup before reading its clock.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml;
using UnityEngine;
using VeldaVel.Res;
using VeldaVel.Util;
using Xunit;

namespace Game.Tests
{
	public class UtilityTests
	{
		/// <summary>
		/// Sword has a Description and Bow does not, so the enum tests cover both the description
		/// lookup and the fallback to the member name.
		/// </summary>
		enum Weapon
		{
			[Description("long sword")]
			Sword,
			Bow,
		}

		static string NewTempDir()
		{
			// The GUID's "N" format is 32 hex digits without hyphens, so each call gets a fresh
			// folder and parallel tests don't collide.
			string dir = Path.Combine(Path.GetTempPath(), "i12a-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			return dir;
		}

		[Fact]
		public void IniFileLoadsSavesAndReadsTypedValues()
		{
			string dir = NewTempDir();
			try
			{
				string file = Path.Combine(dir, "game.ini");
				// The file has a comment line, two sections, a value holding '=' and '&', and a
				// quoted value with inner spaces; the asserts show that keys are read without
				// naming a section, quotes are stripped while inner spaces stay, and spaces around
				// '=' are trimmed.
				File.WriteAllText(file, "; settings\r\n[net]\r\nurl = http://h/?a=1&b=2\r\nname=\"  hero \"\r\n[gfx]\r\nfull=true\r\nlevel=3\r\nscale=1.5\r\n");
				SimpleIniFile ini = new SimpleIniFile();
				ini.Load(file);
				Assert.Equal("http://h/?a=1&b=2", ini.GetString("url"));
				Assert.Equal("  hero ", ini.GetString("name"));
				Assert.True(ini.GetBool("full"));
				Assert.Equal(3, ini.GetInt("level"));
				// The third argument compares to four decimal places.
				Assert.Equal(1.5f, ini.GetFloat("scale"), 4);

				ini.SetInt("level", 4);
				ini.SetString("key", "a=b");
				// The "sub" folder doesn't exist yet, so this test relies on Save creating it.
				string saved = Path.Combine(dir, "sub", "saved.ini");
				ini.Save(saved);
				SimpleIniFile back = new SimpleIniFile();
				back.Load(saved);
				Assert.Equal(4, back.GetInt("level"));
				// Round-tripping "a=b" shows the key is split at the first '=' only.
				Assert.Equal("a=b", back.GetString("key"));
				Assert.Equal("http://h/?a=1&b=2", back.GetString("url"));
				Assert.Equal(1.5f, back.GetFloat("scale"), 4);
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void MissingIniFileKeyOrBadValueGivesTheDefault()
		{
			string dir = NewTempDir();
			try
			{
				SimpleIniFile ini = new SimpleIniFile();
				ini.SetInt("stale", 1);
				// Loading a missing file doesn't throw, and the key set before it is gone
				// afterwards.
				ini.Load(Path.Combine(dir, "none.ini"));
				Assert.False(ini.HasKey("stale"));
				Assert.Equal(7, ini.GetInt("level", 7));
				Assert.Equal("d", ini.GetString("name", "d"));

				string file = Path.Combine(dir, "bad.ini");
				File.WriteAllText(file, "level=high\nfull=1\n");
				ini.Load(file);
				// "high" isn't an int, so the default 7 comes back.
				Assert.Equal(7, ini.GetInt("level", 7));
				Assert.True(ini.GetBool("full", true));
				Assert.Equal(2.5f, ini.GetFloat("scale", 2.5f), 4);
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void ConfigTextKeepsSectionsSkipsCommentsAndStripsQuotes()
		{
			List<string> got = new List<string>();
			// Trace: "top=0" comes before any section and gets an empty base key; the ';' line,
			// the '//' line and the blank line are skipped; a lone quote is kept as is; "[bad" has
			// no closing bracket, so it's dropped and the section stays "a"; "x=y=z" splits at the
			// first '='.
			string text = "top=0\n; comment\n// note\n\n[a]\nk = \"v w\"\nq=\"\n[bad\nx=y=z\n[b]\nk=2\n";
			bool ok = ResUtil.ParseConfigText(text, delegate(string baseKey, string subKey, string val, object user)
			{
				got.Add(baseKey + "|" + subKey + "|" + val + "|" + user);
			}, "u");
			Assert.True(ok);
			Assert.Equal(new string[] { "|top|0|u", "a|k|v w|u", "a|q|\"|u", "a|x|y=z|u", "b|k|2|u" }, got.ToArray());
		}

		[Fact]
		public void XmlHelpersReadValuesAttributesAndVectors()
		{
			XmlDocument doc = new XmlDocument();
			doc.LoadXml("<root><hp>12</hp><name> bob </name><pos>1,2.5,-3</pos><e a=\"4.5\" v=\"0,1,2\"/></root>");
			XmlNode root = doc.DocumentElement;
			XmlNode e = root.SelectSingleNode("e");
			Assert.Equal(12, Xml.GetValue<int>(root, "hp", 0));
			Assert.Equal(7, Xml.GetValue<int>(root, "missing", 7));
			// " bob " isn't an int, so the default 5 comes back, while GetStringValue returns it
			// trimmed.
			Assert.Equal(5, Xml.GetValue<int>(root, "name", 5));
			Assert.Equal("bob", Xml.GetStringValue(root, "name", ""));
			Assert.Equal(new Vector3(1f, 2.5f, -3f), Xml.GetVector3(root, "pos", Vector3.zero));
			// "12" isn't three comma-separated parts, so the default comes back.
			Assert.Equal(Vector3.one, Xml.GetVector3(root, "hp", Vector3.one));
			Assert.Equal(4.5f, Xml.GetAttribute<float>(e, "a"), 4);
			Assert.Equal(9, Xml.GetAttribute<int>(e, "missing", 9));
			Assert.Equal(new Vector3(0f, 1f, 2f), Xml.GetAttributeVector3(e, "v", Vector3.zero));

			Vector3 v = new Vector3(1.25f, -2f, 3f);
			Vector3 parsed = Vector3.zero;
			Assert.True(MathUtil.TryGetVector3FromString(Xml.Vector3ToString(v), ref parsed));
			Assert.Equal(v, parsed);
			Assert.False(MathUtil.TryGetVector3FromString("1,x,2", ref parsed));
			Assert.False(MathUtil.TryGetVector3FromString("1,2", ref parsed));
			// Failed parses leave the ref argument unchanged.
			Assert.Equal(v, parsed);
			// Whole numbers are written without a decimal part, as "-2".
			Assert.Equal("1.25,-2,3", MathUtil.Vector3ToString(v));
		}

		[Fact]
		public void PathUtilMakesFoldersListsFilesAndRelativePaths()
		{
			string dir = NewTempDir();
			try
			{
				string file = Path.Combine(dir, "a", "b", "c.txt");
				// Creates the parent folders of a file path, here "a/b".
				PathUtil.SurePath(file);
				File.WriteAllText(file, "c");
				File.WriteAllText(Path.Combine(dir, "top.txt"), "t");
				List<string> files = PathUtil.GetFilesInDir(dir);
				files.Sort();
				// Files in subfolders are included, as full paths; sorting fixes the order because
				// "a" sorts before "top.txt".
				Assert.Equal(new string[] { Path.GetFullPath(file), Path.Combine(dir, "top.txt") }, files.ToArray());
				Assert.Empty(PathUtil.GetFilesInDir(Path.Combine(dir, "none")));

				string head = PathUtil.GetAbsFileHead();
				Assert.Equal(Directory.GetCurrentDirectory().Replace('\\', '/') + "/UData/", head);
				Assert.Equal("effects/hit.assetbundle", PathUtil.ToRelativePath(head + "effects/hit.assetbundle"));
				// A path not under the data head comes back unchanged.
				Assert.Equal("/else/x", PathUtil.ToRelativePath("/else/x"));
			}
			finally
			{
				Directory.Delete(dir, true);
			}
		}

		[Fact]
		public void BitEnumAndTimeHelpers()
		{
			int flags = 0;
			Assert.Equal(5, BitUtil.SET_BITS(ref flags, 5));
			// Clearing bit 1 turns 5 into 4.
			BitUtil.CLR_BITS(ref flags, 1);
			Assert.Equal(4, flags);
			Assert.True(BitUtil.BIT_ENABLED(flags, 4));
			Assert.True(BitUtil.BIT_DISABLED(flags, 1));
			// 6 & 3 is 2, which matches the expected value.
			Assert.True(BitUtil.BIT_CMP_MASK(6, 3, 2));

			Assert.Equal("long sword", EnumUtils.GetString(Weapon.Sword));
			Assert.Equal("Bow", EnumUtils.GetString(Weapon.Bow));
			Assert.Equal(Weapon.Sword, EnumUtils.GetEnum<Weapon>("long sword"));
			Assert.Equal(Weapon.Bow, EnumUtils.GetEnum<Weapon>("bow", StringComparison.OrdinalIgnoreCase));
			Assert.Throws<ArgumentException>(delegate() { EnumUtils.GetEnum<Weapon>("axe"); });
			Assert.Equal(Weapon.Bow, EnumUtils.Parse<Weapon>("Bow"));
			// Where GetEnum throws on an unknown name, Parse returns Sword, the enum's zero value.
			Assert.Equal(Weapon.Sword, EnumUtils.Parse<Weapon>("axe"));

			long epochTicks = new DateTime(1970, 1, 1).Ticks;
			Assert.Equal(10, Game.Manager.TimeManager.normalizeTickToCompatibleSecs(epochTicks + 10 * TimeSpan.TicksPerSecond));
			Assert.Equal(1500L, Game.Manager.TimeManager.normalizeTickToCompatibleMsecs(epochTicks + 1500 * TimeSpan.TicksPerMillisecond));
			Assert.Equal(epochTicks + 10 * TimeSpan.TicksPerSecond, Game.Manager.TimeManager.normalizeSecsToDotNETTick(10));
			Assert.Equal(epochTicks + TimeSpan.TicksPerMillisecond, Game.Manager.TimeManager.normalizeTickToDotNETMsecs(1));
			// The first time minus the second: two days less one hour is 47 hours.
			Assert.Equal(TimeSpan.FromHours(47), Game.Manager.TimeManager.diffDateTimeStr("2020-01-03 00:00", "2020-01-01 01:00"));

			Game.Manager.TimeManager clock = Game.Manager.TimeManager.instance();
			clock.setup();
			Assert.True(Math.Abs((clock.Now - DateTime.Now).TotalSeconds) < 1);
			// 47 hours ago counts as one whole day.
			Assert.Equal(1, clock.daysToNow(clock.Now.AddHours(-47)));
			// The range allows for the clock moving between the two reads.
			Assert.InRange(clock.secondsToNow(clock.Now.AddSeconds(90)), 89, 90);
		}
	}
}
