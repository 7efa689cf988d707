// Stand-in for the Unity engine: what Physics.RaycastAll reports for one collider, only the members the
// game calls.
namespace UnityEngine {
	public struct RaycastHit {
		internal Collider myCollider;

		public Collider collider {
			get { return myCollider; }
		}

		public Vector3 point { get; set; }

		public float distance { get; set; }

		// The triangle hit on a MeshCollider; -1 for other colliders.
		public int triangleIndex { get; internal set; }
	}
}
