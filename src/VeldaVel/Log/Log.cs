/*
 * Each channel adds its name in brackets to the message and sends it through Debug.Log. The static
 * Log class holds the shared channels.
 */
using UnityEngine;

namespace VeldaVel.Log
{
	/// <summary>
	/// One named log channel, printed through the engine's log.
	/// </summary>
	public class Logger
	{
		private string _name;

		public Logger(string name)
		{
			_name = name;
		}

		public void Print(string msg)
		{
			Debug.Log("[" + _name + "] " + msg);
		}

		public void Print(string format, params object[] args)
		{
			// string.Format uses the current culture.
			Print(string.Format(format, args));
		}

		public void ScreenPrint(string msg)
		{
			// Only logs; nothing is drawn on screen.
			Print(msg);
		}
	}

	public static class Log
	{
		public static Logger Asset = new Logger("Asset");
		public static Logger Dfk = new Logger("Dfk");
		public static Logger Network = new Logger("Network");
	}
}
