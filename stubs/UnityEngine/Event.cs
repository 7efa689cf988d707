// Stand-in for the Unity engine: the GUI event that OnGUI is called for, only the members the game calls.
namespace UnityEngine {
	public enum EventType {
		KeyDown = 4,
		KeyUp = 5,
		Repaint = 7
	}

	public sealed class Event {
		public static Event current { get; set; }

		public EventType type { get; set; }

		public KeyCode keyCode { get; set; }

		public bool isKey {
			get { return type == EventType.KeyDown || type == EventType.KeyUp; }
		}
	}
}
