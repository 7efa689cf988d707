// Stand-in for the Unity engine: the holder of a renderer's mesh, only the members the game calls.
namespace UnityEngine {
	public sealed class MeshFilter : Component {
		public Mesh mesh { get; set; }
	}
}
