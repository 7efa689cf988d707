// Stand-in for the Unity engine: the immediate-mode GUI drawn in OnGUI, only the members the game calls.
// Nothing is drawn.
namespace UnityEngine {
	public class GUI {
		public static void Label(Rect position, string text) {
		}
	}
}
