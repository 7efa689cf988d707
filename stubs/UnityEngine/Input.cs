// Stand-in for the Unity engine: mouse, wheel and typed text, only the members the game calls. The player feeds it
// (EngineLoop); the button edges are worked out at the start of each frame. Keys reach the game as Events
// in OnGUI.
using System.Text;

namespace UnityEngine {
	public class Input {
		private static Vector3 myMousePosition;
		private static bool[] myHeldButtons = new bool[3];
		private static bool[] myButtons = new bool[3];
		private static bool[] myButtonsDown = new bool[3];
		private static StringBuilder myTyped = new StringBuilder();
		private static string myInputString = string.Empty;
		private static float myScrolled;
		private static float myScrollWheel;

		public static Vector3 mousePosition {
			get { return myMousePosition; }
		}

		public static bool GetMouseButton(int button) {
			return myButtons[button];
		}

		public static bool GetMouseButtonDown(int button) {
			return myButtonsDown[button];
		}

		// Only the wheel ("Mouse ScrollWheel") is fed by the player.
		public static float GetAxis(string axisName) {
			return axisName == "Mouse ScrollWheel" ? myScrollWheel : 0f;
		}

		// The characters typed this frame.
		public static string inputString {
			get { return myInputString; }
		}

		internal static void setMousePosition(Vector3 position) {
			myMousePosition = position;
		}

		internal static void setMouseButton(int button, bool held) {
			myHeldButtons[button] = held;
		}

		internal static void scroll(float amount) {
			myScrolled += amount;
		}

		internal static void type(string text) {
			myTyped.Append(text);
		}

		internal static void beginFrame() {
			for (int i = 0; i < myButtons.Length; i++) {
				myButtonsDown[i] = myHeldButtons[i] && !myButtons[i];
				myButtons[i] = myHeldButtons[i];
			}
			myInputString = myTyped.ToString();
			myTyped.Clear();
			myScrollWheel = myScrolled;
			myScrolled = 0f;
		}

		internal static void endFrame() {
			myInputString = string.Empty;
			myScrollWheel = 0f;
		}
	}
}
