/*
 * Converts font style names between three lists: the nested Enum, the strings that fromString
 * accepts and the strings registered with Core under NAME. fromString matches whole strings
 * case-sensitively and throws for anything else. registerInCore sends each of the 36 names once,
 * in declaration order. All three lists carry the same names in the same order, so a new style has
 * to be added to each of them.
 */
using ni;
using ni.exceptions;

public static class EgyptFontStyleEnum
{

	#region ENUM DECLARATION	

	/// <summary>
	/// Implicit values run from System = 0 to ActionPopupDescription = 35 in declaration order, so
	/// inserting a member in the middle renumbers every later one.
	/// </summary>
	public enum Enum
	{
		System,
		ButtonFont,
		ComicsText,
		ComicsTextPharaon,
		ComicsTextArchitect,
		ComicsTextAdvisor,
		WindowTitle,
		BigFont,
		LevelGuiPopup0,
		LevelGuiTitle,
		GuiNumberTasks,
		GuiTasks,
		GuiTasksNum,
		GuiNumberLevel,
		GuiResources,
		GuiResources_2,
		Title_houses,
		Briefing,
		TextTab,
		TextTab_pink,
		PlayerName,
		TextDesc,
		LobbyMode,
		TextDesc_extra,
		/// <summary>
		/// lobbyUserName, lobbyBtn_2, lobbyExit and lobbyBtn start lowercase while LobbyMode starts
		/// uppercase, and fromString requires each name in its exact case.
		/// </summary>
		lobbyUserName,
		lobbyBtn_2,
		lobbyExit,
		lobbyBtn,
		Coints,
		options_btn,
		options_btn_2,
		WinPopupText,
		WinPopupCoints,
		ActionPopupTitle,
		ActionPopupBlue,
		ActionPopupDescription
	}
	/// <summary>
	/// Key passed with every registration. It omits the Egypt prefix, so Core receives this text,
	/// not the class name.
	/// </summary>
	public const string NAME = "FontStyleEnum";

	#endregion
	

	#region FROM STRING

	/// <summary>
	/// Tests value against each literal in turn with ordinal, case-sensitive equality and returns
	/// at the first match. For example, "GuiResources_2" fails the first fifteen tests, including
	/// "GuiResources", then matches the sixteenth and returns Enum.GuiResources_2. "GuiResources_2
	/// " with a trailing space matches nothing and throws.
	/// </summary>
	public static Enum fromString(string value)
	{		
		if (value == "System") { return Enum.System; } 
		if (value == "ButtonFont") { return Enum.ButtonFont; } 
		// ComicsText is tested before the three longer ComicsText names. Equality needs the whole
		// string, so it cannot match those names.
		if (value == "ComicsText") { return Enum.ComicsText; } 
		if (value == "ComicsTextPharaon") { return Enum.ComicsTextPharaon; } 
		if (value == "ComicsTextArchitect") { return Enum.ComicsTextArchitect; } 
		if (value == "ComicsTextAdvisor") { return Enum.ComicsTextAdvisor; } 
		if (value == "WindowTitle") { return Enum.WindowTitle; } 
		if (value == "BigFont") { return Enum.BigFont; } 
		if (value == "LevelGuiPopup0") { return Enum.LevelGuiPopup0; } 
		if (value == "LevelGuiTitle") { return Enum.LevelGuiTitle; } 
		if (value == "GuiNumberTasks") { return Enum.GuiNumberTasks; } 
		if (value == "GuiTasks") { return Enum.GuiTasks; } 
		if (value == "GuiTasksNum") { return Enum.GuiTasksNum; } 
		if (value == "GuiNumberLevel") { return Enum.GuiNumberLevel; } 
		if (value == "GuiResources") { return Enum.GuiResources; } 
		if (value == "GuiResources_2") { return Enum.GuiResources_2; } 
		if (value == "Title_houses") { return Enum.Title_houses; } 
		if (value == "Briefing") { return Enum.Briefing; } 
		if (value == "TextTab") { return Enum.TextTab; } 
		if (value == "TextTab_pink") { return Enum.TextTab_pink; } 
		if (value == "PlayerName") { return Enum.PlayerName; } 
		if (value == "TextDesc") { return Enum.TextDesc; } 
		if (value == "LobbyMode") { return Enum.LobbyMode; } 
		if (value == "TextDesc_extra") { return Enum.TextDesc_extra; } 
		if (value == "lobbyUserName") { return Enum.lobbyUserName; } 
		if (value == "lobbyBtn_2") { return Enum.lobbyBtn_2; } 
		if (value == "lobbyExit") { return Enum.lobbyExit; } 
		if (value == "lobbyBtn") { return Enum.lobbyBtn; } 
		if (value == "Coints") { return Enum.Coints; } 
		if (value == "options_btn") { return Enum.options_btn; } 
		if (value == "options_btn_2") { return Enum.options_btn_2; } 
		if (value == "WinPopupText") { return Enum.WinPopupText; } 
		if (value == "WinPopupCoints") { return Enum.WinPopupCoints; } 
		if (value == "ActionPopupTitle") { return Enum.ActionPopupTitle; } 
		if (value == "ActionPopupBlue") { return Enum.ActionPopupBlue; } 
		if (value == "ActionPopupDescription") { return Enum.ActionPopupDescription; } 
		// Unknown, misspelled, wrongly cased or null input ends here, and the rejected text is
		// appended to the message.
		throw new IllegalArgumentException("wrong enum value: " + value);
	}

	#endregion

	#region INIT

	/// <summary>
	/// Registers all 36 names one by one under NAME, in enum order. The strings are written out
	/// here rather than taken from the enum, so this list must be edited alongside it.
	/// </summary>
	public static void registerInCore()
	{
		Core.registerEnumerationValue(NAME, "System");
		Core.registerEnumerationValue(NAME, "ButtonFont");
		Core.registerEnumerationValue(NAME, "ComicsText");
		Core.registerEnumerationValue(NAME, "ComicsTextPharaon");
		Core.registerEnumerationValue(NAME, "ComicsTextArchitect");
		Core.registerEnumerationValue(NAME, "ComicsTextAdvisor");
		Core.registerEnumerationValue(NAME, "WindowTitle");
		Core.registerEnumerationValue(NAME, "BigFont");
		Core.registerEnumerationValue(NAME, "LevelGuiPopup0");
		Core.registerEnumerationValue(NAME, "LevelGuiTitle");
		Core.registerEnumerationValue(NAME, "GuiNumberTasks");
		Core.registerEnumerationValue(NAME, "GuiTasks");
		Core.registerEnumerationValue(NAME, "GuiTasksNum");
		Core.registerEnumerationValue(NAME, "GuiNumberLevel");
		Core.registerEnumerationValue(NAME, "GuiResources");
		Core.registerEnumerationValue(NAME, "GuiResources_2");
		Core.registerEnumerationValue(NAME, "Title_houses");
		Core.registerEnumerationValue(NAME, "Briefing");
		Core.registerEnumerationValue(NAME, "TextTab");
		Core.registerEnumerationValue(NAME, "TextTab_pink");
		Core.registerEnumerationValue(NAME, "PlayerName");
		Core.registerEnumerationValue(NAME, "TextDesc");
		Core.registerEnumerationValue(NAME, "LobbyMode");
		Core.registerEnumerationValue(NAME, "TextDesc_extra");
		Core.registerEnumerationValue(NAME, "lobbyUserName");
		Core.registerEnumerationValue(NAME, "lobbyBtn_2");
		Core.registerEnumerationValue(NAME, "lobbyExit");
		Core.registerEnumerationValue(NAME, "lobbyBtn");
		Core.registerEnumerationValue(NAME, "Coints");
		Core.registerEnumerationValue(NAME, "options_btn");
		Core.registerEnumerationValue(NAME, "options_btn_2");
		Core.registerEnumerationValue(NAME, "WinPopupText");
		Core.registerEnumerationValue(NAME, "WinPopupCoints");
		Core.registerEnumerationValue(NAME, "ActionPopupTitle");
		Core.registerEnumerationValue(NAME, "ActionPopupBlue");
		Core.registerEnumerationValue(NAME, "ActionPopupDescription");
	}

	#endregion
}
