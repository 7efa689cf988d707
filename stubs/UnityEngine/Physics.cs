// Stand-in for the Unity engine: ray casts against the colliders, only the members the game calls.
using System.Collections.Generic;

namespace UnityEngine {
	public class Physics {
		private const int IgnoreRaycastLayer = 2;

		// Every enabled collider of an active object, except on the Ignore Raycast layer, that the ray enters.
		public static RaycastHit[] RaycastAll(Ray ray, float maxDistance) {
			List<RaycastHit> hits = new List<RaycastHit>();
			foreach (Collider collider in Collider.all.ToArray()) {
				GameObject go = collider.myGameObject;
				if (collider.myIsDestroyed || !collider.enabled || go.layer == IgnoreRaycastLayer || !go.activeInHierarchy) {
					continue;
				}
				RaycastHit hit;
				if (collider.raycast(ray, maxDistance, out hit)) {
					hits.Add(hit);
				}
			}
			return hits.ToArray();
		}
	}
}
