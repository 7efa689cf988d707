// Stand-in for the Unity engine: the base of the UI and event-system behaviours, only the members the game calls.
namespace UnityEngine.EventSystems {
	public abstract class UIBehaviour : MonoBehaviour {
	}
}
