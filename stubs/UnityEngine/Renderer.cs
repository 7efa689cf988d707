// Stand-in for the Unity engine: the renderer base, only the members the game calls. Nothing is drawn;
// it holds its settings and gives the world bounds of what it would draw.
using UnityEngine.Rendering;

namespace UnityEngine {
	public class Renderer : Component {
		public Material sharedMaterial { get; set; }

		public int sortingOrder { get; set; }

		public ShadowCastingMode shadowCastingMode { get; set; }

		public LightProbeUsage lightProbeUsage { get; set; }

		public ReflectionProbeUsage reflectionProbeUsage { get; set; }

		public bool receiveShadows { get; set; } = true;

		// What is drawn, in local units.
		internal virtual Bounds localBounds {
			get { return new Bounds(); }
		}

		// The box in world space that holds the local box as the transform places it.
		public Bounds bounds {
			get {
				Bounds local = localBounds;
				Vector3 min = local.min;
				Vector3 max = local.max;
				Bounds world = new Bounds(transform.TransformPoint(min), Vector3.zero);
				for (int i = 1; i < 8; i++) {
					Vector3 corner = new Vector3((i & 1) != 0 ? max.x : min.x, (i & 2) != 0 ? max.y : min.y, (i & 4) != 0 ? max.z : min.z);
					world.Encapsulate(transform.TransformPoint(corner));
				}
				return world;
			}
		}
	}
}
