/*
 * Queues log messages from any thread under a lock and later writes them to the Unity console on
 * whichever thread calls Process. Every overload formats its text if needed and funnels it into
 * LogMessage. Process sends Error and Warning to their Unity calls and Debug and Info to the plain
 * log, then empties the queue.
 */
using System.Collections.Generic;
using System.Diagnostics;

namespace VeldaVel.Log
{
	public class LogThreadHelper
	{
		private class LogEntry
		{
			public LogLevel Level;
			public string Message;
		}

		private List<LogEntry> m_queuedLogs = new List<LogEntry>();

		public LogThreadHelper(string name)
		{
		}

		public void LogDebug(string message)
		{
			LogMessage(message, LogLevel.Debug);
		}

		public void LogDebug(string format, params object[] args)
		{
			// string.Format throws FormatException when a placeholder index exceeds the arguments,
			// before anything is queued.
			string message = string.Format(format, args);
			LogMessage(message, LogLevel.Debug);
		}

		public void LogError(string message)
		{
			LogMessage(message, LogLevel.Error);
		}

		public void LogError(string format, params object[] args)
		{
			string message = string.Format(format, args);
			LogMessage(message, LogLevel.Error);
		}

		public void LogInfo(string message)
		{
			LogMessage(message, LogLevel.Info);
		}

		public void LogInfo(string format, params object[] args)
		{
			string message = string.Format(format, args);
			LogMessage(message, LogLevel.Info);
		}

		private void LogMessage(string message, LogLevel level)
		{
			lock (m_queuedLogs)
			{
				LogEntry item = new LogEntry
				{
					Message = message,
					Level = level
				};
				m_queuedLogs.Add(item);
			}
		}

		public void LogWarning(string message)
		{
			LogMessage(message, LogLevel.Warning);
		}

		public void LogWarning(string format, params object[] args)
		{
			string message = string.Format(format, args);
			LogMessage(message, LogLevel.Warning);
		}

		/// <summary>
		/// Calls are compiled away unless LOG_SOURCE_ENABLED is defined, and queued entries then
		/// stay unflushed.
		/// </summary>
		[Conditional("LOG_SOURCE_ENABLED")]
		public void Process()
		{
			lock (m_queuedLogs)
			{
				foreach (LogEntry entry in m_queuedLogs)
				{
					switch (entry.Level)
					{
						case LogLevel.Error:
							UnityEngine.Debug.LogError(entry.Message);
							break;
						case LogLevel.Warning:
							UnityEngine.Debug.LogWarning(entry.Message);
							break;
						default:
							UnityEngine.Debug.Log(entry.Message);
							break;
					}
				}
				// Cleared inside the same lock, so another thread cannot add an entry between the
				// loop and the clear.
				m_queuedLogs.Clear();
			}
		}
	}
}
