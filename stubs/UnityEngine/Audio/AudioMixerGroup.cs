// Stand-in for the Unity engine: a mixer group, only the members the game calls.
namespace UnityEngine.Audio {
	public class AudioMixerGroup : Object {
	}
}
