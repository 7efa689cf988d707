// Stand-in for the Unity engine: the text alignment enum, only the members the game calls.
namespace UnityEngine {
	public enum TextAlignment {
		Left = 0,
		Center = 1,
		Right = 2
	}
}
