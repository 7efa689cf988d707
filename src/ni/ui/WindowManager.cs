/*
 * Keeps a stack of window layers, from bottom to top, and places each window in the layer for its
 * WindowType. Queries for the top window, event dispatch and removals go through the layers from
 * the highest layer down. A window comes from a factory registered for its layout path, or is
 * created as a new GameObject carrying the window component and then loaded from that file. System
 * windows also get a blurred offscreen camera snapshot and an intro animation, after which the
 * layers up to System stop updating; setFullscreen and window removal refresh that snapshot or
 * restart the layers. Each _tick samples the mouse buttons and raycasts under the cursor for hover
 * and click queries, and _onGUI tracks which keys are held.
 */
using System;
using System.Collections.Generic;

using UnityEngine;


namespace ni.ui {

	public class WindowManager {


		/// <summary>
		/// Base Z for each layer, read through getLayerZBase by (int)WindowType. Its eight entries
		/// match the eight layers built in the constructor, and a type value outside 0..7 throws
		/// IndexOutOfRangeException.
		/// </summary>
		private static float[] LayerZBase = new float[] {900.0f, 500.0f, 400.0f, 300.0f, 200.0f, 100.0f, 50.0f, 10.0f};

		/// <summary>
		/// Read once when the class is first initialized, so Core.eventRouter must already be set
		/// by then; later changes to it are not seen here.
		/// </summary>
		private static ni.events.EventRouter staticEventRouter = Core.eventRouter;

		/// <summary>
		/// Index i holds the layer for the WindowType whose numeric value is i, since lookups use
		/// (int)WindowType as the index; higher indices count as closer to the top.
		/// </summary>
		private List<WindowsLayer> myLayers = new List<WindowsLayer>();

		private RaycastHit[] myRaycastHits;
		/// <summary>
		/// Hit with the smallest point.z among the non-ignored hits of the last _tick, or a default
		/// RaycastHit when nothing was hovered.
		/// </summary>
		private RaycastHit myTopRaycastHit;

		/// <summary>
		/// Rebuilt on every _tick: each collider under the cursor that is not in the ignore list,
		/// mapped to its hit.
		/// </summary>
		private Dictionary<UnityEngine.Collider, RaycastHit> myHoveredColliders = new Dictionary<UnityEngine.Collider, RaycastHit>();
		/// <summary>
		/// Factories keyed by layout path; openWindow and addWindowAsComponent use them in place of
		/// creating a new GameObject.
		/// </summary>
		private Dictionary<string, ni.game.based.IBaseObjectFabric> myWindowFactories = new Dictionary<string, ni.game.based.IBaseObjectFabric>();

		/// <summary>
		/// Last window that got onWindowOnTopEvent from afterRemoveWindow, kept so the same window
		/// is not notified twice in a row.
		/// </summary>
		private ni.game.based.BaseObject myOnTopWindow = null;

		private bool myLBPressed = false;
		private bool myLBClicked = false;
		private bool myRBClicked = false;

		// temp. If true, all key handling will be blocked
		private bool myKeyBlock = false;

		/// <summary>
		/// Cleared by removeAllWindows and set again at the end of openWindow; the delayed
		/// camera-stop jobs do nothing while it is false.
		/// </summary>
		private bool myOptimization = true;


		// =================================================================================================================
		// !c-tor
		// =================================================================================================================

		public WindowManager() {
			// These Add calls must follow the numeric order of WindowType, because every lookup
			// uses (int)windowType as the list index.
			this.myLayers.Add(new WindowsLayer(this, this.getLayerZBase(WindowType.Main), false, true));
			this.myLayers.Add(new WindowsLayer(this, this.getLayerZBase(WindowType.HUD), false, false));
			this.myLayers.Add(new WindowsLayer(this, this.getLayerZBase(WindowType.Form), false, false));
			this.myLayers.Add(new WindowsLayer(this, this.getLayerZBase(WindowType.Popup), true, false));
			this.myLayers.Add(new WindowsLayer(this, this.getLayerZBase(WindowType.Tooltip), false, false));
			this.myLayers.Add(new WindowsLayer(this, this.getLayerZBase(WindowType.System), true, true));
			//System type of windows has their own blur texture(special camera)
			this.myLayers.Add(new WindowsLayer(this, this.getLayerZBase(WindowType.SystemTop), true, false));
			//Special window layer for windows that need to be any time on top
			this.myLayers.Add(new WindowsLayer(this, this.getLayerZBase(WindowType.SystemTopNoModal), false, false));

			WindowEvent.listen(this.dispatchEvent);

			// A fullscreen change reruns setFullscreen with the current Screen.fullScreen, so the
			// snapshot of a System window is refreshed.
			staticEventRouter.registerListener<ni.screen.ChangeFullscreenEvent>((ni.screen.ChangeFullscreenEvent evt) => {
				this.setFullscreen(Screen.fullScreen);				
			}, false);
		}

		/// <summary>
		/// Restarts or refreshes layer updating, then takes the top window of the highest non-empty
		/// layer and fires onWindowOnTopEvent only if that window differs from the last one
		/// notified. When every layer is empty, nothing fires and myOnTopWindow keeps its old
		/// value.
		/// </summary>
		public void afterRemoveWindow() {
			this.resetUpdatingWindowsAfterSystemRemoved();

			for (int i = this.myLayers.Count - 1; i >= 0; i--) {
				WindowsLayer layer = this.myLayers[i];
				ni.game.based.BaseObject windowOnTop = layer.getWindowOnTop();
				if (windowOnTop != null) {
					if (windowOnTop != this.myOnTopWindow) {
						this.myOnTopWindow = windowOnTop;
						this.myOnTopWindow.onWindowOnTopEvent();
					}
					return;
				}
			}
		}

		/// <summary>
		/// Returns null when all layers are empty.
		/// </summary>
		public ni.game.based.BaseObject getWindowOnTop() {
			for (int i = this.myLayers.Count - 1; i >= 0; i--) {
				WindowsLayer layer = this.myLayers[i];
				ni.game.based.BaseObject windowOnTop = layer.getWindowOnTop();
				if (windowOnTop != null) {
					return windowOnTop;
				}
			}
			return null;
		}

		public float getLayerZBase(WindowType windowType) {
			return LayerZBase[(int)windowType];
		}

		/// <summary>
		/// Dictionary.Add throws ArgumentException if the path is already registered.
		/// </summary>
		public void registerWindowFabrique(string windowPath, ni.game.based.IBaseObjectFabric windowFabrique) {
			this.myWindowFactories.Add(windowPath, windowFabrique);
		}
		/// <summary>
		/// Only a UIWindowBaseObject learns its window type; any other BaseObject is placed in the
		/// layer without it.
		/// </summary>
		public void addWindow(ni.game.based.BaseObject window, WindowType windowType = WindowType.Form) {
			UIWindowBaseObject win = window as UIWindowBaseObject;
			if (win != null) {
				win.setWindowType(windowType);
			}
			
			this.myLayers[(int)windowType].addWindow(window);
		}

		/// <summary>
		/// Every layer is asked to remove the window, not just the one it was added to.
		/// </summary>
		public void removeWindow(ni.game.based.BaseObject window) {
			for (int i = this.myLayers.Count - 1; i >= 0; i--) {
				WindowsLayer layer = this.myLayers[i];
				layer.removeWindow(window);
			}
		}

		/// <summary>
		/// Returns null when the "children" array is missing or empty.
		/// </summary>
		private ni.serialization.JsonSerializer getFirstChildren(ni.serialization.JsonSerializer serializer) {
			ni.serialization.JsonSerializer.Array children = serializer.getArray("children");
			if ( (children != null) && (children.size() > 0) ) {
				return children.getItem(0);
			}
			return null;
		}

		/// <summary>
		/// A factory registered under windowFile is used first; otherwise a new object of the given
		/// type is created. The file is not loaded here, and the result is not added to any layer.
		/// </summary>
		public UIWindowBaseObject addWindowAsComponent(string windowFile, System.Type type) {
			ni.game.based.IBaseObjectFabric factory;
			this.myWindowFactories.TryGetValue(windowFile, out factory);
			if (factory != null) {
				return (UIWindowBaseObject)factory.createInstance();
			}
			return ni.game.based.BaseObject.createObject<UIWindowBaseObject>(type, false);

		}

		/// <summary>
		/// Builds an instance of the class named in the "class" field of the first child of
		/// "foreground", then unserializes it from that child. The file needs a non-empty
		/// foreground children array and a class name that Type.GetType can resolve.
		/// </summary>
		public TWindowControl loadWindowControl<TWindowControl>(string path) where TWindowControl : ni.game.based.BaseObject {
			// window has same structure as dialog, but it is child of control
			ni.serialization.JsonSerializer serializer = ni.serialization.JsonSerializer.createFromTextFile(path, true);
			ni.serialization.JsonSerializer foreground = serializer.getObject("foreground");
			ni.serialization.JsonSerializer scheme = this.getFirstChildren(foreground);
			string className = scheme.getString("class", string.Empty);
			TWindowControl winControl = ni.game.based.BaseObject.createObject<TWindowControl>(System.Type.GetType(className), false);			
			winControl.unSerialize(scheme);
			return winControl;
		}

		/// <summary>
		/// The name "Data/Windows/TextTooltip" becomes "Data_Windows_TextTooltip"; the new window
		/// is not placed in any layer.
		/// </summary>
		public TWindow createAsControl<TWindow> (string name) where TWindow : UIWindowBaseObject {
			
			string winName = name.Replace('/', '_');
			GameObject entityObject = new GameObject(winName);
			TWindow winControl = entityObject.AddComponent<TWindow>();  			
			return winControl;
		}

		public TWindow createWindow<TWindow>(WindowType windowType = WindowType.Form) where TWindow : ni.ui.UIWindowBaseObject {
			TWindow window = createAsControl<TWindow>(typeof(TWindow).FullName);
			this.addWindow (window, windowType);
			return window;
		}


		/// <summary>
		/// If the System layer has a top window, every layer from System down is restarted and that
		/// window's CAMERA_TEX camera is switched on. Two chained jobs of delay 50 later, the
		/// camera is switched off, the layers are stopped and the window is activated, and
		/// exceptions there are ignored. If the System layer then has no window left, the layers
		/// below it restart.
		/// </summary>
		public void setFullscreen(bool isFullscreen) {
			Core.screenManager.setScreenSize(isFullscreen);
			WindowsLayer layer = this.myLayers[(int)WindowType.System];
			ni.game.based.BaseObject topWindow = layer.getWindowOnTop();
			if(topWindow != null) {
				for(int i = (int)WindowType.System; i >= 0; i--) {
					WindowsLayer windowsLayer = this.myLayers[i];
					windowsLayer.startUpdatingWindows();
				}
				ni.game.based.OffscreenCameraTexture cameraTex = topWindow.getChildByName<ni.game.based.OffscreenCameraTexture>("CAMERA_TEX");
				if(cameraTex != null) {
					cameraTex.getCamera().enabled = true;
				}
				Core.jobProcessor.queueJob(50, () => {
					Core.jobProcessor.queueJob(50, () => {
						if(this.myOptimization == false) {
							Debug.LogWarning("block optimization");
							return;
						}
						try {
							if(cameraTex != null) {
								cameraTex.getCamera().enabled = false;
							}
							this.stopUpdatingWindows();
							topWindow.setActive(true);
						}
						catch (System.Exception) {

						}
						// Runs even when the try block failed, so the layers do not stay stopped
						// after the System window is gone.
						bool systemWindowRemains = this.myLayers[(int)WindowType.System].resetUpdatingWindowsAfterSystemRemoved();
						if(systemWindowRemains == false) {
							this.startUpdatingWindows();
						}
					}, "stop off camera");
				}, "stop off camera");
			}
		}

		/// <summary>
		/// Covers indices from System down to 0, the System layer included.
		/// </summary>
		private void stopUpdatingWindows() {
			for(int i = (int)WindowType.System; i >= 0; i--) {
				WindowsLayer layer = this.myLayers[i];
				layer.stopUpdatingWindows();
			}
		}

		/// <summary>
		/// Covers indices from Tooltip down to 0, so System and the layers above it are left alone.
		/// </summary>
		private void startUpdatingWindows() {
			for(int i = (int)WindowType.Tooltip; i >= 0; i--) {
				WindowsLayer layer = this.myLayers[i];
				layer.startUpdatingWindows();
			}
		}

		/// <summary>
		/// If a System window remains, its snapshot is refreshed through setFullscreen; otherwise
		/// the layers below System resume updating.
		/// </summary>
		private void resetUpdatingWindowsAfterSystemRemoved() {
			bool systemWindowRemains = this.myLayers[(int)WindowType.System].resetUpdatingWindowsAfterSystemRemoved();
			if(systemWindowRemains) {
				this.setFullscreen(Screen.fullScreen);
			}
			else {
				this.startUpdatingWindows();
			}
		}

		public TWindow openWindow<TWindow>(string windowFile, WindowType windowType = WindowType.Form, Vector3 localPosition = default(Vector3)) where TWindow : UIWindowBaseObject {
			TWindow popupWindow;
			ni.game.based.IBaseObjectFabric factory;
			this.myWindowFactories.TryGetValue (windowFile, out factory);
			if(factory != null) {
				popupWindow = factory.createInstance() as TWindow;
				this.addWindow(popupWindow, windowType);
				// A factory's window is loaded from windowFile only when the factory asks for it.
				if(factory.needLoadFromFile()) {
					popupWindow.loadFromFile (windowFile);
				}
			}
			else {
				popupWindow = createWindow<TWindow> (windowType);
				popupWindow.loadFromFile (windowFile);
			}

			string winName = windowFile.Replace('/', '_');
			// Overwrites the type-based name set by createWindow, so every window ends up named
			// after its path.
			popupWindow.gameObject.name = winName;

			if(windowType == WindowType.System) {
				// setFullscreen finds this child by the name CAMERA_TEX.
				ni.game.based.OffscreenCameraTexture cameraTex = ni.game.based.BaseObject.createObject<ni.game.based.OffscreenCameraTexture>(null);
				cameraTex.gameObject.name = "CAMERA_TEX";
				cameraTex.myTextureSizeX = 4.0f;
				cameraTex.myTextureSizeY = 4.0f;
				cameraTex._onCreated();
				// ~0 sets every bit, so the camera renders all layers.
				cameraTex.getCamera().cullingMask = ~0;
				VellaLioBlurGaussianBlur blurComponent = cameraTex.gameObject.AddComponent<VellaLioBlurGaussianBlur>();
				blurComponent._Brightness = 0.0f;
				blurComponent._HorizontalStep = 5.0f;
				blurComponent._VerticalStep = 5.0f;
				blurComponent._Radius = 13.6f;
				blurComponent._Resolution = 50.0f;
				
				// Skipped if removeAllWindows ran since openWindow, or if the window has died
				// meanwhile.
				Core.jobProcessor.queueJob(50, () => {
					Core.jobProcessor.queueJob(50, () => {
						if(this.myOptimization == false) {
							Debug.LogWarning("block optimization");
							return;
						}
						if(popupWindow == null || !popupWindow.isAlive()) {
							return;
						}
						cameraTex.getCamera().enabled = false;
						this.stopUpdatingWindows();
						popupWindow.setActive(true);
					}, "stop off camera");
				}, "stop off camera");
				
				// animation
				cameraTex.transform.SetLocalZ(popupWindow.transform.localPosition.z + 1.0f);
				// The window starts 0.3 below its place and rises to 0. Its scale goes from 0.6 to
				// 1.06 and settles at 1.0, brightness goes from 1.0 to 1.05 and then to 0.8, and
				// the blur step goes from 0 to 5.
				popupWindow.transform.SetLocalY(-0.3f);

				ni.tween.ITween[] tOut = {new ni.tween.Tween(0.5f, 0.6f, 1.06f, ni.tween.ease.EaseExponential.easeOut, (System.Object value) => {
					float val = (float)value;
					popupWindow.transform.localScale = new UnityEngine.Vector3(val, val, 1);
				}), new ni.tween.Tween(0.1f, 1.06f, 1.0f, ni.tween.ease.EaseLinear.easeNone, (System.Object value) => {
					float val = (float)value;
					popupWindow.transform.localScale = new UnityEngine.Vector3(val, val, 1);
				})};
				ni.tween.ITween tween1 = ni.tween.TweenEngine.addTween(new ni.tween.TweenChain(tOut));
				ni.tween.ITween tween2 = ni.tween.TweenEngine.addTween(new ni.tween.Tween(0.5f, -0.3f, 0.0f, null, (System.Object value) => {
					popupWindow.transform.localPosition = new UnityEngine.Vector3(0, (float)value, popupWindow.transform.localPosition.z);
				}));
				ni.tween.ITween[] tBrightness = {new ni.tween.Tween(0.5f, 1.0f, 1.05f, ni.tween.ease.EaseExponential.easeOut, (System.Object value) => { 
					blurComponent._Brightness = (float)value;
					blurComponent.updateShader();
				}), new ni.tween.Tween(0.1f, 1.05f, 0.8f, ni.tween.ease.EaseExponential.easeOut, (System.Object value) => { 
					blurComponent._Brightness = (float)value;
					blurComponent.updateShader();
				})};
				ni.tween.ITween tweenBrightness = ni.tween.TweenEngine.addTween(new ni.tween.TweenChain(tBrightness));
				ni.tween.ITween tweenBlur = ni.tween.TweenEngine.addTween(new ni.tween.Tween(0.5f, 0.0f, 5.0f, null, (System.Object value) => { 
					blurComponent._HorizontalStep = (float)value;
					blurComponent._VerticalStep = (float)value;
					blurComponent.updateShader();
				}));
				popupWindow.addChild(cameraTex);
				// The tween callbacks write to this window and its blur component, so all four
				// tweens end when the window is destroyed.
				popupWindow.addDestroyHandler(() => {
					tween1.destroy();
					tween2.destroy();
					tweenBlur.destroy();
					tweenBrightness.destroy();
				});
			}
			myOptimization = true;
			
			return popupWindow;
		}

		/// <summary>
		/// GetComponentsInParent searches obj and all its ancestors, so every live TWindow among
		/// them is destroyed, not only the nearest.
		/// </summary>
		public void closeParentWindow<TWindow>(ni.game.based.BaseObject obj) where TWindow : UIWindowBaseObject {

			if(obj != null) {
				UnityEngine.Component[] parents = obj.GetComponentsInParent(typeof(TWindow));
				if(parents != null) {
					foreach(TWindow parent in parents) {
						if(parent.isAlive()) {
							parent.destroy();
						}
					}
				}
			}

		}

		/// <summary>
		/// One layer refusing makes the answer false.
		/// </summary>
		public bool isWindowAccesibleForEvents(ni.game.based.BaseObject obj) {
			for(int i = this.myLayers.Count - 1; i >= 0; i--) {
				WindowsLayer layer = this.myLayers[i];
				if(layer.isWindowAccesibleForEvents(obj) == false) {
					return false;
				}
			}
			return true;
		}
		
		/// <summary>
		/// The first layer that returns true consumes the event, and the layers below never see it.
		/// </summary>
		public void dispatchEvent(WindowEvent _event)
		{
			for(int i = this.myLayers.Count - 1; i >= 0; i--) {
				WindowsLayer layer = this.myLayers[i];
				if(layer.dispatchEvent(_event)) {
					return;
				}
			}
		}

		public void removeAllWindows() {
			// Cleared before removal, so pending camera-stop jobs return early.
			this.myOptimization = false;
			for(int i = this.myLayers.Count - 1; i >= 0; i--) {
				WindowsLayer layer = this.myLayers[i];
				layer.removeAllWindows();
			}
		}

		public void removeWindowsByName(string name) {
			for(int i = this.myLayers.Count - 1; i >= 0; i--) {
				WindowsLayer layer = this.myLayers[i];
				layer.removeWindowsByName(name);
			}
		}

		/// <summary>
		/// Guards against null because Dictionary.TryGetValue throws on a null key.
		/// </summary>
		public bool hasCollision(Collider collider, out RaycastHit hit) {
			if(collider == null) {
				hit = new RaycastHit();
				return false;
			}
			return this.myHoveredColliders.TryGetValue(collider, out hit);
		}

		public RaycastHit getTopCollision() {
			return this.myTopRaycastHit;
		}

		public RaycastHit getCollision(Collider collider) {
			RaycastHit hit;
			this.myHoveredColliders.TryGetValue(collider, out hit);
			return hit;
		}

		public bool isLBPressed() {
			return this.myLBPressed;
		}

		public bool isLBClicked() {
			return this.myLBClicked;
		}

		public bool isRBClicked() {
			return this.myRBClicked;
		}

		public bool isAnyClicked() {
			return this.isLBClicked() || this.isRBClicked();
		}

		public Vector3 getMousePoint() {
			return Input.mousePosition;
		}

		/// <summary>
		/// Colliders listed here are left out of the hovered set and out of the choice of top hit
		/// in _tick.
		/// </summary>
		private HashSet<Collider> myIgnoredColliders = new HashSet<Collider>();
		public void addColliderToIgnoreList(Collider collider) {
			myIgnoredColliders.Add(collider);
		}
		public void removeColliderFromIgnoreList(Collider collider) {
			myIgnoredColliders.Remove(collider);
		}
		public bool isColliderInIgnoreList(Collider collider) {
			return myIgnoredColliders.Contains(collider);
		}

		/// <summary>
		/// Hover and click queries return what the most recent call recorded.
		/// </summary>
		public void _tick() {

			this.myLBPressed = Input.GetMouseButton(0);
			this.myLBClicked = Input.GetMouseButtonDown(0);
			this.myRBClicked = Input.GetMouseButtonDown(1);

			this.myHoveredColliders.Clear();
			this.myRaycastHits = Physics.RaycastAll(Camera.main.ScreenPointToRay(this.getMousePoint()), Mathf.Infinity);
			if(this.myRaycastHits.Length > 0) {
				float prevZ = Mathf.Infinity;
				for (int i = 0; i < this.myRaycastHits.Length; i++) {
					RaycastHit hit = this.myRaycastHits[i];
					if (!myIgnoredColliders.Contains(hit.collider))
					{
						this.myHoveredColliders.Add(hit.collider, hit);
						// The top hit is the one whose point has the smallest world z, not the
						// nearest along the ray: with hits at z 5, 2 and 3, the one at 2 wins.
						if (prevZ > hit.point.z)
						{
							this.myTopRaycastHit = hit;
							prevZ = hit.point.z;
						}
					}
				}
			}
			
			// Covers both no hits and hits that were all ignored.
			if(this.myHoveredColliders.Count == 0) {
				this.myTopRaycastHit = new RaycastHit();
			}
			
			// Left wins if both buttons went down in the same frame, and the event fires from a
			// queued job rather than inside the tick.
			if(this.myLBClicked) {
				Core.jobProcessor.queueJob(0, () => {
					staticEventRouter.fireEvent(new MouseClickEvent(true));
				}, "FireMouseClickEvent");
			}
			else if(this.myRBClicked) {
				Core.jobProcessor.queueJob(0, () => {
					staticEventRouter.fireEvent(new MouseClickEvent(false));
				}, "FireMouseClickEvent");
			}

		}

	/*==========================================================================
		block all key events
	==========================================================================*/
		public void blockKeyPressed(bool block) {
			// Only isKeyPressed honours this; _onGUI keeps tracking keys and firing KeyDownEvent.
			this.myKeyBlock = block;
		}

	/*==========================================================================
		keyboard
	==========================================================================*/
		private HashSet<KeyCode> myPressedKeys = new HashSet<KeyCode>();

		public bool isKeyPressed(KeyCode keyCode) {
			if (myKeyBlock)
				return false;
			
			return myPressedKeys.Contains(keyCode);
		}


		public void _onGUI() {

			if(Event.current.isKey) {
				if(Event.current.keyCode == KeyCode.None) {
					return;
				}
				
				if(Event.current.type == EventType.KeyDown) {
					// Repeated KeyDown events for a held key are ignored, so KeyDownEvent fires
					// once per press until KeyUp removes the key.
					if(!this.myPressedKeys.Contains(Event.current.keyCode)) {
						this.myPressedKeys.Add(Event.current.keyCode);
						staticEventRouter.fireEvent(new KeyDownEvent(Event.current.keyCode));
					}
				}
				
				else if(Event.current.type == EventType.KeyUp) {
					this.myPressedKeys.Remove(Event.current.keyCode);
				}
			}
		
		}

	}

}
