using System;
using System.Text.RegularExpressions;
using UnityEngine;
using ni.@async;
using ni.tween;
using ni.ui;

namespace ni.game.based {
	/// <summary>
	/// Switches between what fills the screen: a level (a file under Data/Levels...) or a full
	/// screen window (a file under Data/Windows). Loading one unloads every window and level
	/// before it; the shade window hides the switch once fading is on.
	/// </summary>
	public class LevelManager {

		private const string WINDOWS_PATH = "Data/Windows/";

		/// <summary>
		/// Seconds the shade takes to cover or uncover the screen.
		/// </summary>
		private const float SHADING_TIME = 0.5f;

		/// <summary>
		/// Sorting orders per world unit of height on the grid layer.
		/// </summary>
		private const float SORTING_ORDERS_PER_UNIT = 100f;

		private Type myLevelObjectType = typeof(LevelObject);

		private string mySceneName = string.Empty;

		private bool myFadingOn;

		private SpriteObject myShadeWindow;

		private float myShadeAlpha;

		private ITween myShadeTween;

		public LevelManager() {
		}

		public void setLevelObjectType(Type levelObjectType) {
			myLevelObjectType = levelObjectType;
		}

		/// <summary>
		/// Scenes are only named here: what a scene holds is the windows and levels loaded into the
		/// window manager, which unloadAllScenes destroys.
		/// </summary>
		public void createScene(string name) {
			mySceneName = name;
			log.i("blue", "core", "createScene: " + name);
		}

		public string sceneName() {
			return mySceneName;
		}

		/// <summary>
		/// Listeners of LevelUnLoadedEvent run while the level still exists, so they can take back
		/// the windows they keep across levels.
		/// </summary>
		public void unloadAllScenes() {
			if (LevelObject.getLevelObject() != null) {
				Core.eventRouter.fireEvent(new LevelUnLoadedEvent());
				LevelObject._freeLevelObject();
			}
			Core.windowManager.removeAllWindows();
		}

		/// <summary>
		/// With shading 0 the load runs at once; with 1 the shade covers the screen first.
		/// </summary>
		public void loadLevelOrWindow(string name, int shading) {
			JobDelegate load = delegate {
				if (name.StartsWith(WINDOWS_PATH)) {
					loadWindow(name, typeof(UIWindowBaseObject));
				} else {
					loadLevel(name);
				}
			};
			if (shading != 0) {
				createShadingTween(() => Core.jobProcessor.queueJob(0, load, "Load: " + name));
			} else {
				load();
			}
		}

		/// <summary>
		/// The load runs in a job, after the shade has covered the screen when fading is on, so it
		/// never destroys the window whose button asked for it while that window is running.
		/// </summary>
		public void loadLevelAsync(string name) {
			queueLoad(delegate {
				loadLevel(name);
			}, "Load level: " + name);
		}

		public void loadWindowAsync<TWindow>(string path) where TWindow : UIWindowBaseObject {
			queueLoad(delegate {
				loadWindow(path, typeof(TWindow));
			}, "Load window: " + path);
		}

		private void queueLoad(JobDelegate load, string jobName) {
			if (myFadingOn) {
				createShadingTween(() => Core.jobProcessor.queueJob(0, load, jobName));
			} else {
				Core.jobProcessor.queueJob(0, load, jobName);
			}
		}

		/// <summary>
		/// A fabrique registered for the path makes the window, otherwise windowType does; either
		/// way it is a full screen window in the Main layer.
		/// </summary>
		private void loadWindow(string path, Type windowType) {
			unloadAllScenes();
			createScene(path);
			UIWindowBaseObject window = Core.windowManager.addWindowAsComponent(path, windowType);
			Core.windowManager.addWindow(window, WindowType.Main);
			window.loadFromFile(path);
			window.gameObject.name = path.Replace('/', '_');
			Core.eventRouter.fireEvent(new UIWindowLoadedEvent(path, window));
		}

		/// <summary>
		/// The level number comes from the digits that end the path, e.g. 7 for
		/// "Data/Levels/level007". Once loaded it waits inactive until the game activates it.
		/// </summary>
		private void loadLevel(string path) {
			unloadAllScenes();
			createScene(path);
			LevelObject levelObject = LevelObject.createLevelObject(myLevelObjectType);
			levelObject.gameObject.name = path.Replace('/', '_');
			Match levelNum = Regex.Match(path, "[0-9]+$");
			if (levelNum.Success) {
				levelObject.setLevelNum(int.Parse(levelNum.Value));
			}
			Core.windowManager.addWindow(levelObject, WindowType.Main);
			levelObject.load(path);
			levelObject.onLoaded();
			Core.eventRouter.fireEvent(new LevelLoadedEvent(levelObject));
			levelObject.setActive(false);
		}

		/// <summary>
		/// A black sprite in front of every window, made on first use and kept across loads.
		/// </summary>
		public BaseObject getShadeWindow() {
			if (myShadeWindow == null) {
				myShadeWindow = BaseObject.createObject<SpriteObject>();
				myShadeWindow.name = "ShadeWindow";
				Texture2D texture = new Texture2D(1, 1);
				texture.SetPixels(0, 0, 1, 1, new Color[] { new Color(0, 0, 0) });
				texture.Apply();
				myShadeWindow.setSprite(Sprite.Create(texture, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f)));
				myShadeWindow.getRenderer().sortingOrder = short.MaxValue;
				// Scaled to twice the view, so it covers the screen from the origin.
				float scale = 2f * Mathf.Max(ni.utils.camera.CameraUtils.getMaxX(), ni.utils.camera.CameraUtils.getRightTopPoint().y) / myShadeWindow.getSize().y;
				myShadeWindow.transform.localScale = new Vector3(scale, scale, 1);
				UnityEngine.Object.DontDestroyOnLoad(myShadeWindow.gameObject);
				setShadeAlpha(0);
				myShadeWindow.setActive(false);
			}
			return myShadeWindow;
		}

		private void setShadeAlpha(float alpha) {
			myShadeAlpha = alpha;
			myShadeWindow.setAlpha(alpha);
		}

		private void startShadeTween(ITween tween) {
			if (myShadeTween != null) {
				myShadeTween.destroy();
			}
			myShadeTween = TweenEngine.addTween(tween);
		}

		/// <summary>
		/// The shade fades in from its current alpha; completed, when given, runs once it is
		/// opaque.
		/// </summary>
		public void createShadingTween(TweenCompleted completed) {
			getShadeWindow().setActive(true);
			Tween tween = new Tween(SHADING_TIME, myShadeAlpha, 1f, null, (object value) => {
				setShadeAlpha((float)value);
			});
			if (completed != null) {
				tween.setTweenCompletedDelegate(completed);
			}
			startShadeTween(tween);
		}

		/// <summary>
		/// After delay seconds the shade fades out and is switched off.
		/// </summary>
		public void createUnshadingTween(float delay = 0) {
			getShadeWindow().setActive(true);
			TweenSetter setter = (object value) => {
				setShadeAlpha((float)value);
			};
			Tween fading = new Tween(SHADING_TIME, myShadeAlpha, 0f, null, setter);
			TweenChain tween = new TweenChain();
			if (delay > 0) {
				tween.chain(new Tween(delay, myShadeAlpha, myShadeAlpha, null, setter));
			}
			tween.chain(fading);
			tween.setTweenCompletedDelegate(() => {
				myShadeWindow.setActive(false);
			});
			startShadeTween(tween);
		}

		/// <summary>
		/// From now on loadLevelAsync and loadWindowAsync cover the screen with the shade before
		/// they load.
		/// </summary>
		public void fadingOn() {
			myFadingOn = true;
		}

		/// <summary>
		/// Objects lower on the grid layer are nearer the viewer, so their sorting order is higher:
		/// e.g. y 1.5 gives -150 and y -2 gives 200.
		/// </summary>
		public static int fixZOrderOnGridlayer(Component c) {
			return -(int)(c.transform.position.y * SORTING_ORDERS_PER_UNIT);
		}

		public static void fixZOrderOnGridlayerAndSortingLayer(BaseObject bo) {
			bo._setSortingOrderWithCaching(fixZOrderOnGridlayer(bo));
		}
	}
}
