// Stand-in for the Unity engine: the player's window, only the members the game calls. The player sets its
// first size (EngineLoop); a change asked for by the game takes effect at the end of the frame, as in the engine.
// As a built player does, it keeps the fullscreen mode in PlayerPrefs and starts in the mode it was left in.
namespace UnityEngine {
	public sealed class Screen {
		internal static int myWidth = 1024;
		internal static int myHeight = 768;
		private static bool myFullScreen;
		private static int myNewWidth = -1;
		private static int myNewHeight;
		private static bool myNewFullScreen;
		private const string FULLSCREEN_KEY = "Screenmanager Is Fullscreen mode";

		public static int width {
			get { return myWidth; }
		}

		public static int height {
			get { return myHeight; }
		}

		public static bool fullScreen {
			get { return myFullScreen; }
			set { SetResolution(myNewWidth >= 0 ? myNewWidth : myWidth, myNewWidth >= 0 ? myNewHeight : myHeight, value); }
		}

		public static void SetResolution(int width, int height, bool fullscreen) {
			myNewWidth = width;
			myNewHeight = height;
			myNewFullScreen = fullscreen;
		}

		// Called by EngineLoop when the player sets the first size.
		internal static void restoreFullScreen() {
			myFullScreen = PlayerPrefs.GetInt(FULLSCREEN_KEY, 0) == 1;
		}

		// Called by EngineLoop at the end of the frame.
		internal static void applyResolution() {
			if (myNewWidth < 0) {
				return;
			}
			myWidth = myNewWidth;
			myHeight = myNewHeight;
			if (myFullScreen != myNewFullScreen) {
				PlayerPrefs.SetInt(FULLSCREEN_KEY, myNewFullScreen ? 1 : 0);
			}
			myFullScreen = myNewFullScreen;
			myNewWidth = -1;
		}
	}
}
