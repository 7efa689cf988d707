/*
 * Shows a sprite from a resource path on a SpriteRenderer, can animate it through an Animator, and
 * can act as a hoverable element with a box collider that swaps in a hover tint. Saving stores the
 * hoverable flag, collider state and sprite path. Loading sets the sprite from the path before
 * onCreated runs setHoverable, so the collider is sized from the loaded sprite. Tinting goes
 * through setMaterialSettings, which gives the object its own material the first time and then
 * writes the colour offset and multiplier into it.
 */
using UnityEngine;
using ni.algo.data;
using ni.resources;
using ni.ui;
using ni.utils.color;
using ni.utils.anim;
using ni.serialization;
using ni.utils.debug;

namespace ni.game.based {
	public class SpriteObject : DisplayObject {

		bool bAnimated;

		public string myPath;

		bool myIsHoverable;

		bool myIsHover;

		Collider myCollider;

		/// <summary>
		/// Keeps the wanted collider state while no collider exists, so it can be applied once one
		/// is created or set.
		/// </summary>
		bool myIsColliderEnabled;

		bool myHasOwnMaterial;

		SpriteRenderer myRenderer;

		MaterialSettings myHoverMaterialSettings = new MaterialSettings(new Vector4(SystemConstants.HoverColorOffsetRed, SystemConstants.HoverColorOffsetGreen, SystemConstants.HoverColorOffsetBlue, 0), 
		                                                                ColorUtil.fromHex(SystemConstants.HoverColorMultiplier));

		protected SpriteObject() : base () {
		}
		
		public void setHoverMaterialSettings(MaterialSettings hoverMaterialSettings) {
			myHoverMaterialSettings = hoverMaterialSettings;
		}

		public void Start() {
		}

		public SpriteRenderer getRenderer() {
			if (myRenderer == null) {
				// Cached on first use; if the object has no SpriteRenderer it stays null and is
				// looked up again next time.
				myRenderer = gameObject.GetComponent<Renderer>() as SpriteRenderer;
			}
			return myRenderer;
		}

		public override void serialize(JsonSerializer serializer) {
			base.serialize(serializer);
			serializer.add("isHoverable", myIsHoverable);
			serializer.add("isColliderEnabled", isColliderEnabled());
			if (myPath != null) {
				serializer.add("file", myPath);
			}
		}

		protected override void _unSerializeImpl(JsonSerializer serializer, bool callOnCreate) {
			// The base load runs with callOnCreate false, so onCreated runs once, here, after the
			// sprite is set.
			base._unSerializeImpl(serializer, false);
			myIsHoverable = serializer.getBool("isHoverable", false);
			setColliderEnabled(serializer.getBool("isColliderEnabled", true));
			myPath = serializer.getString("file", string.Empty);
			if (!string.IsNullOrEmpty(myPath)) {
				setSprite(myPath);
			}
			if (callOnCreate) onCreated();
		}

		protected void setColliderEnabled(bool state) {
			myIsColliderEnabled = state;
			if (myCollider != null) {
				myCollider.enabled = state;
			}
		}

		protected bool isColliderEnabled() {
			// Reports the live collider's state when there is one, otherwise the stored wanted
			// state.
			bool state = myIsColliderEnabled;
			if (myCollider != null) {
				state = myCollider.enabled;
			}
			return state;
		}

		protected override void onCreated() {
			base.onCreated();
			setHoverable(myIsHoverable);
		}

		public void setupAnimationController(string animationControllerPath) {
			Resource<RuntimeAnimatorController> res = Core.resourceManager.getResource<RuntimeAnimatorController>(animationControllerPath);
			Animator myAnimator = gameObject.GetOrCreate<Animator>();
			myAnimator.runtimeAnimatorController = res.resObject;
		}

		public void setAnimation(string animClipPath, string animName) {
			Resource<AnimationClip> res = Core.resourceManager.getResource<AnimationClip>(animClipPath);
			Animator myAnimator = gameObject.GetOrCreate<Animator>();
			AnimUtils.overrideAnimationClip(myAnimator, animName, res.resObject);
		}

		protected override void onUpdateEvent() {
			base.onUpdateEvent();
			if (bAnimated) return;
			bAnimated = true;
		}

		public void removeSprite() {
			SpriteRenderer renderer = getRenderer();
			if (renderer == null) renderer = this.addComponent<SpriteRenderer>();
			renderer.sprite = null;
		}

		public void setSprite(Sprite sprite) {
			Guard.NullArgument(sprite, "Sprite parameter is null");
			SpriteRenderer renderer = getRenderer();
			if (renderer == null) renderer = this.addComponent<SpriteRenderer>();
			renderer.sprite = sprite;
		}
		
		public void setSprite(string pathName, bool isCommon = false) {
			// The path is stored before the lookup, so serialize writes it even if the resource is
			// then missing.
			myPath = pathName;
			Resource<Sprite> res;
			if (isCommon) {
				res = Core.resourceManager.getCommonResource<Sprite>(pathName);
			} else {
				res = Core.resourceManager.getResource<Sprite>(pathName);
			}

			Guard.NullLocalVariable(res, "Cannot find sprite resource: " + pathName);
			setSprite(res.resObject);
		}

		public Vector2 getSize() {
			// Needs a renderer with a sprite; bounds size is in world units at the sprite's
			// pixels-per-unit.
			return getRenderer().sprite.bounds.size;
		}

		public Vector2 getRectSizeInUnits() {
			Sprite sprite = getRenderer().sprite;
			// For example, a 128 by 64 pixel rect at 100 pixels per unit gives 1.28 by 0.64 units.
			return sprite.rect.size / sprite.pixelsPerUnit;
		}

		protected override void setMaterialSettings(MaterialSettings settings) {
			// The caller's values are stored as current before the hover override, so leaving
			// hover restores them.
			myCurrentMaterialSettings.myColor = settings.myColor;
			myCurrentMaterialSettings.myColorOffset = settings.myColorOffset;
			if (myIsHover) settings = myHoverMaterialSettings;
			try {
				if (!myHasOwnMaterial) {
					Material mat = new Material(Shader.Find("VellaLio/Other/ComplexTint"));
					setMaterial(mat);
					myHasOwnMaterial = true;
				}
				getMaterial().SetVector("_CustomColorOffset", settings.myColorOffset);
				getMaterial().SetColor("_CustomColorMultiplier", settings.myColor);
			} catch (MissingReferenceException e) {
				throw e;
			}
		}

		public void setHoverable(bool isHoverable) {
			myIsHoverable = isHoverable;
			if (isHoverable) {
				myCollider = gameObject.GetOrCreate<BoxCollider>();
				// Collider size follows the sprite bounds, so a sprite must be set before making
				// the object hoverable.
				setColliderSize(getSize().x, getSize().y);
				setColliderEnabled(myIsColliderEnabled);
				if (isColliderEnabled()) registerForUpdates();
			} else {
				// Turning hover off drops the reference without removing the BoxCollider
				// component, and then registers a null hover collider.
				myCollider = null;
			}
			registerHoverCollider(myCollider);
		}

		public Collider getCollider() {
			return myCollider;
		}

		public void setCollider(Collider collider) {
			myCollider = collider;
			setColliderEnabled(myIsColliderEnabled);
		}

		protected virtual void setColliderSize(float width, float height) {
			BoxCollider box = myCollider as BoxCollider;
			box.size = new Vector3(width, height, 0);
		}

		public virtual float getColliderWidth() {
			// Valid only when the collider is a BoxCollider.
			return (myCollider as BoxCollider).size.x;
		}

		public virtual float getColliderHeight() {
			return (myCollider as BoxCollider).size.y;
		}

		protected override void onHoverEnter() {
			// myIsHover is tracked even when not hoverable, but only hoverable objects change tint
			// or play the sound; reapplying the current settings lets setMaterialSettings choose
			// the hover or normal tint.
			myIsHover = true;
			if (myIsHoverable) {
				setMaterialSettings(myCurrentMaterialSettings);
				Core.audioManager.playSound("mouse_in", false, 0);
			}
		}

		protected override void onHoverLeave() {
			myIsHover = false;
			if (myIsHoverable) {
				setMaterialSettings(myCurrentMaterialSettings);
			}
		}
	}
}
