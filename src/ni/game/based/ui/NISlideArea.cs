using ni.game.based;
using ni.game.logic;
using ni.ui;
using UnityEngine;
using ni.tween;
using ni.tween.ease;
using ni.utils.camera;


namespace ni.game.based.ui {
	[ExecuteInEditMode]
	public class NISlideArea : NICompoundButton {

		/// <summary>
		/// Scroll Control, user can choose the scroll control
		/// in the project. 
		/// </summary>
		public string SCROLL_CONTROL_NAME = string.Empty;
		
		/// <summary>
		/// Grid Item, the containter component, user can choose the grid item
		/// in the project. 
		/// </summary>
		public string GRID_ITEM = string.Empty;
		
		private ControlBinder<NIScroll> myScrollBinder;
		
		private GridLayout myContent;
		
		/// <summary>
		/// Default constructor. Used to Vellalio Factory, don't change this.
		/// </summary>
		public NISlideArea() {
		}
		
		protected override void onCreated() {
			// The child named "OffscreenCameraTexture" must already exist; its camera is read
			// before the content grid is built.
			base.onCreated ();
			
			OffscreenCameraTexture offscreen = getChildByName<OffscreenCameraTexture>("OffscreenCameraTexture");
			
			offscreen.getCamera().farClipPlane = 1.5f;
			
			myContent = BaseObject.createObject<GridLayout>(null, true);
			myContent.name = "Content";
			
			addWindowChild (myContent);
			resetContent ();
			
			myScrollBinder = new ControlBinder<NIScroll> (this, SCROLL_CONTROL_NAME, delegate(NIScroll ctrl) {
				myScrollBinder.getControl ().setChangeScrollDelegate (delegate() {
					// The scroll reports 1 at the top, while setContentPosition takes 0 for the
					// top, so the value is inverted here.
					setContentPosition (1 - myScrollBinder.getControl ().getPercentage ());
				});
				// Starting at 1 puts the content at its top position (0) once the binder resolves
				// the control.
				myScrollBinder.getControl ().setPercentage (1);
				myContent.setScrollControl(myScrollBinder.getControl());
			});
			
			// The control may not exist yet; onUpdateEvent retries the binding every update until
			// it is found.
			myScrollBinder.bindControls();
		}
		
		/// <summary>
		/// Sets the position of the content.
		/// </summary>
		/// <param name="percentage">From 0 (top) to 1 (down).</param>
		public void setContentPosition(float percentage) {
			percentage = Mathf.Clamp (percentage, 0f, 1f);
			// Extra height of the content over the visible area, in window units. For content 800
			// high in a 500 area, 300 is scrolled over; 0.5 moves it to -150.
			float difYPixels = (myContent.getWindowHeight() - getWindowHeight());
			
			// When the content fits the area there is nothing to scroll, so the position is left
			// as it is.
			if (difYPixels > 0) {
				myContent.setWindowY (-difYPixels * percentage);
				myContent.changePosition();
			}
		}
		
		/// <summary>
		/// Sets the wheel enabled.
		/// </summary>
		/// <param name="isWheelEnabled">If set to <c>true</c> is wheel enabled.</param>
		public void setWheelEnabled(bool isWheelEnabled) {
			myContent.setWheelEnabled(isWheelEnabled);
		}
		
		/// <summary>
		/// Gets the wheel enabled.
		/// </summary>
		/// <returns>The wheel enabled.</returns>
		public bool getWheelEnabled() {
			return myContent.getWheelEnabled();
		}
		
		/// <summary>
		/// Resets the content.
		/// </summary>
		public void resetContent() {
			myContent.resetContent();
			myContent.setWindowWidth(getWindowWidth());
			myContent.setWindowHeight(getWindowHeight());
			// Width and height are applied before the position and bounds are set, so the grid
			// lays out at the area's size.
			myContent.applyModifications();
			myContent.setWindowX(0);
			myContent.setWindowY(0);
			myContent.setGridItemTemplate (GRID_ITEM);
			myContent.setBounds(getWindowWidth(), getWindowHeight());
			// The binder is null during the first reset called from onCreated, because it is
			// created afterwards.
			if (myScrollBinder != null)
				myScrollBinder.getControl().setPercentage(1);
		}
		
		/// <summary>
		/// Gets the content container.
		/// </summary>
		/// <returns>The content container.</returns>
		public IGridLayout getContentContainer() {
			return myContent;
		}
		
		/// <summary>
		/// Serialize the specified serializer.
		/// </summary>
		/// <param name="serializer">Serializer.</param>
		public override void serialize(ni.serialization.JsonSerializer serializer) {
			base.serialize(serializer);

			serializer.add("myColliderWidth", myColliderWidth);
			serializer.add("myColliderHeight", myColliderHeight);
			serializer.add("SCROLL_CONTROL_NAME", SCROLL_CONTROL_NAME);
			serializer.add("GRID_ITEM", GRID_ITEM);
		}
		
		/// <summary>
		/// Deserialize the specified serializer and createWindow.
		/// </summary>
		/// <param name="serializer">Serializer.</param>
		protected override void _unSerializeImpl(ni.serialization.JsonSerializer serializer, bool callOnCreate) {
			// False is passed so that onCreated runs only once, after this class has read its own
			// fields.
			base._unSerializeImpl ( serializer, false );
			
			myColliderWidth = serializer.getFloat("myColliderWidth", 1.0f);
			myColliderHeight = serializer.getFloat("myColliderHeight", 1.0f);
			SCROLL_CONTROL_NAME = serializer.getString("SCROLL_CONTROL_NAME", string.Empty);
			GRID_ITEM = serializer.getString("GRID_ITEM", string.Empty);
			
			if (callOnCreate)
				onCreated();
		}

		protected override bool needStopCamera() {
			return false;
		}

		protected override void onUpdateEvent() {
			if (myScrollBinder != null)
				myScrollBinder.bindControls();

			base.onUpdateEvent();
		}


		/// <summary>
		/// Editor setup: builds the offscreen camera child at z -1 on the "SlideArea" layer, then a
		/// "Content" sprite moved to that same layer so only that camera renders it.
		/// </summary>
		public void _editor_initialize_NISlideArea() {
			OffscreenCameraTexture offscreen = BaseObject.createObject<OffscreenCameraTexture>(null, true);
			offscreen.addComponent<VellaLioOtherSepiaShader>();
			offscreen.addComponent<VellaLioOtherTintShader>();

			offscreen.mySizeX = 0.5f;
			offscreen.mySizeY = 0.5f;

			offscreen.myTextureSizeX = 200;
			offscreen.myTextureSizeY = 200;
			offscreen.layerName = "SlideArea";
			// The mesh, camera and render texture are built here, so the camera exists for its far
			// clip plane.
			offscreen._onCreated();
			offscreen.getCamera().farClipPlane = 1.5f;
			addChild (offscreen);

			offscreen.transform.localPosition = new Vector3(0, 0, -1);
			offscreen.addComponent<VellaLioOtherTintShader>();

			explicitOnCreated();

			SpriteObject content = BaseObject.createObject<SpriteObject>(null, true);
			content.name = "Content";
			content.transform.setLayerDeep (LayerMask.NameToLayer ("SlideArea"));
			addChild (content);
		}
	}

}
