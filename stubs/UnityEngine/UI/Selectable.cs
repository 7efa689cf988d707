// Stand-in for the Unity engine: the base of UI elements the user can select, only the members the game calls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class Selectable : UIBehaviour {
	}
}
