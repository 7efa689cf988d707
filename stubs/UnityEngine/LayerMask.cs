// Stand-in for the Unity engine: layer names, only the members the game calls. The engine's built-in layers
// keep their numbers; the game's own layers (a project setting the stand-in does not have) get the first
// free user layers.
using System.Collections.Generic;

namespace UnityEngine {
	public struct LayerMask {
		private static Dictionary<string, int> myLayers = new Dictionary<string, int> {
			{ "Default", 0 },
			{ "TransparentFX", 1 },
			{ "Ignore Raycast", 2 },
			{ "Water", 4 },
			{ "UI", 5 },
			{ "CompoundButton", 8 },
			{ "SlideArea", 9 },
			{ "Offscreen", 10 },
			{ "Offscreen1", 11 },
			{ "Tutorial", 12 }
		};

		// -1 for an unknown name.
		public static int NameToLayer(string layerName) {
			int layer;
			return myLayers.TryGetValue(layerName, out layer) ? layer : -1;
		}
	}
}
