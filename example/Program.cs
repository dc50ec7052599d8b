using System;
using System.Globalization;
using UnityEngine;
using VeldaVel.Res;

namespace Example
{
	/// <summary>
	/// Does Unity's part only: builds the scene objects the scripts expect, then runs frames for
	/// the game seconds given on the command line (default 10).
	/// </summary>
	public static class Program
	{
		public static void Main(string[] args)
		{
			float seconds = 10f;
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
		}
	}
}
