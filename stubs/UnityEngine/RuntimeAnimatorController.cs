// Stand-in for the Unity engine: the animator's state machine asset, only the members the game calls.
namespace UnityEngine {
	public class RuntimeAnimatorController : Object {
	}
}
