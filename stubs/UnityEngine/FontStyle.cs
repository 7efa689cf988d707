// Stand-in for the Unity engine: the font style enum, only the members the game calls.
namespace UnityEngine {
	public enum FontStyle {
		Normal = 0,
		Bold = 1,
		Italic = 2,
		BoldAndItalic = 3
	}
}
