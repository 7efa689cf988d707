// Stand-in for the Unity engine: the mouse and keyboard input module of the UI event system, only the
// members the game calls.
namespace UnityEngine.EventSystems {
	public class StandaloneInputModule : BaseInputModule {
	}
}
