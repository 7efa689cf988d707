// Stand-in for the Unity engine: a list of rendering commands, only the members the game calls. Nothing
// is drawn, so the commands are only kept.
namespace UnityEngine.Rendering {
	public class CommandBuffer {
		internal RenderTargetIdentifier renderTarget;

		public void SetRenderTarget(RenderTargetIdentifier rt) {
			renderTarget = rt;
		}
	}
}
