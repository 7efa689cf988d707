/*
 * Exposes game tuning values from a JSON config loaded once from "Config/appConfig", one static
 * property per key. Each property getter looks its key up again on every access through one of
 * four private helpers, which turn the node's text into an int, float, bool or string. The int and
 * float helpers log through Debug.LogError and return 0 when the text does not parse. The bool
 * helper throws instead, so a bad boolean entry surfaces as an exception at its first read.
 */
using System;
using System.Globalization;
using UnityEngine;
using ni.serialization;
using ni.utils.json;
//IGNORE GENERATION
public static class EgyptSourcesConstants{
	/// <summary>
	/// Created by the static initializer, so it is loaded before any property is read; an exception
	/// thrown here would surface as TypeInitializationException on first use of the class.
	/// </summary>
	private static JsonSerializer json = JsonSerializer.createFromTextFile("Config/appConfig", true);
	
	// GENERAL SETTINGS
	public static bool useSecondaryCharacters{
		// Each boolean switch goes through getBool, so a misspelled value throws at the read
		// rather than defaulting to false.
		get{return getBool("useSecondaryCharacters");}
	}
	/// <summary>
	/// Returned as the raw text of the node, without conversion.
	/// </summary>
	public static string comment{
		get{return getString("comment");}
	}
	public static bool usePassers{
		get{return getBool("usePassers");}
	}
	public static bool useCitizens{
		get{return getBool("useCitizens");}
	}
	public static bool useChasingParty{
		get{return getBool("useChasingParty");}
	}
	
	public static bool useCaravan{
		get{return getBool("useCaravan");}
	}
	public static bool useCrocodile{
		get{return getBool("useCrocodile");}
	}
	public static bool useFish{
		get{return getBool("useFish");}
	}
	/// <summary>
	/// Read as an int; a value such as "3.0" fails int.TryParse, logs an error and yields 0.
	/// </summary>
	public static int useFishCount{
		get{return getInt("useFishCount");}
	}
	
	
	public static bool useWinners{
		get{return getBool("useWinners");}
	}
	public static int useWinnersCount{
		get {return getInt("useWinnersCount");}
	}
	
	// CHEAT MODE
	public static int CheatModeGoldIncrement{get{return getInt("CheatModeGoldIncrement");}}
	public static int CheatModeToolsIncrement{get {return getInt("CheatModeToolsIncrement");}}
	public static int CheatModeWorkersIncrement{get {return getInt("CheatModeWorkersIncrement");}}
	public static int CheatModeFavorIncrement{get{return getInt("CheatModeFavorIncrement");}}
	public static int CheatModePeopleIncrement{get{return getInt("CheatModePeopleIncrement");}} 

	// CONSTRUCTION
	public static int ConstructionTimeInMilliseconds{get{return getInt("ConstructionTimeInMilliseconds");}}

	// WORKERS
	public static float WorkerTargetSmallestDistance{get{return getFloat("WorkerTargetSmallestDistance");}}
	public static float WorkerSpeed{get{return getFloat("WorkerSpeed");}}
	
	// BUILDING AVAILABLE OBJECTS
	public static int BuildingAvailableFromLevel{get{return getInt("BuildingAvailableFromLevel");}}
	public static int RepairAvailableFromLevel{get{return getInt("RepairAvailableFromLevel");}}
	public static int BreakAvailableFromLevel{get{return getInt("BreakAvailableFromLevel");}}
	public static int UpgradeAvailableFromLevel{get{return getInt("UpgradeAvailableFromLevel");}}
	public static int StatueAvailableFromLevel{get{return getInt("StatueAvailableFromLevel");}}
	public static int FrescoAvailableFromLevel{get{return getInt("FrescoAvailableFromLevel");}}
	public static int DemolishingSpecialAvailableFromLevel{get{return getInt("DemolishingSpecialAvailableFromLevel");}}
	public static int DemolishingAvailableFromLevel{get{return getInt("DemolishingAvailableFromLevel");}}
	public static int ExchangersAvailableFromLevel{get{return getInt("ExchangersAvailableFromLevel");}}
	public static int BuyAndSellBuildingsAvailableFromLevel{get{return getInt("BuyAndSellBuildingsAvailableFromLevel");}}
	
	// AVAILABLE OUTOF GROUP BUILDING
	public static int ScienceAvailableFromLevel{get{return getInt("ScienceAvailableFromLevel");}}
	public static int PyramidAvailableFromLevel{get{return getInt("PyramidAvailableFromLevel");}}
	
	
	// BROKEN BUILDINGS
	public static string TimeoutBeforeBuildingBroken{get{return getString("TimeoutBeforeBuildingBroken");}}
	public static int TimeoutBuildingIncome{get{return getInt("TimeoutBuildingIncome");}}
	/// <summary>
	/// No scaling is applied here; the value comes back exactly as the config writes it.
	/// </summary>
	public static float ReturnBuildingInvestmentPercent{get{return getFloat("ReturnBuildingInvestmentPercent");}}
	public static int BonusHouseCoverDistance{get{return getInt("BonusHouseCoverDistance");}}
	
	// LEVELCOMPLETEDEVENTDELAY
	public static int LevelCompletedEventDelay{get{return getInt("LevelCompletedEventDelay");}}
	
	// SCIENCE LEFT CUPBOARD
	public static int ScienceItemCost_0{get{return getInt("ScienceItemCost_0");}}
	public static int ScienceItemCost_1{get{return getInt("ScienceItemCost_1");}}
	public static int ScienceItemCost_2{get{return getInt("ScienceItemCost_2");}}
	
	// SCIENCE RIGHT CUPBOARD
	public static int ScienceItemCost_3{get{return getInt("ScienceItemCost_3");}}
	public static int ScienceItemCost_4{get{return getInt("ScienceItemCost_4");}}
	public static int ScienceItemCost_5{get{return getInt("ScienceItemCost_5");}}
	
	// SCIENCE LITTLE CUPBOARD
	public static int ScienceItemCost_6{get{return getInt("ScienceItemCost_6");}}
	public static int ScienceItemCost_7{get{return getInt("ScienceItemCost_7");}}
	public static int ScienceItemCost_8{get{return getInt("ScienceItemCost_8");}}
	
	// PYRAMID
	public static int PyramidItemCost_0{get{return getInt("PyramidItemCost_0");}}
	public static int PyramidItemCost_1{get{return getInt("PyramidItemCost_1");}}
	public static int PyramidItemCost_2{get{return getInt("PyramidItemCost_2");}}
	public static int PyramidItemCost_3{get{return getInt("PyramidItemCost_3");}}
	public static int PyramidItemCost_4{get{return getInt("PyramidItemCost_4");}}
	public static int PyramidItemCost_5{get{return getInt("PyramidItemCost_5");}}
	public static int PyramidItemCost_6{get{return getInt("PyramidItemCost_6");}}
	public static int PyramidItemCost_7{get{return getInt("PyramidItemCost_7");}}
	public static int PyramidItemCost_8{get{return getInt("PyramidItemCost_8");}}
	
	public static int BanditsPerBuilding{get{return getInt("BanditsPerBuilding");}}
	public static int SecurityPerBuilding{get{return getInt("SecurityPerBuilding");}}
	
	public static int MaxTasksAmount{get{return getInt("MaxTasksAmount");}}
	
	// BROKEN BUILDINGS BLINKS
	public static int BrokenBuildingColorOffsetRed{get{return getInt("BrokenBuildingColorOffsetRed");}}
	public static int BrokenBuildingColorOffsetGreen{get{return getInt("BrokenBuildingColorOffsetGreen");}}
	public static int BrokenBuildingColorOffsetBlue{get{return getInt("BrokenBuildingColorOffsetBlue");}}
	public static string BrokenBuildingColorMultiplier{get{return getString("BrokenBuildingColorMultiplier");}}
	
	// SOLD BUILDINGS
	public static int SoldBuildingColorOffsetRed{get{return getInt("SoldBuildingColorOffsetRed");}}
	public static int SoldBuildingColorOffsetGreen{get{return getInt("SoldBuildingColorOffsetGreen");}}
	public static int SoldBuildingColorOffsetBlue{get{return getInt("SoldBuildingColorOffsetBlue");}}
	public static string SoldBuildingColorMultiplier{get{return getString("SoldBuildingColorMultiplier");}}
	
	public static int BrokenBuildingBlinkTimeout{get{return getInt("BrokenBuildingBlinkTimeout");}}
	// TOOLTIPS
	public static int TimeToShowAmuletTooltip{get{return getInt("TimeToShowAmuletTooltip");}}
	public static int LobbyLogoOffset{get{return getInt("LobbyLogoOffset");}}
	public static int TimeToShowHelloPlayerTooltip{get{return getInt("TimeToShowHelloPlayerTooltip");}}
	public static int TimeToShowAreYouReadyTooltip{get{return getInt("TimeToShowAreYouReadyTooltip");}}
	public static int TimeToShowStandardLevelsCompletedTooltip{get{return getInt("TimeToShowStandardLevelsCompletedTooltip");}}
	public static int TimeToShowAchieveFoundPopup{get{return getInt("TimeToShowAchieveFoundPopup");}}
	public static float AchieveTooltipOffsetY{get{return getFloat("AchieveTooltipOffsetY");}}
	/// <summary>
	/// The X offset is a float while the Y offset is an int, so they follow different parse rules:
	/// "12.5" is accepted for X but would read as 0 for Y.
	/// </summary>
	public static float BuildingActionPopupOffsetX{get{return getFloat("BuildingActionPopupOffsetX");}}
	public static int BuildingActionPopupOffsetY{get{return getInt("BuildingActionPopupOffsetY");}}
	
	/// <summary>
	/// Returns 0 both for a value stored as 0 and for one that fails to parse; only the logged
	/// error tells them apart.
	/// </summary>
	private static int getInt(string key)
	{
		JSONNode intNode = json.getJSONNode(key);
		int result = 0;
		// Example: "250" yields 250, while "", "1e3" or "12.5" log the key and yield 0.
		if(!int.TryParse(intNode.Value , out result ))
		{
			Debug.LogError("Error parsing Int! Key: \"" + key + "\"");
		}
		return result;
	}
	
	private static float getFloat(string key)
	{
		JSONNode floatNode = json.getJSONNode(key);
		float result = 0;
		// float.TryParse uses the invariant culture, so the decimal separator it accepts does not
		// depend on the device locale. On failure 0 is returned after logging.
		if(!float.TryParse(floatNode.Value , NumberStyles.Float, CultureInfo.InvariantCulture, out result ))
		{
			Debug.LogError("Error parsing Float! Key: \"" + key + "\"");
		}
		return result;
	}
	
	/// <summary>
	/// No fallback here: bool.Parse throws FormatException for anything other than true or false,
	/// so "yes", "1" or an empty value stops the caller.
	/// </summary>
	private static bool getBool(string key)
	{
		JSONNode boolNode = json.getJSONNode(key);
		return bool.Parse(boolNode.Value.ToLower());
	}
	
	/// <summary>
	/// The text is passed through unchanged, with no trimming or empty check.
	/// </summary>
	private static string getString(string key)
	{
		JSONNode stringNode = json.getJSONNode(key);
		return stringNode.Value;
	}
}
