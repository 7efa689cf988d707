// Stand-in for the Unity engine: the canvas scaler, only the members the game calls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class CanvasScaler : UIBehaviour {
	}
}
