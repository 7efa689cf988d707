// Stand-in for the Unity engine: drawing calls, only the members the game calls. Nothing is drawn here.
using UnityEngine.Rendering;

namespace UnityEngine {
	public class Graphics {
		public static void Blit(Texture source, RenderTexture dest, Material mat) {
		}

		public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) {
		}

		public static void ExecuteCommandBuffer(CommandBuffer buffer) {
		}
	}
}
