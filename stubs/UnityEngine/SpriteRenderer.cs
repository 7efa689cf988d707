// Stand-in for the Unity engine: the sprite renderer, only the members the game calls.
namespace UnityEngine {
	public sealed class SpriteRenderer : Renderer {
		public Sprite sprite { get; set; }

		internal override Bounds localBounds {
			get { return sprite != null ? sprite.bounds : new Bounds(); }
		}
	}
}
