// Stand-in for the Unity engine: makes a coroutine wait until the end of the frame, only the members the
// game calls.
namespace UnityEngine {
	public sealed class WaitForEndOfFrame : YieldInstruction {
	}
}
