/*
 * Builds the level-selection map. Each child button named "level<N>" gets the level's display
 * name, a sprite or hidden state measured against the first unplayed level, a tooltip filled from
 * profile statistics, and a listener that locks the map after the first pick. The science and
 * pyramid buttons lose their action and show an "unavailable" tooltip until the player reaches
 * their unlock level. On creation the background is scrolled to bring the current level's button
 * into view. After that, every update scrolls it horizontally while the mouse is outside a still
 * zone. setPositionX clamps the layer so the background's edges stay at or beyond the screen
 * edges, and myBackPosition carries the unrounded position between frames.
 */
using ni.game.based;
using ni.game.based.ui;
using ni.ui;
using ni.events;
using ni.utils.str;
using UnityEngine;
using app;
using ni;
using ni.@async;
using ni.game.gameresources.events;
using ni.game.logic;
using ni.manuscript;
using ni.screen;
using ni.time;
using ni.utils.camera;
using ui.extra;

namespace ui
{	
	/// <summary>
	/// Окно "Карта уровней"
	/// </summary>
	public class UIWindowMapObject : UIWindowObject
	{
		
		/// <summary>
		/// This unrounded background position is what scrolling accumulates on; the layer itself
		/// receives a copy truncated to hundredths.
		/// </summary>
		private  Vector3 myBackPosition = Vector3.zero;
		/// <summary>
		/// Максимальная скорость скроллинга.
		/// </summary>
		private const float SCROLL_MAX_SPEED = 0.5F;
		
		/// <summary>
		/// зона нечувствительности контроллера скроллинга (в угловых единицах)
		/// </summary>
		private const float SCROLL_STILL_ZONE = 5.4f;

		private static IListenerHolder escListener;
		
		private NIButton myLeftButton;
		
		private NIButton myRightButton;
		
		/// <summary>
		/// Half the background width in world units, used by setPositionX as the clamp margin.
		/// </summary>
		private float halfBackSizeX;
		
		/// <summary>
		/// Set by the first level or play click, so later clicks in this window do nothing.
		/// </summary>
		private bool myIsPlayButtonPressed;
		
		public UIWindowMapObject() : base()
		{
			
		}
		
		
		protected override void onCreated()
		{
			base.onCreated();
			myIsPlayButtonPressed = false;
			
			myLeftButton = getChildByName<NIButton>("LeftButton");
			myRightButton = getChildByName<NIButton>("RightButton");
			// The arrows are pinned near the screen edges here and again on every screen-size
			// change.
			setArrowsPosition();
			var back =  getChildByName<SpriteObject>("backSprite");
			if (back == null)
			{
				var back0 =  getChildByName<SpriteObject>("backSprite0");
				var back1 =  getChildByName<SpriteObject>("backSprite1");
				// When the background is two sprites, the full width is the distance between their
				// centers plus half of each width. For example, centers at -5 and 5 with widths 10
				// give (10 + 5 + 5) / 2 = 10.
				halfBackSizeX = (back1.transform.localPosition.x - back0.transform.localPosition.x + 
					back0.getSize().x/2 + back1.getSize().x/2)/ 2;
			}
			else
			{
				halfBackSizeX = back.getRectSizeInUnits().x / 2.0f;
			}
			NIButton lastAvaiableLevelButton = null;
			int currentLevelFromProfile = LogicHelper.getFirstNotPassedLevel();
			NIButton[] buttons = GetComponentsInChildren<NIButton>();
			
			// Every child button is visited, not only level buttons, and each enabled one first
			// gets a click sound.
			for (int i = 0; i != buttons.Length; ++i)
			{
				NIButton button = buttons[i];

				if (button.isEnabled())
				{
					button.addListener(delegate { Core.audioManager.playSound("mouse_click"); });
				}
				if (button.name.StartsWith("level"))
				{
					button.setBlockRepeatedClick(true);
					// The text after the five-letter "level" prefix is parsed, so "level12" gives
					// 12. A non-numeric suffix leaves 0 and the button is skipped.
					string numberAsString = button.name.Substring(5);
					var levelNum = 0;
					int.TryParse(numberAsString, out levelNum);
					if (levelNum > 0)
					{						
						var isExtraMode = LogicHelper.isExtraMode();
						var prefix = isExtraMode ? "EXTRA_" : string.Empty;
						//вместо номера уровня пишем его название
						button.setText(button.name, "%LEVEL_BTN%", EgyptLevelNames.getLevelName(levelNum, isExtraMode));
						
						//делаем кнопку активной/неактивной
						string gameplayMode = Core.getCurrentGameplayMode();
						// The current level gets sprite Map_ico_0. Later levels are hidden unless
						// both debug and cheat modes are on, in which case they fall through to
						// the passed-level branch.
						if (levelNum == currentLevelFromProfile)
						{
							lastAvaiableLevelButton = button;
							//играемый уровень
							button.setSprites("Textures/ui/buttons/Map_ico_0");
						}
						else if (levelNum > currentLevelFromProfile && (!SystemConstants.DebugMode || !SystemConstants.CheatMode))
						{
							//уровень до которого ещё не добрались
							button.setActive(false);
						}
						else
						{
							//уровень уже пройден
							int earnedStarsForLevel = Core.userProfile.getInt(gameplayMode + "_COINS_LEVEL_" + prefix + levelNum);
							// Passed levels use Map_ico_(1 + stars), so 0 stars gives Map_ico_1
							// and 3 stars gives Map_ico_4.
							button.setSprites("Textures/ui/buttons/Map_ico_" + (1 + earnedStarsForLevel));
						}

						//записываем информацию в подсказку к уровню
						var tooltipClass = button.getUserData("TooltipClass");
						// Only buttons with TooltipClass user data get a tooltip. Each placeholder
						// in the stored text is replaced by a localized label whose "{}" takes a
						// profile value keyed by mode, stat, optional EXTRA_ prefix and level
						// number.
						if (!string.IsNullOrEmpty(tooltipClass))
						{
							var tooltipText = button.getUserData("TooltipText");
							tooltipText = tooltipText.Replace("%LEVEL_LABEL%", 
								Core.locale.get("%LEVEL_LABEL%").
								Replace("{}", EgyptLevelNames.getLevelName(levelNum, isExtraMode)));
							
							if (LogicHelper.isGameplayModeWithTime())
							{
								tooltipText = tooltipText.Replace("%BEST_TIME_LABEL%",
								Core.locale.get("%BEST_TIME_LABEL%").Replace("{}",
								StringUtils.millisecondsToTimeString(Core.userProfile.getInt(gameplayMode + "_BEST_TIME_LEVEL_" + prefix + levelNum),
								"{h}:{m}:{s}")));
							}
							else
							{
								// In untimed modes the best-time placeholder is removed together
								// with the literal \n that follows it.
								tooltipText = tooltipText.Replace("%BEST_TIME_LABEL%\\n", string.Empty);
							}
							tooltipText = tooltipText.Replace("%EARNED_SCIENCE_COINS%", 
								Core.locale.get("%EARNED_SCIENCE_COINS%").
								Replace("{}", Core.userProfile.getInt(gameplayMode + "_COINS_LEVEL_" + prefix + levelNum).ToString()));
							tooltipText = tooltipText.Replace("%LEVEL_PLAYED_LABEL%", 
								Core.locale.get("%LEVEL_PLAYED_LABEL%").
								Replace("{}", Core.userProfile.getInt(gameplayMode + "_PLAY_TIMES_LEVEL_" + prefix + levelNum).ToString()));
							
							// The filled text is written back so the tooltip shows it instead of
							// the placeholders.
							button.setUserData("TooltipText", tooltipText);
						}
						
						// Removing listeners also drops the click sound added above, so level
						// buttons keep only the lock listener below.
						button.removeAllListeners();
						button.addListener(delegate(NIButtonBase btn)
						{
							// A click after the first clears this button's action so it does
							// nothing. The first click disables every active button on the map.
							if (myIsPlayButtonPressed)
							{
								button.BUTTON_ACTION = string.Empty;
							}
							else
							{
								myIsPlayButtonPressed = true;
								lockAllButtons();
							}
						});
					}
				}
			}

			// The level51 button stays visible only in debug mode.
			var level51 = getChildByName<NIButton>("level51");
			if (level51 != null && !SystemConstants.DebugMode)
			{
				level51.setActive(false);
			}

			var scienceButton = getChildByName<MapButton>("ScienceButton");
			if (scienceButton != null)
			{
				// These locks apply unless both debug and cheat modes are on. The science lock
				// applies only outside extra mode, while the pyramid lock applies in both modes.
				if (!SystemConstants.DebugMode || !SystemConstants.CheatMode)
				{
					if (!LogicHelper.isExtraMode() &&
						EgyptSourcesConstants.ScienceAvailableFromLevel > currentLevelFromProfile)
					{
						scienceButton.BUTTON_ACTION = string.Empty;
						scienceButton.myTooltipText = "%SCIENCE_UNAVAILABLE%";
						scienceButton.isTooltipEnabled = true;
					}
				}
			}
			
			var pyramidButton = getChildByName<MapButton>("PyramidButton");
			if (pyramidButton != null)
			{
				if (!SystemConstants.DebugMode || !SystemConstants.CheatMode)
				{
					if (EgyptSourcesConstants.PyramidAvailableFromLevel > currentLevelFromProfile)
					{
						pyramidButton.BUTTON_ACTION = string.Empty;
						pyramidButton.myTooltipText = "%PYRAMID_UNAVAILABLE%";
						pyramidButton.isTooltipEnabled = true;
					}
				}
			}

            var playButton = getChildByName<NIButton>("PlayButton");
			if (playButton != null)
			{
				playButton.addListener(delegate(NIButtonBase btn)
				                       {
					if (myIsPlayButtonPressed)
					{
						playButton.BUTTON_ACTION = string.Empty;
					}
					else
					{
						myIsPlayButtonPressed = true;
						lockAllButtons();
					}
				});
			}
			
			// The background's starting position is captured before centering, so setPositionX
			// keeps its y and has a base to work from.
			myBackPosition = getBackgroundLayer().gameObject.transform.position;
			if (lastAvaiableLevelButton != null)
			{
				// Negating the current level button's x moves the map so that button lands near
				// the screen center, subject to clamping.
				setPositionX(-lastAvaiableLevelButton.transform.position.x);
			}
			
			string levelsPassedText = Core.locale.get("%PASSED_LEVELS%");
			// The two "{}" are filled in order: with 7 levels passed out of 50, the first becomes
			// 7 and the second 50.
			levelsPassedText = StringUtils.replaceFirst(levelsPassedText, "{}", LogicHelper.getPassedLevelsCount().ToString());
			levelsPassedText = StringUtils.replaceFirst(levelsPassedText, "{}", 
				(LogicHelper.isExtraMode() ? SystemConstants.ExtraLevelsNumber : SystemConstants.LevelsNumber).ToString());
				
			setupHorizontalBar(levelsPassedText);
			
			float delayAfter = 0.5f;
				
			// The unshading delay grows from 0.5 to 3 seconds when a map comic script exists and
			// its seen flag is not yet set in the profile.
			if (SystemConstants.ShowComics)
			{
				string comicsCategory = (LogicHelper.isExtraMode() ? "EXTRA_LEVEL_COMICS_" : "LEVEL_COMICS_") + "MAP";
				string comicsFlag = (LogicHelper.isExtraMode() ? "extra_comics_map" : "comics_map");
				
				var comicsScript = ManuscriptEngine.getScript(comicsCategory);
				
				if (comicsScript != null && !Core.userProfile.getBool(comicsFlag))
				{
					delayAfter = 3f;
				}
			}
			Core.levelManager.createUnshadingTween(delayAfter);
				
			EgyptBootManager.startComics(null, "MAP", false, delegate { return; });
		}

		/// <summary>
		/// Every button that is active and enabled is disabled, including back and arrow buttons,
		/// so no second navigation can start.
		/// </summary>
		private void lockAllButtons()
		{
			var buttons = GetComponentsInChildren<NIButton>();
			foreach (var btn in buttons)
			{
				if (btn.isActiveAndEnabled)
				{
					btn.setEnabled(false);
				}
			}
		}
		
		private void keydownEvents(KeyDownEvent evt)
		{
			if (evt.myKeyCode == KeyCode.Escape)
			{
				escListener.unlisten();
				Core.jobProcessor.queueJob(0, delegate {
					Core.eventRouter.fireEvent(new ActionEvent("GOTO_MENU"));
				}, "closeWindow");
			}
		}
		
		/// <summary>
		/// The map uses its own "mapBorder" control with the border1 layout in place of the base
		/// class's empty border.
		/// </summary>
		protected override void setupBorder()
		{
			myBorder = Core.windowManager.createAsControl<UIBorder>("mapBorder");
			addChild(myBorder);
			myBorder.loadBorder("border1");
		}

        protected override void onUpdateEvent()
		{
            updateMapScroll();
        }
        /// <summary>
        /// The screen spans posMin to posMax in world x, and newX is kept within [posMax - half,
        /// posMin + half] so the background covers the screen. For example, a screen from -8 to 8
        /// with half width 20 allows newX from -12 to 12.
        /// </summary>
        private void setPositionX(float newX) {
            Vector3 pos = myBackPosition;
            
            float posMin = Camera.main.ScreenToWorldPoint(Vector3.zero).x;
            float posMax = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height)).x;

            if (newX > posMin + halfBackSizeX) {
                newX = posMin + halfBackSizeX;
            } else if (newX < posMax - halfBackSizeX) {
                newX = posMax - halfBackSizeX;
            }
            myBackPosition = new Vector3(newX, pos.y, pos.z);
            // Truncation keeps two decimals (3.14159 becomes 3.14), while myBackPosition keeps the
            // exact value so small per-frame shifts still add up.
            newX = ((int)(newX * 100)) / 100.0f;
                // The layer keeps its own z; only x changes, and y comes from the stored position.
                getBackgroundLayer().gameObject.transform.position = new Vector3(newX, pos.y , getBackgroundLayer().gameObject.transform.position.z);
        }

        private void updateMapScroll() {
            // No scrolling while the window manager does not route events to this window.
            if(!Core.windowManager.isWindowAccesibleForEvents(this)){
                return;
            }
            float mouseWorldX = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;

            // Past ±5.4 units the speed grows with the overshoot. A mouse at 7.4 moves the
            // background by (7.4 - 5.4) * 0.5 = 1 unit per second, to the left, revealing the
            // right side.
            if (mouseWorldX > SCROLL_STILL_ZONE) {
                float shiftExcess = (mouseWorldX - SCROLL_STILL_ZONE) * Time.deltaTime * SCROLL_MAX_SPEED;
                setPositionX(myBackPosition.x - shiftExcess);
            } else if (-SCROLL_STILL_ZONE > mouseWorldX) {
                float shiftExcess = (-mouseWorldX - SCROLL_STILL_ZONE) * Time.deltaTime * SCROLL_MAX_SPEED;
                setPositionX(myBackPosition.x + shiftExcess);
            }
        }
		
		/// <summary>
		/// The base call re-pins the logo, back and play backgrounds, then the arrows follow.
		/// </summary>
		protected override void onChangeScreenSize(ChangeScreenSizeEvent evt)
		{
			base.onChangeScreenSize(evt);
			setArrowsPosition();
		}
		
		/// <summary>
		/// Each arrow sits 0.7 units inside its screen edge, measured from the button's edge rather
		/// than its center.
		/// </summary>
		private void setArrowsPosition()
		{
			if (myLeftButton != null)
			{
				myLeftButton.gameObject.transform.SetLocalX(
				    CameraUtils.getMinX() + myLeftButton.getSize().x / 2.0f + 0.7f);
			}
			if (myRightButton != null)
			{
				myRightButton.gameObject.transform.SetLocalX(
				    CameraUtils.getMaxX() - myRightButton.getSize().x / 2.0f - 0.7f);
			}
		}
		
	}
}
