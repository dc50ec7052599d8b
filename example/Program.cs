using System;
using System.Globalization;
using UnityEngine;
using VeldaVel.Res;

namespace Example
{
	/// <summary>
	/// Does Unity's part only: builds the scene objects the scripts expect, then runs frames for
	/// the game seconds given on the command line (default 20), and prints each character as the
	/// screen would show it.
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			float seconds = 20f;
			if (args.Length > 0)
			{
				seconds = float.Parse(args[0], CultureInfo.InvariantCulture);
			}

			new GameObject("Anchor");

			GameObject app = new GameObject("App");
			app.AddComponent<AppComponent>();
			app.AddComponent<CommonTaskDriver>();

			GameObject cam = new GameObject("Main Camera");
			cam.tag = "MainCamera";
			cam.AddComponent<Camera>();
			cam.AddComponent<AudioListener>();

			Host.RunSeconds(seconds);
			Console.WriteLine("Ran " + seconds + " game seconds (" + Time.frameCount + " frames).");
			foreach (GameObject go in GameObject.FindGameObjectsWithTag("GameChar"))
			{
				GameChar c = go.GetComponent<GameChar>();
				Vector3 p = c.transform.position;
				FightController fight = c.GetFightCtrl();
				Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0} pos=({1:F2}, {2:F2}, {3:F2}) hp={4}/{5}",
					c.name, p.x, p.y, p.z, fight.GetHP(), fight.GetHPMax()));
			}
		}
	}
}
