using UnityEngine;

namespace ni {
	public static class UnityExtensions {
		/// <summary>
		/// Returns the component of type T on the object, adding one when there is none.
		/// </summary>
		public static T GetOrCreate<T>(this GameObject go) where T : Component {
			T component = go.GetComponent<T>();
			if (component == null) {
				component = go.AddComponent<T>();
			}
			return component;
		}

		public static T GetOrCreate<T>(this Component c) where T : Component {
			return c.gameObject.GetOrCreate<T>();
		}

		/// <summary>
		/// Depth-first search of the whole subtree below t (t itself excluded); null when no
		/// descendant has the name.
		/// </summary>
		public static Transform FindChildDeep(this Transform t, string name) {
			for (int i = 0; i < t.childCount; i++) {
				Transform child = t.GetChild(i);
				if (child.name == name) {
					return child;
				}
				Transform found = child.FindChildDeep(name);
				if (found != null) {
					return found;
				}
			}
			return null;
		}

		public static void SetLocalY(this Transform t, float y) {
			Vector3 p = t.localPosition;
			t.localPosition = new Vector3(p.x, y, p.z);
		}

		public static void SetLocalZ(this Transform t, float z) {
			Vector3 p = t.localPosition;
			t.localPosition = new Vector3(p.x, p.y, z);
		}

		public static void SetY(this Transform t, float y) {
			Vector3 p = t.position;
			t.position = new Vector3(p.x, y, p.z);
		}

		public static void SetZ(this Transform t, float z) {
			Vector3 p = t.position;
			t.position = new Vector3(p.x, p.y, z);
		}

		public static void setLayerDeep(this Transform t, int layer) {
			t.gameObject.layer = layer;
			for (int i = 0; i < t.childCount; i++) {
				t.GetChild(i).setLayerDeep(layer);
			}
		}

		/// <summary>
		/// True while the game runs (not in the editor's edit mode).
		/// </summary>
		public static bool isRuntime() {
			return Application.isPlaying;
		}
	}
}
