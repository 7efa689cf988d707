/*
 * Registers a key-down listener that, while Left Alt is held, maps F1, R, U, F, Q, S, P, C, K and
 * T to debug actions. The actions reach into shared services: the window manager, logic variables
 * and the user profile, the event router, image-effect components on the main camera, and the
 * gameplay job queue that spawns units. Static fields hold the attached sunshine and cloud
 * components and the pending earthquake job, so each key can toggle or hold off its effect. init
 * has to run after those core services exist.
 */
using UnityEngine;
using ni.events;
using ni.ui;
using ni.utils;
using ni.@async;

using ui;
using egypt;

using game;
using game.features;
using ni.ai.b3;

using ni.resources;

namespace app
{
	public static class EgyptCheatManager
	{
		public static void init()
		{
			ni.Core.eventRouter.registerListener<KeyDownEvent>(delegate(KeyDownEvent evt)
			{
				// Alt is polled from the window manager when the key-down event arrives, so a
				// letter pressed alone does nothing. Keys not listed fall through the switch with
				// no effect.
				if (ni.Core.windowManager.isKeyPressed(KeyCode.LeftAlt) )
				{
					switch(evt.myKeyCode)
					{
						case KeyCode.F1: 
							cheatOpenDebugWindow();
							break;
						case KeyCode.R: 
							cheatAddResources();
							break;
						case KeyCode.U: 
							cheatToggleUI();
							break;
						case KeyCode.F:
							cheatLevelCompleted();
							break;
						case KeyCode.Q:
							cheatEarthquake();
							break;
						case KeyCode.S:
							cheatSunshine();
							break;
						case KeyCode.P:
							cheatAddPassers();
							break;
						case KeyCode.C:
							cheatAddClouds();
							break;
						case KeyCode.K:
							cheatAddCamel();
							break;
						case KeyCode.T:
							cheatAddTestPasser();
							break;
					}
				}
			});
		}
		
		/// <summary>
		/// The sun-rays component currently on the main camera, or null when none is attached;
		/// cheatSunshine switches between the two states with it.
		/// </summary>
		private static VellaLioSunSunRays mySunShine = null;
		
		private static void cheatOpenDebugWindow()
		{
			// Existing debug windows with this path are removed before a fresh one opens, so
			// repeated F1 presses leave one window rather than a stack.
			ni.Core.windowManager.removeWindowsByName("Data/Windows/DebugWindow");
			ni.Core.windowManager.openWindow<ui.UIWindowPauseObject>("Data/Windows/DebugWindow");
		}
		
		private static void cheatAddResources()
		{
			// Each variable in the "resource" group is raised. Known names get their cheat
			// constant, and any other resource gets 1.
			foreach (ni.utils.calc.CalcVarBase calcVar in ni.Core.logicManager.getVariables("resource") ) 
			{
				switch(calcVar.getName())
				{
					case "gold": calcVar.inc(EgyptSourcesConstants.CheatModeGoldIncrement); break;
					case "tools": calcVar.inc(EgyptSourcesConstants.CheatModeToolsIncrement); break;
					case "workers":
						calcVar.inc(EgyptSourcesConstants.CheatModeWorkersIncrement);
						// Workers also go into the global worker total, the owned-worker count and
						// the increment counter by the same amount, so these stay in step with the
						// resource value.
						ni.Core.logicManager.getVariable("global.workers").inc(EgyptSourcesConstants.CheatModeWorkersIncrement);
						ni.Core.logicManager.getVariable("workers.own").inc(EgyptSourcesConstants.CheatModeWorkersIncrement);
						ni.utils.calc.CalcVarBase calcVarWorkersIncCounter = ni.Core.logicManager.tryGetVariable("global.workers.incremented.counter");
						calcVarWorkersIncCounter.inc(EgyptSourcesConstants.CheatModeWorkersIncrement);
						break;
					case "favor": calcVar.inc(EgyptSourcesConstants.CheatModeFavorIncrement); break;
					case "people": calcVar.inc(EgyptSourcesConstants.CheatModePeopleIncrement); break;
					default: calcVar.inc(1); break;
				}
			}
			// increase player progress
			string currentMode = ni.Core.getCurrentGameplayMode();
			// Coins are stored per gameplay mode. For a mode "story" the key is
			// "story_TOTAL_COINS", and a stored 40 becomes 50 before the profile is saved. With no
			// current mode the profile is left alone.
			if (!string.IsNullOrEmpty(currentMode))
			{
				ni.Core.userProfile.setInt(currentMode + "_TOTAL_COINS", ni.Core.userProfile.getInt(currentMode + "_TOTAL_COINS") + 10);
				ni.Core.userProfile.save();
			}
		}
		
		/// <summary>
		/// Non-null while an earthquake effect is on the camera; it stops a second effect from
		/// starting until the queued job clears it.
		/// </summary>
		private static ni.@async.FunctionJob myEarthquakeJob = null;
  		private static void cheatEarthquake()
		{
			if(myEarthquakeJob == null)
			{
				VellaLioOtherGhostShader shader = Camera.main.gameObject.AddComponent<VellaLioOtherGhostShader >();
				shader._Radius = 0.015f;
				shader._Brightness = 0.75f;
				shader._ShadowBrightness = 1000f;
				shader._TimeScale = 0.75f;
				shader.updateShader();
				// After a 500 delay the job destroys the captured shader and resets the field, so
				// the next Alt+Q can start a new effect.
				myEarthquakeJob = ni.Core.jobProcessor.queueJob(500, delegate()
				{
					ni.game.based.BaseObject.destroy(shader, 0.0f);
					myEarthquakeJob = null;
				}, "destroy shader: землетрясение");
			}

		}
		
		private static void cheatSunshine()
		{
			// The first press attaches and configures the effect; the next press destroys it and
			// clears the field.
			if(mySunShine == null)
			{
				mySunShine = Camera.main.gameObject.AddComponent<VellaLioSunSunRays >();
				mySunShine._X = 0.0f;	
				mySunShine._RayColor1 = Color.white;	
				mySunShine._RayColor2 = Color.white;	
			
				mySunShine.updateShader();
			}
			else
			{
				ni.game.based.BaseObject.destroy(mySunShine, 0.0f);
				mySunShine = null;
			}
		}
		
		
		private static void cheatToggleUI()
		{
			// If no level UI window is set, the key does nothing.
			if(EgyptBootManager.myLevelMainUIWindow != null)
			{
				EgyptBootManager.myLevelMainUIWindow.toggleShowUI();
			}
		}
		
		
		private static void cheatLevelCompleted() 
		{
			// Fires the trigger event named "levelCompleted" through the router, the same path
			// level logic uses to finish a level.
			ni.Core.eventRouter.fireEvent(new ni.game.logic.TriggerCompletedEvent("levelCompleted", null));
		}

		private static void cheatAddPassers()
		{
			// The unit is spawned by a gameplay job after a 1000 delay. It is placed at the
			// origin, parked and activated.
			ni.Core.gameplayProcessor.queueJob(1000, delegate ()
			{
				Person newPasser = egypt.EgyptUnitsManager.placeUnit<Passer>(Vector3.zero);
				newPasser.myFaceComponent.parking();
				newPasser.setActive(true);
			},"CheatAddPassersJob", true, 5);//delay=1s -> delayFromLoading=5
		}
		
		private static void cheatAddCamel()
		{
			ni.Core.gameplayProcessor.queueJob(1000, delegate ()
			{
				Person newCamel = egypt.EgyptUnitsManager.placeUnit<Camel>(Vector3.zero);
				newCamel.myFaceComponent.parking();
				newCamel.setActive(true);
			},"CheatAddCamelJob");
		}
		private static void cheatAddTestPasser()
		{
			ni.Core.gameplayProcessor.queueJob(1000, delegate ()
			{
				// A Worker is spawned at the origin, given the "followMouse" behaviour tree in
				// place of its own, and then unparked so it starts acting. The Vector2 converts
				// implicitly to the Vector3 that placeUnit expects.
				Person newPasser = egypt.EgyptUnitsManager.placeUnit<Worker>(Vector2.zero);
				newPasser.myFaceComponent.parking();
				newPasser.setActive(true);
				Node workerTask = AIEngine.getBTree("followMouse");
				newPasser.setRootTask(workerTask);
				
				newPasser.unParking(Vector2.zero);
			},"CheatAddCamelJob");
		}
		
		
		/// <summary>
		/// The clouds component on the main camera, or null; cheatAddClouds toggles it the same way
		/// as the sunshine effect.
		/// </summary>
		private static VellaLioCloudsClouds myClouds = null;
		
		private static void cheatAddClouds()
		{
			if(myClouds == null)
			{
				myClouds = Camera.main.gameObject.AddComponent<VellaLioCloudsClouds >();
				myClouds._Switch0 = 0.0f;	
				myClouds._Switch1 = 1.0f;	
				myClouds._Switch2 = 1.0f;	
			
				myClouds.updateShader();
			}
			else
			{
				ni.game.based.BaseObject.destroy(myClouds, 0.0f);
				myClouds = null;
			}
		}
	}
}
