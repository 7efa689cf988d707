// Stand-in for the Unity engine: the renderer of a mesh or of a 3D text, only the members the game calls.
namespace UnityEngine {
	public class MeshRenderer : Renderer {
		internal override Bounds localBounds {
			get {
				TextMesh text = GetComponent<TextMesh>();
				if (text != null) {
					return text.localBounds;
				}
				MeshFilter filter = GetComponent<MeshFilter>();
				if (filter != null && filter.mesh != null) {
					return filter.mesh.bounds;
				}
				return new Bounds();
			}
		}
	}
}
