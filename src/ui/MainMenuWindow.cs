/*
 * Builds the main menu window: it wires the gameplay-mode selector, the standard, extra,
 * multiclick and relax play buttons and an exit confirmation, and keeps the mode label and user
 * name current through events. Three personages (princess, architect, pharaon) each show at most
 * one speech-bubble tooltip at a time, held in a field with an optional hide job, and hovering
 * named buttons drives the architect's bubble. When the extra map becomes available, a one-time
 * unlock animation per gameplay mode is played and remembered in the user profile, and hover
 * bubbles are suppressed while it runs. Pending bubble jobs are cancelled when the window is
 * destroyed.
 */
using System;
using ni;
using ni.@async;
using ni.tween;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.game.tutorial;
using ni.screen;
using ni.ui;
using ni.ui.tooltip;
using ni.utils.camera;
using ni.utils.str;
using ni.user;
using ui.tooltip;
using UnityEngine;

namespace ui
{
	public class MainMenuWindowFabrique : BaseObjectFabric<MainMenuWindow>
	{
		public MainMenuWindowFabrique() : base(false, true) { }
	}


	public class MainMenuWindow : UIWindowBaseObject
	{
		/// <summary>
		/// Original TooltipClass of the extra-mode play button, read once at creation;
		/// setupExtraMapLock blanks the button's value during the unlock animation and restores it
		/// from here.
		/// </summary>
		string myExtraModePlayButtonTooltipClass = string.Empty;
		/// <summary>
		/// Pending hide jobs for each personage bubble, plus the delayed pharaon greeting; all four
		/// are cancelled by the destroy handler in onCreated.
		/// </summary>
		FunctionJob myHidePrincessTooltipJob;
		FunctionJob myHideArchitectTooltipJob;
		FunctionJob myHidePharaonTooltipJob;
		FunctionJob myShowAreYouReadyTooltipJob;

		public MainMenuWindow() : base() { }

		override protected void onCreated()
		{
			base.onCreated();
			setLogoPosition();

			myPrevGameplayModeButton = getChildByName<NIButton>("Selector_left_btn");
			if (myPrevGameplayModeButton != null)
			{
				myPrevGameplayModeButton.addListener(delegate (NIButtonBase btn)
				{
					// This handler itself touches no UI; label and lock updates live in the
					// SetGameplayModeEvent listener registered below.
					Core.setGameplayMode(getPrevGameplayMode());
				});
			}

			myNextGameplayModeButton = getChildByName<NIButton>("Selector_right_btn");
			if (myNextGameplayModeButton != null)
			{
				myNextGameplayModeButton.addListener(delegate (NIButtonBase btn)
				{
					Core.setGameplayMode(getNextGameplayMode());
				});
			}

			myStandardModePlayButton = getChildByName<NIButton>("StandardModePlay");
			if (myStandardModePlayButton != null)
			{
				myStandardModePlayButton.addListener(delegate (NIButtonBase btn)
				{	
					playStandardMode();
				});
			}

			myExtraModePlayButton = getChildByName<NIButton>("ExtraModePlay");
			if (myExtraModePlayButton != null)
			{
				myExtraModePlayButton.addListener(delegate (NIButtonBase btn)
				{
					// When extra mode is not yet available, the click only shows the architect's
					// lock explanation for TimeToShowStandardLevelsCompletedTooltip milliseconds.
					if (LogicHelper.isExtraModeAvailable())
					{
						LogicHelper.setExtraMode(true);
						Core.levelManager.loadWindowAsync<UIWindowMapObject>("Data/Windows/mapExtra");
					}
					else
					{
						showPersonageTooltip("architect", "%COLLECTOR_LOCK_DESC%", EgyptSourcesConstants.TimeToShowStandardLevelsCompletedTooltip);
					}
				});
				// Read before setupExtraMapLock runs at the end of onCreated, because that call
				// may blank the button's TooltipClass.
				myExtraModePlayButtonTooltipClass = myExtraModePlayButton.getUserData("TooltipClass");
			}

			myMulticlickModeButton = getChildByName<NIButton>("MulticlickMode");
			if (myMulticlickModeButton != null)
			{
				myMulticlickModeButton.addListener(delegate (NIButtonBase btn)
				{
					// Multiclick and relax switch the gameplay mode first and then start the
					// standard map, so the map loads under the new mode.
					Core.setGameplayMode("multiclick");
					playStandardMode();
				});
			}

			myRelaxModeButton = getChildByName<NIButton>("RelaxMode");
			if (myRelaxModeButton != null)
			{
				myRelaxModeButton.addListener(delegate (NIButtonBase btn)
				{
					Core.setGameplayMode("relax");
					playStandardMode();	
				});
			}

			myExitButton = getChildByName<NIButton>("ExitButton");
			if (myExitButton != null)
			{
				myExitButton.addListener(delegate (NIButtonBase btn)
				{
					var window = Core.windowManager.openWindow<ConfirmationWindowBase>("Data/Windows/ConfirmationBox0", WindowType.System);
					window.setFirstText("%EXIT_GAME?%");
					window.setActionButtonText("%YES_BTN%");
					window.setCancelButtonText("%NO_BTN%");

					window.setActionDelegate(delegate
					{
						ni.core.BaseBootManager.quit();
					});
				});
			}

			myGameplayModeBack = getChildByName<SpriteObject>("GameplayModeBack");
			if (myGameplayModeBack != null)
			{
				myGameplayModeBack.setHoverMaterialSettings(new MaterialSettings(new Vector4(0, 0, 0, 0), Color.white));
			}

			setGameplayModeText(Core.getCurrentGameplayMode());
			setupExtraMapLock();

			listenEvents<SetGameplayModeEvent>(delegate (SetGameplayModeEvent evt)
			{
				setGameplayModeText(evt.gameplayMode);

				// Rewinds a previously created unlock tween before the lock is re-evaluated for
				// the new mode, so the lock button starts from its unanimated state.
				if (myExtraUnlockingTween != null)
				{
					myExtraUnlockingTween.rewind();
				}
				setupExtraMapLock();
			});

			listenEvents<ChangePlayerEvent>(delegate (ChangePlayerEvent evt)
			{
				setUserName(Core.userProfile.getCurrentPlayerName());
			});

			listenEvents<WindowEvent>(onWindowEvent);

			addDestroyHandler(delegate()
			{
				if (myHidePrincessTooltipJob != null)
				{
					Core.jobProcessor.cancelJob(myHidePrincessTooltipJob);
				}

				if (myHideArchitectTooltipJob != null)
				{
					Core.jobProcessor.cancelJob(myHideArchitectTooltipJob);
				}

				if (myHidePharaonTooltipJob != null)
				{
					Core.jobProcessor.cancelJob(myHidePharaonTooltipJob);
				}

				if (myShowAreYouReadyTooltipJob != null)
				{
					Core.jobProcessor.cancelJob(myShowAreYouReadyTooltipJob);
				}
			});

			Core.eventRouter.fireEvent(new ActionEvent("mainMenuWindowCreated"));
		}

		void setGameplayModeText(string gameplayMode)
		{
			// For example, mode relax gives relax_mode, which asLocalizationKey turns into the key
			// shown in GameplayModeText.
			setText("GameplayModeText", (gameplayMode + "_mode").asLocalizationKey(), string.Empty);
		}

		void playStandardMode()
		{
			// Clears the extra flag before loading the standard map; the extra button sets it to
			// true before loading mapExtra.
			LogicHelper.setExtraMode(false);
			Core.levelManager.loadWindowAsync<UIWindowMapObject>("Data/Windows/map");
		}

		void setupExtraMapLock()
		{
			// Every call first restores the lock button to active, scale 1 and alpha 1, undoing
			// any earlier zoom-and-disappear animation; if extra mode is unavailable it stays that
			// way.
			NIButton collectorLockBtn = getChildByName<NIButton>("Collector_lock_btn");
			if (collectorLockBtn != null)
			{
				collectorLockBtn.setActive(true);
				collectorLockBtn.transform.localScale = new Vector3(1, 1, 1);
				collectorLockBtn.setAlpha(1.0f);
				if (LogicHelper.isExtraModeAvailable())
				{
					// The flag key is per mode, e.g. relax_EXTRA_UNLOCKING_SHOWN, so the animation
					// plays once for each gameplay mode; with both DebugMode and CheatMode on it
					// is skipped and the lock is hidden at once.
					if (!Core.userProfile.getBool(Core.getCurrentGameplayMode() + "_EXTRA_UNLOCKING_SHOWN") && !(SystemConstants.DebugMode && SystemConstants.CheatMode))
					{
						if (myExtraModePlayButton != null)
						{
							// No tooltip class on the extra button while the animation runs; the
							// completion delegate restores it.
							myExtraModePlayButton.setUserData("TooltipClass", string.Empty);
						}
						myExtraUnlockingFogScreen = Core.windowManager.openWindow<FogScreen>("Data/Windows/FogScreen");
						SpriteObject fogSprite = myExtraUnlockingFogScreen.getChildByName<SpriteObject>("FogSprite"); 
						// The fog window stays open with its sprite removed, and is destroyed when
						// the tween completes.
						fogSprite.removeSprite();
						// Stops onWindowEvent from showing or hiding hover bubbles until the tween
						// completes.
						isShowingLockAnimation = true;
						// The tween is built once per window and reused; its completion delegate
						// and destroy handler are registered only on that first build.
						if (myExtraUnlockingTween == null)
						{
							DisplayObject collectorLockButton = collectorLockBtn;
							myExtraUnlockingTween = TweenEngine.addTween(helpers.CityBuilderTweenEffects.zoomAndDisappearingEffect(ref collectorLockButton));
							myExtraUnlockingTween.setTweenCompletedDelegate(delegate ()
							{
								isShowingLockAnimation = false;
								myExtraUnlockingFogScreen.destroy();
								collectorLockBtn.setActive(false);
								if (myExtraModePlayButton != null)
								{
									myExtraModePlayButton.setUserData("TooltipClass", myExtraModePlayButtonTooltipClass);
									myExtraModePlayButton.setUserData("TooltipText", "%EXTRA_MODE_PLAY_DESC%");
								}
							});
							addDestroyHandler(delegate ()
							{
								myExtraUnlockingTween.destroy();
							});
						}
						myExtraUnlockingTween.rewind();
						TweenEngine.addTween(myExtraUnlockingTween);
						// The shown flag is saved before the animation ends, so closing the menu
						// mid-animation does not replay it for this mode.
						Core.userProfile.setBool(Core.getCurrentGameplayMode() + "_EXTRA_UNLOCKING_SHOWN", true);
						Core.userProfile.save();

						showPersonageTooltip("architect", "%EXTRA_LEVELS_AVAILABLE%", EgyptSourcesConstants.TimeToShowStandardLevelsCompletedTooltip);
					}
					else
					{
						collectorLockBtn.setActive(false);
						if (myExtraModePlayButton != null)
						{
							myExtraModePlayButton.setUserData("TooltipClass", myExtraModePlayButtonTooltipClass);
							myExtraModePlayButton.setUserData("TooltipText", "%EXTRA_MODE_PLAY_DESC%");
						}
					}
				}
			}
		}

		public void setUserName(string name)
		{
			setTextAsIs("UserName", name);
			updateProfileText();

			// The localized greeting has {} replaced by the player name.
			showPersonageTooltip("princess", Core.locale.get("%HELLO_PLAYER%").Replace("{}", name), EgyptSourcesConstants.TimeToShowHelloPlayerTooltip);

			// Cancels an earlier pending greeting so repeated player changes leave only one queued
			// pharaon bubble.
			if (myShowAreYouReadyTooltipJob != null)
			{
				Core.jobProcessor.cancelJob(myShowAreYouReadyTooltipJob);
			}
			// The pharaon asks once the princess greeting's lifetime has elapsed, since both use
			// TimeToShowHelloPlayerTooltip.
			myShowAreYouReadyTooltipJob = Core.jobProcessor.queueJob(EgyptSourcesConstants.TimeToShowHelloPlayerTooltip, delegate ()
			{
				showPersonageTooltip("pharaon", "%ARE_YOU_READY?%", EgyptSourcesConstants.TimeToShowAreYouReadyTooltip);
			}, "ShowAreYouReadyTooltip");
		}

		/// <summary>
		/// Cancels the personage's pending hide job and destroys its current bubble; names other
		/// than princess, architect and pharaon do nothing.
		/// </summary>
		void hidePersonageTooltip(string personageName)
		{
			switch (personageName)
			{
				case "princess":
				{
					if (myHidePrincessTooltipJob != null)
					{
						Core.jobProcessor.cancelJob(myHidePrincessTooltipJob);
					}
					if (myPrincessTooltip != null)
					{
						myPrincessTooltip.destroy();
					}
					break;
				}
				case "architect":
				{
					if (myHideArchitectTooltipJob != null)
					{
						Core.jobProcessor.cancelJob(myHideArchitectTooltipJob);
					}
					if (myArchitectTooltip != null)
					{
						myArchitectTooltip.destroy();
					}
					break;
				}
				case "pharaon":
				{
					if (myHidePharaonTooltipJob != null)
					{
						Core.jobProcessor.cancelJob(myHidePharaonTooltipJob);
					}
					if (myPharaonTooltip != null)
					{
						myPharaonTooltip.destroy();
					}
					break;
				}
			}
		}

		/// <summary>
		/// Replaces any bubble of the same personage. Nothing is shown when no child named
		/// personageName + TooltipPlace exists, though the old bubble is still removed. A negative
		/// lifetime, the default, queues no hide job, so the bubble stays until the next hide or
		/// show for that personage.
		/// </summary>
		void showPersonageTooltip(string personageName, string text, int lifeTimeInMilliseconds = -1)
		{
			hidePersonageTooltip(personageName);
			SpriteObject personageTooltipPlace = getChildByName<SpriteObject>(personageName + "TooltipPlace");
			if (personageTooltipPlace != null)
			{
				TextTooltipRotatable tooltip = createObject<TextTooltipRotatable>();
				if (personageName == "pharaon")
				{
					tooltip.myTooltipPath = "Data/Windows/TextTooltipRotatablePharaon";
				}
				tooltip.myText = text;
				personageTooltipPlace.addChild(tooltip);
				tooltip.setup(personageTooltipPlace);

				Vector3 sr = tooltip.transform.localRotation.eulerAngles;
				// Each new bubble is turned 10 degrees around z relative to its placeholder.
				tooltip.transform.localRotation = Quaternion.Euler(sr.x, sr.y, sr.z + 10);

				switch (personageName)
				{
					case "princess":
					{
						// Each branch stores the bubble in its personage's field so
						// hidePersonageTooltip can find it, and queues its removal when a lifetime
						// is given.
						myPrincessTooltip = tooltip;
						if (lifeTimeInMilliseconds >= 0)
						{
							myHidePrincessTooltipJob = Core.jobProcessor.queueJob(lifeTimeInMilliseconds, delegate ()
							{
								hidePersonageTooltip(personageName);
							}, "hidePrincessTooltipJob");
						}
						break;
					}
					case "architect":
					{
						myArchitectTooltip = tooltip;
						if (lifeTimeInMilliseconds >= 0)
						{
							myHideArchitectTooltipJob = Core.jobProcessor.queueJob(lifeTimeInMilliseconds, delegate ()
							{
								hidePersonageTooltip(personageName);
							}, "hideArchitectTooltipJob");
						}
						break;
					}
					case "pharaon":
					{
						myPharaonTooltip = tooltip;
						if (lifeTimeInMilliseconds >= 0)
						{
							myHidePharaonTooltipJob = Core.jobProcessor.queueJob(lifeTimeInMilliseconds, delegate ()
							{
								hidePersonageTooltip(personageName);
							}, "hidePharaonTooltipJob");
						}
						break;
					}
				}
			}
		}

		string getNextGameplayMode()
		{
			int gameplayModeIndex = Core.getCurrentGameplayModeIndex();
			// Wraps past the end: with 3 modes and index 2, (2 + 1) % 3 gives mode 0.
			return Core.getGameMode((gameplayModeIndex + 1) % Core.getGameModesCount());
		}

		string getPrevGameplayMode()
		{
			int gameplayModeIndex = Core.getCurrentGameplayModeIndex();
			// Adding the count before subtracting keeps the operand non-negative, since C# % keeps
			// the sign: index 0 of 3 gives (0 + 3 - 1) % 3 = 2, not -1.
			return Core.getGameMode((gameplayModeIndex + Core.getGameModesCount() - 1) % Core.getGameModesCount());
		}

		override protected void onChangeScreenSize(ChangeScreenSizeEvent evt)
		{
			setLogoPosition();
		}

		void onWindowEvent(WindowEvent evt)
		{
			// During the unlock animation no hover bubble is shown or hidden.
			if (isShowingLockAnimation)
			{
				return;
			}

			if (evt.EventType == WindowEventType.MOUSE_ENTER)
			{
				// Dispatch is by the hovered object's name; each match shows an architect bubble
				// with no lifetime, removed by the matching MOUSE_LEAVE case.
				switch ((evt.Target as BaseObject).name)
				{
					case "ExitButton":
					{
						showPersonageTooltip("architect", "%EXIT_DESC%", -1);
						break;
					}
					case "Profile_btn":
					{
						showPersonageTooltip("architect", "%CHANGE_PLAYER%", -1);
						break;
					}
					case "RelaxMode":
					{
						showPersonageTooltip("architect", "%RELAX_MODE_DESC%", -1);
						break;
					}
					case "MulticlickMode":
					{
						showPersonageTooltip("architect", "%MULTICLICK_MODE_DESC%", -1);
						break;
					}
					case "OptionsButton":
					{
						showPersonageTooltip("architect", "%OPTIONS_DESC%", -1);
						break;
					}
					case "ExtraModePlay":
					{
						showPersonageTooltip("architect", "%EXTRA_MODE_PLAY_DESC%", -1);
						break;
					}
					case "GameplayModeBack":
					{
						showPersonageTooltip("architect", (Core.getCurrentGameplayMode() + "_mode_desc2").asLocalizationKey(), -1);
						break;
					}
					case "StandardModePlay":
					{
						showPersonageTooltip("architect", "%STANDARD_MODE_PLAY_DESC%", -1);
						break;
					}
					case "ExtrasButton":
					{
						showPersonageTooltip("architect", "%EXTRAS_DESC%", -1);
						break;
					}
					case "AchievesButton":
					{
						showPersonageTooltip("architect", "%ACHIEVES_DESC%", -1);
						break;
					}
				}
			}
			else if (evt.EventType == WindowEventType.MOUSE_LEAVE)
			{
				switch ((evt.Target as BaseObject).name)
				{
					case "ExitButton":
					case "Profile_btn":
					// relaxModeText has no MOUSE_ENTER case, but leaving it still hides the
					// architect's bubble.
					case "relaxModeText":
					case "RelaxMode":
					case "MulticlickMode":
					case "OptionsButton":
					case "ExtraModePlay":
					case "GameplayModeBack":
					case "StandardModePlay":
					case "ExtrasButton":
					case "AchievesButton":
					{
						hidePersonageTooltip("architect");
						break;
					}
				}
			}
		}

		void setLogoPosition()
		{
			SpriteObject logo = getChildByName<SpriteObject>("logo");
			if (logo != null)
			{
				// E.g. 1024x768 gives 1.33 and keeps the logo's left edge at the camera's minimum
				// X; 1920x1080 gives 1.78 and also adds LobbyLogoOffset.
				float screenRatio = (float)Screen.width / (float)Screen.height;
				if (screenRatio <= 4.0f / 3.0f)
				{
					logo.gameObject.transform.SetLocalX(CameraUtils.getMinX() + logo.getSize().x / 2.0f);
				}
				else
				{
					logo.gameObject.transform.SetLocalX(CameraUtils.getMinX() + logo.getSize().x / 2.0f + EgyptSourcesConstants.LobbyLogoOffset);
				}
			}
		}

		void updateProfileText()
		{
			Multiline bg = getChildByName<Multiline>("Profile_btn_bg");
			TextObject userName = bg.getChildByName<TextObject>("UserName");
			Bounds userNameBounds = userName.getBounds();
			float userNameWidth = userNameBounds.size.x;
			// Width is clamped to at least 1.0, so an empty name still gives part 2 a width of
			// 1.0.
			if (userNameWidth < 1.0f)
			{
				userNameWidth = 1.0f;
			}
			bg.setPartWidth(2, userNameWidth);
			bg.applyModifications();
			// With width 2 the name is placed at x = (1.5 + 2) / 2 = 1.75 and the background
			// window at x = 3.85 - 2 = 1.85.
			userName.transform.localPosition = new Vector3((1.5f + userNameWidth) / 2.0f, userName.transform.localPosition.y, userName.transform.localPosition.z);
			bg.setWindowX(3.85f - userNameWidth);
		}

		/// <summary>
		/// Created on the first unlock animation and kept for reuse; rewound when the gameplay mode
		/// changes.
		/// </summary>
		ITween myExtraUnlockingTween = null;

		FogScreen myExtraUnlockingFogScreen = null;

		bool isShowingLockAnimation = false;

		NIButton myPrevGameplayModeButton = null;
		SpriteObject myGameplayModeBack = null;
		NIButton myNextGameplayModeButton = null;

		NIButton myStandardModePlayButton = null;
		NIButton myMulticlickModeButton = null;
		NIButton myRelaxModeButton = null;

		NIButton myExtraModePlayButton = null;
		NIButton myExitButton = null;

		TextTooltipRotatable myPrincessTooltip = null;
		TextTooltipRotatable myArchitectTooltip = null;
		TextTooltipRotatable myPharaonTooltip = null;
	}
}
