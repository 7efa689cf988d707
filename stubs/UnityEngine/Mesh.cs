// Stand-in for the Unity engine: the mesh, only the members the game calls. It holds its arrays and
// keeps its bounds from the vertices, as the engine does when vertices are set.
namespace UnityEngine {
	public sealed class Mesh : Object {
		private Vector3[] myVertices = new Vector3[0];

		public Vector3[] vertices {
			get { return (Vector3[])myVertices.Clone(); }
			set {
				myVertices = (Vector3[])value.Clone();
				recalculateBounds();
			}
		}

		public Vector2[] uv { get; set; } = new Vector2[0];

		public int[] triangles { get; set; } = new int[0];

		public Vector3[] normals { get; set; } = new Vector3[0];

		public Bounds bounds { get; private set; }

		public void Clear() {
			myVertices = new Vector3[0];
			uv = new Vector2[0];
			triangles = new int[0];
			normals = new Vector3[0];
			bounds = new Bounds();
		}

		private void recalculateBounds() {
			if (myVertices.Length == 0) {
				bounds = new Bounds();
				return;
			}
			Bounds b = new Bounds(myVertices[0], Vector3.zero);
			for (int i = 1; i < myVertices.Length; i++) {
				b.Encapsulate(myVertices[i]);
			}
			bounds = b;
		}

		// Each vertex gets the normalized sum of the normals of the triangles that use it.
		public void RecalculateNormals() {
			Vector3[] result = new Vector3[myVertices.Length];
			int[] tris = triangles;
			for (int i = 0; i + 2 < tris.Length; i += 3) {
				Vector3 a = myVertices[tris[i + 1]] - myVertices[tris[i]];
				Vector3 b = myVertices[tris[i + 2]] - myVertices[tris[i]];
				Vector3 n = new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
				result[tris[i]] += n;
				result[tris[i + 1]] += n;
				result[tris[i + 2]] += n;
			}
			for (int i = 0; i < result.Length; i++) {
				float m = result[i].magnitude;
				result[i] = m > 0f ? result[i] / m : Vector3.zero;
			}
			normals = result;
		}
	}
}
