// Stand-in for the Unity engine: the raycaster of a canvas, only the members the game calls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class GraphicRaycaster : BaseRaycaster {
	}
}
