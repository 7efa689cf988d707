/*
 * Boots the application as a Unity component. Awake allows one running instance per user through a
 * named mutex, then builds an EventSystem and a logger window as children and subscribes to
 * locale-change and level-unload events. Start registers this object with Core, sets up the
 * locale, window title and first scene, and loads the data model. The protected started() then
 * runs the chain splash1, splash2, start level, and Update counts down the splash timers. Update
 * also samples FPS, ticks Core, tweens and manuscripts, and resizes the screen when the camera's
 * visible corners move.
 */
using ni.events;
using ni.game.based;
using ni.game.logic;
using ni.locale;
using ni.manuscript;
using ni.serialization;
using ni.time;
using ni.tween;
using ni.utils.debug;
using ni.utils.log.ui;
using ni.utils.str;
using UnityEngine;
using UnityEngine.EventSystems;

namespace ni.core {
	public abstract class BaseBootManager : MonoBehaviour {
		public delegate System.Collections.IEnumerator IEnumeratorDelegate();
		
		/// <summary>
		/// Length of one FPS sampling window in seconds of real time.
		/// </summary>
		private static float UpdateInterval = 1f;
		
		/// <summary>
		/// Frames counted since LastInterval; Update resets it each time it computes Fps.
		/// </summary>
		public static int Frames;
		
		private NILoggerAppWindow myLoggerUIWindow;
		
		/// <summary>
		/// Update compares this and myLeftBottomPoint with the current world corners of the screen
		/// to notice resolution or camera changes.
		/// </summary>
		private Vector3 myRightTopPoint;
		
		private Vector3 myLeftBottomPoint;
		
		/// <summary>
		/// Remaining display time of the first splash, in milliseconds, because Update subtracts
		/// deltaTime * 1000; a value above zero means the countdown is running.
		/// </summary>
		private float splashTimer;
		private float splashTimer2;
		
		/// <summary>
		/// The named mutex this instance created in Awake, kept in a field.
		/// </summary>
		private System.Threading.Mutex myMutex;
		
		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "SetWindowText", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern
		bool SetWindowText(System.IntPtr hwnd, System.String lpString);
		
		[System.Runtime.InteropServices.DllImport("user32.dll", EntryPoint = "FindWindow", CharSet = System.Runtime.InteropServices.CharSet.Auto)]
		public static extern System.IntPtr FindWindow(System.String className, System.String windowName);
		
		public static float Fps;
		private static float LastInterval;
		public static float FutureInterval;
		public static bool LowFPSDetected;
		
		/// <summary>
		/// True only between a pause and the matching resume in OnApplicationPause, so a resume
		/// restores state only after a pause this class handled.
		/// </summary>
		private bool myPauseDueToBackgroundProcess;
		
		/// <summary>
		/// TimeManager's own pause state captured at pause time, so a game that was already paused
		/// stays paused after resume.
		/// </summary>
		private bool myTimeManagerPaused;
		
		private bool myApplicationPause;
		
		/// <summary>
		/// Created lazily by getGameDataModel through prepareGameResourcesInformation.
		/// </summary>
		private DataModel myDataModel;
		
public NILoggerAppWindow getNILoggerAppWindow() {
			return myLoggerUIWindow;
		}

/// <summary>
/// Subclass factory for the model that prepareGameResourcesInformation fills from JSON;
/// onProcessDataModel is then called with the filled model.
/// </summary>
protected abstract DataModel createDataModel();
		protected abstract void onProcessDataModel(DataModel model);
		
		protected BaseBootManager() {
		}
		
private void Awake() {
			myRightTopPoint = ni.utils.camera.CameraUtils.getRightTopPoint();
                        myLeftBottomPoint = ni.utils.camera.CameraUtils.getLeftBottomPoint();

			// проверяем, не открыта ли программа уже.
			bool createdNew;
			// The name is SourceFolder plus the OS user name, so a second launch by the same user
			// gets createdNew == false.
			myMutex = new System.Threading.Mutex(true, SystemConstants.SourceFolder + System.Environment.UserName, out createdNew);
			if (!createdNew)
			{
				Debug.LogError(string.Empty + myMutex.GetType());
				// In the editor quit does nothing, so the early return alone skips the rest of
				// setup.
				quit();
				return;
			}

			log.i("blue", "core", "BaseBootManager.Awake");
			
			// --- event system ---
			GameObject eventSystem = new GameObject("EventSystem");
			// Parenting under this object ties the EventSystem's lifetime to the boot manager.
			eventSystem.transform.parent = this.transform;
			
			eventSystem.AddComponent<EventSystem>();
			eventSystem.AddComponent<StandaloneInputModule>();
			eventSystem.AddComponent<BaseInput>();

			// --- logger ui window ---
			GameObject bootManager = new GameObject("BootManager");
			bootManager.transform.SetParent(this.transform);

			// MonoBehaviour классы можно создавать только через AddComponent;
			System.Type type = System.Type.GetType("ni.utils.log.ui.NILoggerAppWindow");
			if (type == null) {
				log.e("red", "core", "Console class cannot be found");
			}
			myLoggerUIWindow = (NILoggerAppWindow)bootManager.AddComponent(type);
			
			// Runs on every locale change, recomputing the company and product names and the saves
			// path. The path is ApplicationData with backslashes turned into slashes, plus the CE
			// or SE suffix chosen by CollectorsEdition.
			LocaleChangedEvent.listen(delegate(LocaleChangedEvent evt) {
                                Core.COMPANY_NAME = Core.locale.get(SystemConstants.CompanyName);
                                Core.PRODUCT_NAME = Core.locale.get(SystemConstants.ProductName);

                                Core.APPLICATION_SAVES_PATH = System.Environment.GetFolderPath(System.Environment.SpecialFolder.ApplicationData).Replace("\\", "/");
                                Core.APPLICATION_SAVES_PATH += SystemConstants.CollectorsEdition ? SystemConstants.SavesPathCE_Windows : SystemConstants.SavesPathSE_Windows;
                                log.i("blue", "core", "LocaleChangedEvent(" + evt.locale + ") callback invoked");
                                log.i("blue", "core", "ni.Core.APPLICATION_SAVES_PATH: " + Core.APPLICATION_SAVES_PATH);
			});

			// Each LevelUnLoadedEvent clears every running manuscript.
			Core.eventRouter.registerListener(delegate(LevelUnLoadedEvent evt) {
                                ManuscriptEngine.removeAll();
			}, false);
		}
		
		/// <summary>
		/// Ends the process at once by killing it; it is a no-op inside the editor.
		/// </summary>
		public static void quit() {
			// в редакторе нельзя выходить
			if (!Application.isEditor) {
				System.Diagnostics.Process.GetCurrentProcess().Kill();
			}
		}
		
		public virtual void onSetupEnumerations() {
		}
		
		/// <summary>
		/// Finds a top-level window by its exact current title and renames it.
		/// </summary>
		public static void setWindowTitle(string oldTitle, string newTitle) {
			SetWindowText(FindWindow(null, oldTitle), newTitle);
		}
		
/// <summary>
/// Order matters: FPS counters first, then Core.setBootManager, then screen size, locale and title
/// (the locale must be initialised before the product name is looked up). For "ru" the title gets "
/// КИ" only in the collectors edition; other locales get " CE" or " SE". Then all scenes are
/// unloaded, "MySplash" is created and the data model is loaded.
/// </summary>
public virtual void Start() {
            if (SystemConstants.DebugMode && SystemConstants.ShowFPS)
            {
                gameObject.AddComponent<ni.utils.debug.DebugStats>();
            }

            Frames = 0;
            LastInterval = Time.realtimeSinceStartup;
            FutureInterval = LastInterval + UpdateInterval;

            Core.setBootManager(this);

            Debug.Log("BootManager Start");

            Core.screenManager.setScreenSize(Screen.fullScreen);

            // locale
            Core.locale.initialize(SystemConstants.Locale);

            // project name
            setWindowTitle(Application.productName,
                    Core.locale.get(SystemConstants.ProductName) +
                            (Core.locale.getLocale().Equals("ru") ? (SystemConstants.CollectorsEdition ? " КИ" : string.Empty) : (SystemConstants.CollectorsEdition ? " CE" : " SE"))
                    );

            Core.levelManager.unloadAllScenes();
            Core.levelManager.createScene("MySplash");

            // Called for its side effect: it builds and deserializes the data model during Start.
            getGameDataModel();

            Core._system_registerParkingPlace(transform);
		}
		
		/// <summary>
		/// Starts the splash chain; each step either shows its splash and arms a timer, or falls
		/// through to the next step.
		/// </summary>
		protected void started() {
			initSplash1 ();
		}
		
		/// <summary>
		/// The first splash is shown only if it is enabled, its level name is valid, and
		/// splash1.png or splash1.jpg exists under Assets/Resources/Common relative to the working
		/// directory; otherwise the chain moves straight to splash2.
		/// </summary>
		private void initSplash1() {
			if (SystemConstants.ShowSplash1 && StringUtils.isValidString(SystemConstants.splashLevel)) {
				if (System.IO.File.Exists ("Assets/Resources/Common/splash1.png") || System.IO.File.Exists ("Assets/Resources/Common/splash1.jpg")) {
					Core.levelManager.loadLevelOrWindow(SystemConstants.splashLevel, 0);
					splashTimer = SystemConstants.SplashTimeout;
					return;
				}
			}
			initSplash2();
		}
		
		private void initSplash2() {
			// Zeroing splashTimer stops Update from counting down splash1 again, since Update
			// calls this method when that timer expires or a click is seen.
			splashTimer = 0f;
			if (SystemConstants.ShowSplash2 && StringUtils.isValidString(SystemConstants.splashLevel2)) {
				if (System.IO.File.Exists ("Assets/Resources/Common/splash2.png") || System.IO.File.Exists ("Assets/Resources/Common/splash2.jpg")) {
					Core.levelManager.loadLevelOrWindow(SystemConstants.splashLevel2, 0);
					splashTimer2 = SystemConstants.SplashTimeout;
					return;
				}
			}
			initStartLevel();
		}
		
		private void initStartLevel() {
			// Zeroing splashTimer2 likewise stops the second countdown once the start level is
			// requested.
			splashTimer2 = 0f;
			
			Guard.NullLocalVariable (SystemConstants.startLevel, "Please, setup startLevel scene in Assets/Resources/Common/Config/dataModel.txt file");
			
			loadStartLevel ();
		}
		
		/// <summary>
		/// The collectors edition has its own start level. Both calls pass 1 as the second
		/// argument, while the splash loads pass 0.
		/// </summary>
		private void loadStartLevel() {
			if (SystemConstants.CollectorsEdition) {
				Core.levelManager.loadLevelOrWindow(SystemConstants.startLevelCollectorsEdition, 1);
			} else {
				Core.levelManager.loadLevelOrWindow(SystemConstants.startLevel, 1);
			}
		}

        public virtual void OnGUI() {
            Core._onGUI();
        }
		
		public virtual void Update()
		{
			// --------------- performance checks: ------------------
			Frames ++;
			// Example: 62 frames counted over 1.03 s of real time gives Fps ≈ 60.2; the counter
			// then restarts and the next sample is due one UpdateInterval later.
			if (Time.realtimeSinceStartup > FutureInterval) {
				Fps = Frames/(Time.realtimeSinceStartup - LastInterval);
				Frames = 0;
				LastInterval = Time.realtimeSinceStartup;
				FutureInterval = Time.realtimeSinceStartup + UpdateInterval;
			}
			// -------------------------------------------------------
			
			Trigger.syncCheckTriggers ();
			
			// With SplashTimeout 3000 at 60 fps, about 180 frames pass before splash2; any window
			// click ends the wait early.
			if (splashTimer > 0) {
				splashTimer -= Time.deltaTime * 1000;
				if (splashTimer <= 0 || Core.windowManager.isAnyClicked()) {
					initSplash2();
				}
			}
			
			if (splashTimer2 > 0) {
				splashTimer2 -= Time.deltaTime * 1000;
				if (splashTimer2 <= 0 || Core.windowManager.isAnyClicked()) {
					initStartLevel();
				}
			}
			
			Core._tick();
			
			TweenEngine.update();
			ManuscriptEngine.update();
			
			// The corners are recomputed every frame from Camera.main, so a main camera must exist
			// while this runs.
			Vector3 rightTopPoint = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height));
			Vector3 leftBottomPoint = Camera.main.ScreenToWorldPoint(Vector3.zero);
			if (rightTopPoint != myRightTopPoint || leftBottomPoint != myLeftBottomPoint) {
				myRightTopPoint = rightTopPoint;
				myLeftBottomPoint = leftBottomPoint;
				
				Core.screenManager.setScreenSize(Screen.fullScreen);
			}
			
		}
		
		public virtual void FixedUpdate()
		{
			Core._tickFixedUpdate();
		}


		/// <summary>
		/// Matches the (condition, stackTrace, LogType) shape of Unity's log callback and writes
		/// each part as a separate error entry.
		/// </summary>
		public void HandleException(string condition, string stackTrace, LogType type) {
			Debug.LogError("condition = " + condition + "\n");
			Debug.LogError("stackTrace = " + stackTrace + "\n");
			Debug.LogError("type = " + type.ToString() + "\n");
		}

		void OnApplicationPause(bool pause)
		{
			// Repeated notifications with the same value are ignored.
			if (myApplicationPause == pause) {
				return;
			}
			
			myApplicationPause = pause;
			if (pause) {
				myTimeManagerPaused = ni.time.TimeManager.isPaused;
				ni.time.TimeManager.setPause(true);
				myPauseDueToBackgroundProcess = true;
			}else
			if (myPauseDueToBackgroundProcess) {
					// TimeManager is rebased on the current real time before its previous pause
					// state is restored.
					ni.time.TimeManager._system_resetTime(Time.realtimeSinceStartup);
				
				myPauseDueToBackgroundProcess = false;
				ni.time.TimeManager.setPause(myTimeManagerPaused);
			}
		}

		public DataModel getGameDataModel() {
			if (myDataModel == null) {
				prepareGameResourcesInformation();
			}
			
			return myDataModel;
		}

		/** вызывается при самом создании игры, чтобы заранее подготовить данные.
		 */
		public void prepareGameResourcesInformation() {
			myDataModel = createDataModel();
			
			JsonSerializer.unSerializeAsText("Config/dataModel", myDataModel);
			
			onProcessDataModel(myDataModel);
		}
		
		/// <summary>
		/// Invokes the delegate to get an enumerator and runs it as a coroutine owned by this
		/// component.
		/// </summary>
		public void startCoroutine(IEnumeratorDelegate coroutine) {
			base.StartCoroutine(coroutine.Invoke());
		}
	}
}
