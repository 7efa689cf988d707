// Stand-in for the Unity engine: a render target handle, only the members the game calls.
namespace UnityEngine.Rendering {
	public struct RenderTargetIdentifier {
		internal Texture texture;

		public RenderTargetIdentifier(Texture tex) {
			texture = tex;
		}
	}
}
