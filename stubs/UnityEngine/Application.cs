// Stand-in for the Unity engine: the application, only the members the game calls. It is a built player,
// never the editor.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine {
	public class Application {
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		public static event LogCallback logMessageReceived;

		private static bool myInLogCallback;

		public static bool isEditor {
			get { return false; }
		}

		public static bool isPlaying {
			get { return true; }
		}

		// The name of the host program, as the stand-in has no project settings.
		public static string productName {
			get {
				Assembly entry = Assembly.GetEntryAssembly();
				return entry != null ? entry.GetName().Name : "Player";
			}
		}

		// Relative to the working folder, as the game's own files are.
		public static string streamingAssetsPath {
			get { return Path.GetFullPath("Assets/StreamingAssets"); }
		}

		// A message logged by a handler is not passed to the handlers again.
		internal static void sendLogMessage(string condition, string stackTrace, LogType type) {
			LogCallback handlers = logMessageReceived;
			if (handlers == null || myInLogCallback) {
				return;
			}
			myInLogCallback = true;
			try {
				handlers(condition, stackTrace, type);
			} catch (Exception e) {
				Console.WriteLine(e);
			} finally {
				myInLogCallback = false;
			}
		}
	}
}
