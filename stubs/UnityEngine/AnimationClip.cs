// Stand-in for the Unity engine: the animation clip asset, only the members the game calls.
namespace UnityEngine {
	public class AnimationClip : Object {
	}
}
