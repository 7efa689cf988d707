// Stand-in for the Unity engine: the player's window, only the members the game calls. The player sets its
// first size (EngineLoop); a change asked for by the game takes effect at the end of the frame, as in the engine.
namespace UnityEngine {
	public sealed class Screen {
		internal static int myWidth = 1024;
		internal static int myHeight = 768;
		private static bool myFullScreen;
		private static int myNewWidth = -1;
		private static int myNewHeight;
		private static bool myNewFullScreen;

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

		// Called by EngineLoop at the end of the frame.
		internal static void applyResolution() {
			if (myNewWidth < 0) {
				return;
			}
			myWidth = myNewWidth;
			myHeight = myNewHeight;
			myFullScreen = myNewFullScreen;
			myNewWidth = -1;
		}
	}
}
