/*
 * Fills the level-win window from logic variables left by the finished level: time (only in timed
 * modes, otherwise the time label is hidden), gold, favor, people, science coins and a star
 * animation. Each earned star starts hidden and is revealed by a queued job after a delay of one
 * second per star index. A destroy handler cancels that job if the window closes first. When the
 * last level of the current campaign is done, the continue button is repointed to the main menu
 * or, in extra mode, to the authors window.
 */
using helpers;
using ni;
using ni.events;
using ni.game.based;
using ni.game.based.text;
using ni.game.based.ui;
using ni.game.gameresources;
using ni.game.logic;
using ni.screen;
using ni.tween;
using ni.ui;
using ni.utils.camera;
using ni.utils.math;
using ni.utils.str;
using app;
using ni.@async;
using ui.extra;
using UnityEngine;

namespace ui
{	
	/// <summary>
	/// Окно выигрыша в игре
	/// </summary>
	public class UIWindowLevelWinObject : UIWindowObject
	{
		public UIWindowLevelWinObject() : base()
		{
		}
		
		protected override void onCreated()
		{
			base.onCreated();
			if (LogicHelper.isGameplayModeWithTime())
			{
				// The stored time is in milliseconds and is shown as hours:minutes:seconds.
				setText("levelTime", "%LEVEL_TIME_LABEL%", 
					StringUtils.millisecondsToTimeString(TypeConvert.asInt(Core.logicManager.getVariable("lastLevelTime").getValue()), "{h}:{m}:{s}"));
			}
			else
			{
				var levelTimeText = getChildByName<TextObject>("levelTime");
				if (levelTimeText != null)
				{
					levelTimeText.setActive(false);
				}
			}
			setText("levelGold", "%LEVEL_GOLD_LABEL%", Core.logicManager.getVariable("lastLevelGold").getValue().ToString());
			setText("levelFavor", "%LEVEL_FAVOR_LABEL%", 
				Core.logicManager.getVariable("lastLevelFavor").getValue().ToString());
			setText("global.all.created.counter", "%GLOBAL_ALL_CREATED_COUNTER_LABEL%", 
				Core.logicManager.getVariable("global.all.created.counter").getValue().ToString());
			setText("levelPeople", "%LEVEL_PEOPLE_LABEL%", 
				Core.logicManager.getVariable("lastLevelPeople").getValue().ToString());
			setTextAsIs("scienceCoins", Core.logicManager.getVariable("lastLevelCoins").getValue().ToString());
			int earnedStarsForLevel = TypeConvert.asInt(Core.logicManager.getVariable("lastLevelStars").getValue());
			float delayBetweenStarsAppearence = 1f;
			// There are three star slots, star0 to star2, and star i counts as earned when i <
			// lastLevelStars. With 2 stars, star0 and star1 animate and star2 stays hidden.
			for (int i = 0; i < 3; i++)
			{
				var star = getChildByName<SpriteObject>("star" + i);
				if (star != null)
				{
					// Every star is hidden first, so unearned stars never show and earned ones
					// appear only when their job runs.
					star.setActive(false);
					if (i <= earnedStarsForLevel - 1)
					{
						var starObject = star.gameObject;
						var starTween = CityBuilderTweenEffects.jumpRotateEffect(ref starObject, delayBetweenStarsAppearence);
						// The delay is 1000 * i ms: star0 at 0, star1 at 1000 and star2 at 2000.
						// The tween is built now but only handed to the engine when the job fires.
						var job = Core.jobProcessor.queueJob((int)(delayBetweenStarsAppearence * i * 1000), new JobDelegate(() =>
						{
							star.setActive(true);
							TweenEngine.addTween(starTween);
						}), "startStarJumpingJob");
						// Cancelling on destroy keeps a pending job from activating a star after
						// the window is gone.
						addDestroyHandler(new HookHandler(() => {
							Core.jobProcessor.cancelJob(job);
							}));
					}
				}
			}
			
			var compass = getChildByName<SpriteObject>("compass");
			if (compass != null)
			{
				// The compass is shown only when at least one star was earned.
				compass.setActive(earnedStarsForLevel > 0);
			}
			
			var level = LevelObject.getLevelObject();
			if (level != null)
			{
				if (!LogicHelper.isExtraMode() && level.getLevelNum() >= SystemConstants.LevelsNumber)
				{
					//Игрок прошёл последний уровень. Кнопка "следующий уровень" меняет действие на переход в главное меню
					var continueButton = getChildByName<NIButton>("continue_button");
					if (continueButton != null)
					{
						continueButton.BUTTON_ACTION = "GOTO_MENU";
					}
				}
				else if (LogicHelper.isExtraMode() && level.getLevelNum() >= SystemConstants.ExtraLevelsNumber)
				{
					//Игрок прошёл последний уровень. Кнопка "следующий уровень" меняет действие на переход в меню сообщения об авторах
					var continueButton = getChildByName<NIButton>("continue_button");
					if (continueButton != null)
					{
						// With the action and every listener cleared, the button only opens the
						// authors window, whose back button is then set to go to the menu.
						continueButton.BUTTON_ACTION = string.Empty;
						continueButton.removeAllListeners();
						continueButton.addListener((btn) => {
							EgyptBootManager.openAuthorsWindow().setButtonAction("BackButton", "GOTO_MENU");
						});
					}
				}
			}
		}

	}
}
