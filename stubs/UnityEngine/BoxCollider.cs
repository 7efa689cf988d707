// Stand-in for the Unity engine: a box collider (center and size in local space), only the members the
// game calls.
namespace UnityEngine {
	public class BoxCollider : Collider {
		public Vector3 center { get; set; } = Vector3.zero;

		public Vector3 size { get; set; } = Vector3.one;

		internal override bool getWorldBox(out Vector3 min, out Vector3 max) {
			Vector3 half = size * 0.5f;
			worldBoxOf(center - half, center + half, out min, out max);
			return true;
		}

		internal override bool raycast(Ray ray, float maxDistance, out RaycastHit hit) {
			hit = new RaycastHit();
			Vector3 min, max;
			float distance;
			getWorldBox(out min, out max);
			if (!raycastBox(ray, min, max, maxDistance, out distance)) {
				return false;
			}
			hit.myCollider = this;
			hit.point = ray.origin + ray.direction * distance;
			hit.distance = distance;
			hit.triangleIndex = -1;
			return true;
		}
	}
}
