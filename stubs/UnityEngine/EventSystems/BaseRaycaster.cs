// Stand-in for the Unity engine: the base of the UI raycasters, only the members the game calls.
namespace UnityEngine.EventSystems {
	public abstract class BaseRaycaster : UIBehaviour {
	}
}
