using ni.utils.log;
using ni.utils.log.ui;
using UnityEngine;

namespace ni {
	/// <summary>
	/// Framework log: every message goes to the Unity console and is kept in
	/// NILoggerAppWindow.LogInfo, which the logger window shows and SAVE_ERRORMANAGER_INFO writes
	/// to log.txt. The colour only tinted the editor console, so the text goes out plain as
	/// "[channel] message".
	/// </summary>
	public static class log {
		public static void i(string color, string channel, string message) {
			add(LogSeverity.Message, channel, message);
			Debug.Log(format(channel, message));
		}

		public static void w(string color, string channel, string message) {
			add(LogSeverity.Warning, channel, message);
			Debug.LogWarning(format(channel, message));
		}

		public static void e(string color, string channel, string message) {
			add(LogSeverity.Error, channel, message);
			Debug.LogError(format(channel, message));
		}

		public static void error(string channel, string message) {
			e("red", channel, message);
		}

		private static void add(LogSeverity severity, string channel, string message) {
			NILoggerAppWindow.LogInfo.Add(new LogMessage(severity, channel, message));
		}

		private static string format(string channel, string message) {
			return "[" + channel + "] " + message;
		}
	}
}
