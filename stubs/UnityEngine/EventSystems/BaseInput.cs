// Stand-in for the Unity engine: the input source of the UI event system, only the members the game calls.
namespace UnityEngine.EventSystems {
	public class BaseInput : UIBehaviour {
	}
}
