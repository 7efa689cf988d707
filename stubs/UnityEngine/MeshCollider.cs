// Stand-in for the Unity engine: a collider shaped by a mesh's triangles, only the members the game calls.
// Added to an object whose MeshFilter has a mesh, it takes that mesh, as in the engine.
using System;

namespace UnityEngine {
	public class MeshCollider : Collider {
		public Mesh sharedMesh { get; set; }

		internal override void onAdded() {
			base.onAdded();
			MeshFilter filter = myGameObject.GetComponent<MeshFilter>();
			if (filter != null) {
				sharedMesh = filter.mesh;
			}
		}

		internal override bool getWorldBox(out Vector3 min, out Vector3 max) {
			min = max = Vector3.zero;
			if (sharedMesh == null || sharedMesh.vertices.Length == 0) {
				return false;
			}
			Bounds local = sharedMesh.bounds;
			worldBoxOf(local.min, local.max, out min, out max);
			return true;
		}

		// The nearest triangle the ray crosses, from either side.
		internal override bool raycast(Ray ray, float maxDistance, out RaycastHit hit) {
			// Triangles seen from behind are hit as well. With default settings the engine's ray
			// passes through the back faces of a mesh collider.
			hit = new RaycastHit();
			if (sharedMesh == null) {
				return false;
			}
			Vector3[] vertices = sharedMesh.vertices;
			int[] triangles = sharedMesh.triangles;
			Transform t = myGameObject.transform;
			Vector3[] world = new Vector3[vertices.Length];
			for (int i = 0; i < vertices.Length; i++) {
				world[i] = t.TransformPoint(vertices[i]);
			}
			float best = float.PositiveInfinity;
			int bestTriangle = -1;
			for (int i = 0; i + 2 < triangles.Length; i += 3) {
				float distance;
				if (raycastTriangle(ray, world[triangles[i]], world[triangles[i + 1]], world[triangles[i + 2]], out distance) && distance < best && distance <= maxDistance) {
					best = distance;
					bestTriangle = i / 3;
				}
			}
			if (bestTriangle < 0) {
				return false;
			}
			hit.myCollider = this;
			hit.point = ray.origin + ray.direction * best;
			hit.distance = best;
			hit.triangleIndex = bestTriangle;
			return true;
		}

		// Moller-Trumbore.
		private static bool raycastTriangle(Ray ray, Vector3 a, Vector3 b, Vector3 c, out float distance) {
			distance = 0f;
			Vector3 e1 = b - a;
			Vector3 e2 = c - a;
			Vector3 d = ray.direction;
			Vector3 p = cross(d, e2);
			float det = dot(e1, p);
			if (Math.Abs(det) < 1e-12f) {
				return false;
			}
			float inv = 1f / det;
			Vector3 s = ray.origin - a;
			float u = dot(s, p) * inv;
			if (u < 0f || u > 1f) {
				return false;
			}
			Vector3 q = cross(s, e1);
			float v = dot(d, q) * inv;
			if (v < 0f || u + v > 1f) {
				return false;
			}
			distance = dot(e2, q) * inv;
			return distance >= 0f;
		}

		private static Vector3 cross(Vector3 a, Vector3 b) {
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		private static float dot(Vector3 a, Vector3 b) {
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}
	}
}
