// Stand-in for the Unity engine: the axis-aligned box, only the members the game calls.
namespace UnityEngine {
	public struct Bounds {
		public Vector3 center { get; set; }
		public Vector3 extents { get; set; }

		public Bounds(Vector3 center, Vector3 size) {
			this.center = center;
			this.extents = size * 0.5f;
		}

		public Vector3 size {
			get { return extents * 2f; }
			set { extents = value * 0.5f; }
		}

		public Vector3 min { get { return center - extents; } }

		public Vector3 max { get { return center + extents; } }

		public void Encapsulate(Vector3 point) {
			Vector3 lo = Vector3.Min(min, point);
			Vector3 hi = Vector3.Max(max, point);
			center = (lo + hi) * 0.5f;
			extents = (hi - lo) * 0.5f;
		}

		public override string ToString() {
			return string.Format("Center: {0}, Extents: {1}", center, extents);
		}
	}
}
