// Stand-in for the Unity engine: the UI canvas, only the members the game calls.
namespace UnityEngine {
	public enum RenderMode {
		ScreenSpaceOverlay = 0
	}

	public sealed class Canvas : Behaviour {
		public RenderMode renderMode { get; set; }
	}
}
