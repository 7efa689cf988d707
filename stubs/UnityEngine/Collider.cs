// Stand-in for the Unity engine: the base of the shapes that Physics.RaycastAll hits, only the members the
// game calls (plus bounds, the world box, which the player uses to click an object).
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Collider : Component {
		// Every live collider in the order it was added.
		private static List<Collider> myAll = new List<Collider>();

		public bool enabled { get; set; } = true;

		internal static List<Collider> all {
			get { return myAll; }
		}

		public Bounds bounds {
			get {
				Vector3 min, max;
				if (!getWorldBox(out min, out max)) {
					return new Bounds(transform.position, Vector3.zero);
				}
				return new Bounds((min + max) * 0.5f, max - min);
			}
		}

		internal override void onAdded() {
			myAll.Add(this);
		}

		internal override void onRemoved() {
			myAll.Remove(this);
		}

		// The world box holding the shape; false when there is no shape.
		internal virtual bool getWorldBox(out Vector3 min, out Vector3 max) {
			min = max = Vector3.zero;
			return false;
		}

		internal virtual bool raycast(Ray ray, float maxDistance, out RaycastHit hit) {
			hit = new RaycastHit();
			return false;
		}

		// The world box of a local box, from its eight corners.
		internal void worldBoxOf(Vector3 localMin, Vector3 localMax, out Vector3 min, out Vector3 max) {
			Transform t = myGameObject.transform;
			min = max = t.TransformPoint(localMin);
			for (int i = 1; i < 8; i++) {
				Vector3 corner = new Vector3((i & 1) != 0 ? localMax.x : localMin.x, (i & 2) != 0 ? localMax.y : localMin.y, (i & 4) != 0 ? localMax.z : localMin.z);
				Vector3 p = t.TransformPoint(corner);
				min = Vector3.Min(min, p);
				max = Vector3.Max(max, p);
			}
		}

		// Where the ray enters the box, not counting a box the ray starts in.
		internal static bool raycastBox(Ray ray, Vector3 min, Vector3 max, float maxDistance, out float distance) {
			float enter = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			distance = 0f;
			for (int axis = 0; axis < 3; axis++) {
				float o = axis == 0 ? ray.origin.x : axis == 1 ? ray.origin.y : ray.origin.z;
				float d = axis == 0 ? ray.direction.x : axis == 1 ? ray.direction.y : ray.direction.z;
				float lo = axis == 0 ? min.x : axis == 1 ? min.y : min.z;
				float hi = axis == 0 ? max.x : axis == 1 ? max.y : max.z;
				if (Math.Abs(d) < 1e-12f) {
					if (o < lo || o > hi) {
						return false;
					}
					continue;
				}
				float t1 = (lo - o) / d;
				float t2 = (hi - o) / d;
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			if (enter > exit || enter < 0f || enter > maxDistance) {
				return false;
			}
			distance = enter;
			return true;
		}
	}
}
