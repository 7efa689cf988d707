// Stand-in for the Unity engine: the base of the UI event system's input modules, only the members the game calls.
namespace UnityEngine.EventSystems {
	public abstract class BaseInputModule : UIBehaviour {
	}
}
