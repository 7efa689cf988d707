/*
 * Static helpers over the current player profile and gameplay mode. Level completion is stored as
 * profile booleans keyed by mode + "_COMPLETED_LEVEL_" + number, with "EXTRA_" inserted before the
 * number for extra levels. Extra mode itself is an integer variable "extraModeFlag" on the global
 * logic manager, so the level queries read that flag first and then pick which key family to scan.
 * Player switching and the three-star time read from level JSON files also live here.
 */
using System;

using ni.utils.str;
using ni.serialization;
using ni.utils.calc;
using ni.@async;

using UnityEngine;

using ni.ui;
using ni.game.based;
using ni.exceptions;
using ni.game.logic;
using ni.utils.camera;

namespace ni.game.logic
{
	public static class LogicHelper
	{
		/// <summary>
		/// With no players, this only queues opening the player-creation box. If changePlayer
		/// throws IllegalStateException, a queued job shows an error naming the player, deletes
		/// that player and, when the box closes, retries with index 0. The name is read in the same
		/// statement before deletePlayer runs, so the message still has it.
		/// </summary>
		public static void tryToChangePlayer(int playerIndex)
		{
			if (Core.userProfile.getPlayersCount() == 0)
			{
				Core.jobProcessor.queueJob(0, delegate
				{
					Core.windowManager.openWindow<CreatePlayerBox>("Data/Windows/CreatePlayerBox0", WindowType.System, default(Vector3));
				}, "OpenWindowsCreatePlayerJob", false, 0);
				return;
			}
			try
			{
				Core.userProfile.changePlayer(playerIndex);
			}
			catch (IllegalStateException)
			{
				Core.jobProcessor.queueJob(0, delegate
				{
					UIWindowInfo infoWindow = Core.windowManager.openWindow<UIWindowInfo>("Data/Windows/InfoBox", WindowType.System, default(Vector3));
					infoWindow.setInfoText(StringUtils.replaceFirst(Core.locale.get("%PROFILE_ERROR%"), "{}", Core.userProfile.getPlayerName(playerIndex)));
					Core.userProfile.deletePlayer(playerIndex);
					infoWindow.setClosedDelegate(delegate
					{
						LogicHelper.tryToChangePlayer(0);
					});
				}, "OpenWindowsCreatePlayerJob", false, 0);
			}
		}

		/// <summary>
		/// True only when the current gameplay mode string is exactly "multiclick".
		/// </summary>
		public static bool isGameplayMulticlick()
		{
			return Core.getCurrentGameplayMode() == "multiclick";
		}

		public static bool isGameplayModeWithTime()
		{
			return Core.getCurrentGameplayMode() == "multiclick";
		}

		public static void setExtraMode(bool mode)
		{
			// True is stored as 1 and false as 0, which is the form isExtraMode parses back.
			Core.globalLogicManager.setVariableValue("extraModeFlag", (!mode) ? 0 : 1);
		}

		public static bool isExtraModeAvailable()
		{
			// Requires the collectors edition. It also requires either debug and cheat mode
			// together, or the last standard level (number LevelsNumber) completed in the current
			// mode.
			return SystemConstants.CollectorsEdition && ((SystemConstants.DebugMode && SystemConstants.CheatMode) || Core.userProfile.getBool(Core.getCurrentGameplayMode() + "_COMPLETED_LEVEL_" + SystemConstants.LevelsNumber));
		}

		public static bool isExtraMode()
		{
			// The flag's value is read through ToString and int.TryParse. A missing or non-numeric
			// value therefore yields false.
			bool result = false;
			if (Core.globalLogicManager.getVariableValue("extraModeFlag") != null)
			{
				int flagValue = 0;
				int.TryParse(Core.globalLogicManager.getVariableValue("extraModeFlag").ToString(), out flagValue);
				result = (flagValue != 0);
			}
			return result;
		}

		/// <summary>
		/// Scans extra-level keys upward from 1 and returns the first number not marked completed.
		/// For example, with levels 1 and 2 done and 3 not, it returns 3. If every key up to 999 is
		/// set, it returns 1000.
		/// </summary>
		public static int getFirstNotPassedExtraLevel()
		{
			int levelNum = 1;
			while (levelNum < 1000)
			{
				if (!Core.userProfile.getBool(Core.getCurrentGameplayMode() + "_COMPLETED_LEVEL_EXTRA_" + levelNum.ToString()))
				{
					break;
				}
				levelNum++;
			}
			return levelNum;
		}

		/// <summary>
		/// Same scan as the extra variant, over standard-level keys.
		/// </summary>
		public static int getFirstNotPassedStandardLevel()
		{
			int levelNum = 1;
			while (levelNum < 1000)
			{
				if (!Core.userProfile.getBool(Core.getCurrentGameplayMode() + "_COMPLETED_LEVEL_" + levelNum.ToString()))
				{
					break;
				}
				levelNum++;
			}
			return levelNum;
		}

		/// <summary>
		/// Chooses the standard or extra key family by re-checking isExtraMode on every step of the
		/// scan.
		/// </summary>
		public static int getFirstNotPassedLevel()
		{
			int levelNum = 1;
			while (levelNum < 1000)
			{
				if (!Core.userProfile.getBool(Core.getCurrentGameplayMode() + "_COMPLETED_LEVEL_" + ((!LogicHelper.isExtraMode()) ? string.Empty : "EXTRA_") + levelNum.ToString()))
				{
					break;
				}
				levelNum++;
			}
			return levelNum;
		}

		public static int getPassedLevelsCount()
		{
			// Counts completed levels 1..N inclusive, where N is ExtraLevelsNumber in extra mode
			// and LevelsNumber otherwise. For example, N = 30 checks keys 1 through 30.
			int levelsCount = (!LogicHelper.isExtraMode()) ? SystemConstants.LevelsNumber : SystemConstants.ExtraLevelsNumber;
			int passedCount = 0;
			for (int i = 1; i < levelsCount + 1; i++)
			{
				if (Core.userProfile.getBool(Core.getCurrentGameplayMode() + "_COMPLETED_LEVEL_" + ((!LogicHelper.isExtraMode()) ? string.Empty : "EXTRA_") + i.ToString()))
				{
					passedCount++;
				}
			}
			return passedCount;
		}

		public static bool isEqualNames(string str1, string str2)
		{
			// Matches case-insensitively, or when one side equals the other upper-cased and
			// wrapped in '%'. For example, "gold" matches "%GOLD%". The wrapped side is compared
			// as given, so "%gold%" does not match "gold". A null str1 throws.
			return str1.ToUpper() == str2.ToUpper() || "%" + str1.ToUpper() + "%" == str2 || str1 == "%" + str2.ToUpper() + "%";
		}

		public static bool isAvailableAtCurrentLevel(int availableFromLevel)
		{
			// Everything counts as available in extra mode, and also when no level object exists.
			if (LogicHelper.isExtraMode())
			{
				return true;
			}
			LevelObject levelObject = LevelObject.getLevelObject();
			return levelObject == null || levelObject.getLevelNum() >= availableFromLevel;
		}

		/// <summary>
		/// Builds a three-digit padded path such as "Data/Levels/level007" for 7, or
		/// "Data/LevelsExtra/levelExtra007" for an extra level. It returns 0 when there is no
		/// "properties" object or no "3stars.level.time" variable. Otherwise it returns that value
		/// times ThreeStarsLevelTimeMul, truncated to int. For example, 60 with a multiplier of 1.5
		/// gives 90.
		/// </summary>
		public static int getLevel3StarsTime(int levelNum, bool isExtraLevel = false)
		{
			int result = 0;
			string file;
			if (isExtraLevel)
			{
				file = "Data/LevelsExtra/levelExtra" + levelNum.ToString("D3");
			}
			else
			{
				file = "Data/Levels/level" + levelNum.ToString("D3");
			}
			JsonSerializer jsonSerializer = JsonSerializer.createFromTextFile(file, true);
			JsonSerializer properties = jsonSerializer.getObject("properties");
			if (properties != null)
			{
				VariablesList variablesList = new VariablesList();
				variablesList.unSerialize(properties);
				IComparable variableValue = variablesList.getVariableValue("3stars.level.time");
				if (variableValue != null)
				{
					result = (int)((float)ni.utils.math.TypeConvert.asInt(variableValue) * SystemConstants.ThreeStarsLevelTimeMul);
				}
			}
			return result;
		}
	}
}
