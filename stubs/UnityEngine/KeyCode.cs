// Stand-in for the Unity engine: the key codes that the game names in its code and data, with the engine's
// values.
namespace UnityEngine {
	public enum KeyCode {
		None = 0,
		Return = 13,
		Escape = 27,
		C = 99,
		F = 102,
		K = 107,
		P = 112,
		Q = 113,
		R = 114,
		S = 115,
		T = 116,
		U = 117,
		F1 = 282,
		LeftAlt = 308,
	}
}
