// Stand-in for the Unity engine: the ReflectionProbeUsage enum, only the members the game calls.
namespace UnityEngine.Rendering {
	public enum ReflectionProbeUsage {
		Off = 0
	}
}
