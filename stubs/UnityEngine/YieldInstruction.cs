// Stand-in for the Unity engine: the base of what a coroutine can wait for, only the members the game calls.
namespace UnityEngine {
	public class YieldInstruction {
	}
}
