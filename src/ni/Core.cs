using System.Collections.Generic;

using ni.algo.cache;
using ni.async;
using ni.audio;
using ni.core;
using ni.ee;
using ni.events;
using ni.fonts;
using ni.game.based;
using ni.game.logic;
using ni.locale;
using ni.resources;
using ni.screen;
using ni.serialization;
using ni.time;
using ni.ui;
using ni.user;
using UnityEngine;

namespace ni {
	/// <summary>
	/// The framework hub. Every manager is made once, on the first use of Core (Launcher.Awake
	/// reads APPLICATION_SAVES_PATH first), and the boot manager ticks them from its Update,
	/// FixedUpdate and OnGUI.
	/// </summary>
	public static class Core {
		public static string APPLICATION_SAVES_PATH { get; set; }
		public static string COMPANY_NAME { get; set; }
		public static string PRODUCT_NAME { get; set; }

		public static EventRouter eventRouter { get; private set; }
		public static ErrorManager errorManager { get; private set; }
		public static JobProcessor jobProcessor { get; private set; }
		public static JobProcessor gameplayProcessor { get; private set; }
		public static LogicManager logicManager { get; private set; }
		public static LogicManager globalLogicManager { get; private set; }
		public static ResManager resourceManager { get; private set; }
		public static ILocale locale { get; private set; }
		public static FontStyles fontStyles { get; private set; }
		public static UserProfile userProfile { get; private set; }
		public static AudioManager audioManager { get; private set; }
		public static ScreenManager screenManager { get; private set; }
		public static WindowManager windowManager { get; private set; }
		public static PooledEntityEngine entityEngine { get; private set; }
		public static BaseObjectsPool objectsPool { get; private set; }
		public static LevelManager levelManager { get; private set; }

		private static BaseBootManager myBootManager;
		private static Transform myParkingPlace;

		private static Dictionary<string, List<string>> myEnumerations = new Dictionary<string, List<string>>();

		private static List<string> myGameModes = new List<string>();
		private static string myCurrentGameplayMode;

		/// <summary>
		/// Order matters: the clock is rebased before the job processors read it, the event router
		/// comes before every manager that listens in its constructor (WindowManager and WindowEvent
		/// keep the router in static fields), the error manager before the job processors that
		/// report to it, and the resource manager before the font styles that load fonts through it.
		/// </summary>
		static Core() {
			TimeManager._system_resetTime(Time.realtimeSinceStartup);

			eventRouter = new EventRouter();
			errorManager = new ErrorManager();

			jobProcessor = new JobProcessor(false, errorManager.registerException);
			gameplayProcessor = new JobProcessor(true, errorManager.registerException);

			logicManager = new LogicManager();
			globalLogicManager = new LogicManager();

			resourceManager = new ResManager();
			locale = new Locale();

			fontStyles = new FontStyles();
			JsonSerializer fontStylesData = JsonSerializer.createFromTextFile("Config/fontStyles", false);
			if (fontStylesData != null) {
				fontStyles.unSerialize(fontStylesData);
			}

			userProfile = new UserProfile();
			audioManager = new AudioManager();
			screenManager = new ScreenManager();
			windowManager = new WindowManager();

			entityEngine = new PooledEntityEngine();
			objectsPool = new BaseObjectsPool();
			levelManager = new LevelManager();

			// The default mode; the game registers its other modes after it.
			registerGameMode("standard");

			log.i("blue", "core", "Core is up");
		}

		public static void setBootManager(BaseBootManager bootManager) {
			myBootManager = bootManager;
			myBootManager.onSetupEnumerations();
		}

		public static BaseBootManager getBootManager() {
			return myBootManager;
		}

		/// <summary>
		/// Called once per frame from the boot manager's Update, before the tweens and the
		/// manuscripts. The clock goes first, so everything below reads this frame's time; the
		/// windows read the mouse before the jobs run; the logic managers go last, so the rules are
		/// calculated (idle) when the next frame checks the triggers.
		/// </summary>
		public static void _tick() {
			TimeManager._system_setTime(Time.realtimeSinceStartup);

			screenManager._tick();
			windowManager._tick();

			jobProcessor._tick();
			gameplayProcessor._tick();

			// Entity systems move and think in frame time, so they stop while gameplay is paused.
			if (!TimeManager.isPaused) {
				entityEngine.update(TimeManager.deltaTime);
			}

			logicManager._tick();
			globalLogicManager._tick();
		}

		public static void _tickFixedUpdate() {
			jobProcessor._processObjectsFixedUpdater();
			gameplayProcessor._processObjectsFixedUpdater();
		}

		public static void _onGUI() {
			windowManager._onGUI();
		}

		public static void _system_registerParkingPlace(Transform parkingPlace) {
			myParkingPlace = parkingPlace;
		}

		/// <summary>
		/// Keeps an object out of the scene, inactive, under the boot manager, until it is shown
		/// again.
		/// </summary>
		public static void park(Transform t) {
			t.SetParent(myParkingPlace);
			t.gameObject.SetActive(false);
		}

		public static void registerEnumerationValue(string enumName, string value) {
			List<string> values;
			if (!myEnumerations.TryGetValue(enumName, out values)) {
				values = new List<string>();
				myEnumerations.Add(enumName, values);
			}
			values.Add(value);
		}

		// =================================================================================================================
		// gameplay modes
		// =================================================================================================================

		public static void registerGameMode(string mode) {
			myGameModes.Add(mode);
		}

		public static string getGameMode(int index) {
			return myGameModes[index];
		}

		public static int getGameModesCount() {
			return myGameModes.Count;
		}

		/// <summary>
		/// Null until a mode is set (the main menu sets the player's mode when the player changes).
		/// </summary>
		public static string getCurrentGameplayMode() {
			return myCurrentGameplayMode;
		}

		public static int getCurrentGameplayModeIndex() {
			return myGameModes.IndexOf(myCurrentGameplayMode);
		}

		/// <summary>
		/// The mode is kept in the player's profile as "gameplayMode", which is read back when the
		/// player changes.
		/// </summary>
		public static void setGameplayMode(string mode) {
			myCurrentGameplayMode = mode;
			userProfile.setString("gameplayMode", mode);
			userProfile.save();

			SetGameplayModeEvent evt = new SetGameplayModeEvent();
			evt.gameplayMode = mode;
			eventRouter.fireEvent(evt);
		}
	}
}
