// Stand-in for the Unity engine: the base of drawn UI elements, only the members the game calls.
using UnityEngine.EventSystems;

namespace UnityEngine.UI {
	public class Graphic : UIBehaviour {
		public virtual Color color { get; set; } = Color.white;
	}
}
