// Stand-in for the Unity engine: the data sent with a UI event, only the members the game calls.
namespace UnityEngine.EventSystems {
	public class BaseEventData {
		private EventSystem myEventSystem;

		public BaseEventData(EventSystem eventSystem) {
			myEventSystem = eventSystem;
		}
	}
}
