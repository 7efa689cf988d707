// Stand-in for the Unity engine: the ShadowCastingMode enum, only the members the game calls.
namespace UnityEngine.Rendering {
	public enum ShadowCastingMode {
		Off = 0
	}
}
