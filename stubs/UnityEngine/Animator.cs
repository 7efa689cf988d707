// Stand-in for the Unity engine: the animator, only the members the game calls. It holds its controller.
namespace UnityEngine {
	public class Animator : Behaviour {
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
	}
}
