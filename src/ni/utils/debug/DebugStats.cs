using ni.core;
using UnityEngine;

namespace ni.utils.debug {
	/// <summary>
	/// Shows the frame rate that BaseBootManager measures in the top-left corner.
	/// </summary>
	public class DebugStats : MonoBehaviour {
		private Rect myRect = new Rect(10, 10, 200, 20);

		private void OnGUI() {
			GUI.Label(myRect, "FPS: " + BaseBootManager.Fps.ToString("F1"));
		}
	}
}
