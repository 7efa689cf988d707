// Stand-in for the Unity engine: the UI event system (which object is selected), only the members the game
// calls. As in the engine, the last one enabled is the current one.
namespace UnityEngine.EventSystems {
	public class EventSystem : UIBehaviour {
		public static EventSystem current { get; set; }

		private GameObject mySelected;

		public void SetSelectedGameObject(GameObject selected, BaseEventData pointer) {
			mySelected = selected;
		}

		private void OnEnable() {
			current = this;
		}

		private void OnDisable() {
			if (current == this) {
				current = null;
			}
		}
	}
}
