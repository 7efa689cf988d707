// Stand-in for the Unity engine: the data sent with a pointer (mouse) UI event, only the members the game calls.
namespace UnityEngine.EventSystems {
	public class PointerEventData : BaseEventData {
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) {
		}
	}
}
