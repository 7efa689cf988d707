// Stand-in for the Unity engine: the sprite (a rect of a texture), only the members the game calls.
namespace UnityEngine {
	public sealed class Sprite : Object {
		private Sprite() {
		}

		public Texture2D texture { get; private set; }

		public Rect rect { get; private set; }

		public float pixelsPerUnit { get; private set; }

		// In pixels from the rect's bottom left corner.
		private Vector2 myPivot;

		// In local units around the pivot.
		public Bounds bounds {
			get {
				Vector3 size = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f);
				Vector3 center = new Vector3((rect.width / 2f - myPivot.x) / pixelsPerUnit, (rect.height / 2f - myPivot.y) / pixelsPerUnit, 0f);
				return new Bounds(center, size);
			}
		}

		// The pivot is given from 0 to 1 across the rect; the engine's default is 100 pixels per unit.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			Sprite sprite = new Sprite();
			sprite.texture = texture;
			sprite.rect = rect;
			sprite.myPivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height);
			sprite.pixelsPerUnit = 100f;
			sprite.name = texture != null ? texture.name : string.Empty;
			return sprite;
		}
	}
}
