// Stand-in for the Unity engine: a UI element that masks can clip, only the members the game calls.
namespace UnityEngine.UI {
	public class MaskableGraphic : Graphic {
	}
}
