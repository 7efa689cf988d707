using UnityEngine;

namespace ni.game.based {
	public static class TransformExtensions {
		public static void SetLocalX(this Transform t, float x) {
			Vector3 p = t.localPosition;
			t.localPosition = new Vector3(x, p.y, p.z);
		}

		/// <summary>
		/// Returns a copy of v with x replaced; v itself is a value and stays as it was.
		/// </summary>
		public static Vector3 SetX(this Vector3 v, float x) {
			return new Vector3(x, v.y, v.z);
		}

		public static Vector3 SetY(this Vector3 v, float y) {
			return new Vector3(v.x, y, v.z);
		}

		public static Vector3 SetZ(this Vector3 v, float z) {
			return new Vector3(v.x, v.y, z);
		}
	}
}
