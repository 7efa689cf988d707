using UnityEngine;

namespace ni.game.based.ui {
	/// <summary>
	/// Base of the controls: a sprite with a box collider that takes the mouse. The collider is
	/// myColliderWidth by myColliderHeight until a sprite gives it the sprite's size.
	/// </summary>
	public class NIContainer : DisplayObject {

		public string myPath;

		public float myColliderWidth = 1;

		public float myColliderHeight = 1;

		private BoxCollider myCollider;

		private SpriteRenderer myRenderer;

		protected NIContainer() : base () {
		}

		/// <summary>
		/// Controls update themselves, for hover, clicks and keys.
		/// </summary>
		protected override void onCreated() {
			base.onCreated();
			registerHoverCollider(getCollider());
			registerForUpdates();
		}

		public Collider getCollider() {
			if (myCollider == null) {
				myCollider = gameObject.GetOrCreate<BoxCollider>();
				myCollider.size = new Vector3(myColliderWidth, myColliderHeight, 0);
			}
			return myCollider;
		}

		/// <summary>
		/// A null sprite clears the picture and leaves the collider as it is.
		/// </summary>
		public void setSprite(Sprite sprite) {
			if (myRenderer == null) {
				myRenderer = gameObject.GetOrCreate<SpriteRenderer>();
			}
			myRenderer.sprite = sprite;
			if (sprite != null) {
				(getCollider() as BoxCollider).size = new Vector3(sprite.bounds.size.x, sprite.bounds.size.y, 0);
			}
		}

		/// <summary>
		/// The sprite's size, or the collider size while there is no sprite.
		/// </summary>
		public Vector2 getSize() {
			if (myRenderer != null && myRenderer.sprite != null) {
				return myRenderer.sprite.bounds.size;
			}
			return new Vector2(myColliderWidth, myColliderHeight);
		}
	}
}
