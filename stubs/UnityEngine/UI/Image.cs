// Stand-in for the Unity engine: the UI image, only the members the game calls.
namespace UnityEngine.UI {
	public class Image : MaskableGraphic {
	}
}
