// Stand-in for the Unity engine: the LightProbeUsage enum, only the members the game calls.
namespace UnityEngine.Rendering {
	public enum LightProbeUsage {
		Off = 0
	}
}
