// Stand-in for the Unity engine: the log, only the members the game calls. Messages go to the standard
// output (warnings and errors with a prefix) and to Application.logMessageReceived.
using System;

namespace UnityEngine {
	public static class Debug {
		public static void Log(object message) {
			write(LogType.Log, message == null ? "Null" : message.ToString(), string.Empty);
		}

		public static void LogWarning(object message) {
			write(LogType.Warning, message == null ? "Null" : message.ToString(), string.Empty);
		}

		public static void LogError(object message) {
			write(LogType.Error, message == null ? "Null" : message.ToString(), string.Empty);
		}

		public static void LogException(Exception exception) {
			logException(exception, exception.StackTrace ?? string.Empty);
		}

		internal static void logException(Exception exception, string stackTrace) {
			write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, stackTrace);
		}

		// Plain messages carry no stack trace in the stand-in.
		private static void write(LogType type, string message, string stackTrace) {
			switch (type) {
				case LogType.Warning:
					Console.WriteLine("Warning: " + message);
					break;
				case LogType.Error:
					Console.WriteLine("Error: " + message);
					break;
				case LogType.Exception:
					Console.WriteLine(message + "\n" + stackTrace);
					break;
				default:
					Console.WriteLine(message);
					break;
			}
			Application.sendLogMessage(message, stackTrace, type);
		}
	}
}
