/*
 * Converts button skin names between three lists that must stay in step: the nested Enum members,
 * the exact strings that fromString accepts, and the strings that registerInCore passes to Core
 * under the NAME key. A caller turns text into a member with fromString, which throws for anything
 * not listed. registerInCore passes every name once, in declaration order. Adding, renaming or
 * removing a skin means editing all three lists the same way. If a name is registered in Core but
 * missing from fromString, parsing it back will throw.
 */
using ni;
using ni.exceptions;

/// <summary>
/// The class holds no state, since every member is static, so it only groups the enum, its name
/// constant and the two conversion methods.
/// </summary>
public static class EgyptButtonSkinEnum
{

	#region ENUM DECLARATION	

	/// <summary>
	/// Members get implicit integer values from their position, running from back_btn = 0 to
	/// Win_btn2 = 81. Inserting or reordering a member shifts the number of every member after it,
	/// so any stored integer would then point at a different skin.
	/// </summary>
	public enum Enum
	{
		back_btn,
		/// <summary>
		/// Border_level_0 and Border_level_1 differ only in the final digit, and fromString tells
		/// them apart because it compares whole strings.
		/// </summary>
		Border_level_0,
		Border_level_1,
		Btn_1,
		Btn_2,
		Btn_3,
		Btn_no_active_section,
		btn_options_0,
		/// <summary>
		/// The numbered buttons have gaps: there is no button5, button6 or button7, so fromString
		/// throws for those strings.
		/// </summary>
		button1,
		button10,
		button11,
		button12,
		button2,
		button3,
		button4,
		button8,
		button9,
		button_back,
		button_popup,
		button_popup_long,
		buy_btn0,
		Close_btn,
		Collector_btn_0,
		Collector_btn_1,
		Collector_btn_2,
		Collector_btn_3,
		Collector_btn_4,
		Collector_lock_btn,
		CP_btn_0,
		CP_btn_1,
		demolish_btn0,
		demolish_btn1,
		/// <summary>
		/// The dp_btn and dp_tab names follow a two-number pattern, but no code reads the digits;
		/// each name is matched only as a complete string.
		/// </summary>
		dp_btn_3_0,
		dp_btn_3_1,
		dp_btn_4_0,
		dp_btn_4_1,
		DP_icons_0,
		DP_icons_1,
		DP_icons_2,
		dp_tab_0_0,
		dp_tab_0_1,
		dp_tab_1_0,
		dp_tab_1_1,
		dp_tab_2_0,
		dp_tab_2_1,
		Extra_ico_0,
		Extra_ico_1,
		Extra_ico_2,
		Extra_ico_3,
		Extra_ico_4,
		fresco_btn0,
		Gamemaps_btn,
		GS_btn_0,
		GS_btn_1,
		GS_btn_2,
		GS_btn_3,
		GS_btn_4,
		map_button_left,
		map_button_right,
		Map_ico_0,
		Map_ico_1,
		Map_ico_2,
		Map_ico_3,
		Map_ico_4,
		Profile_btn,
		repair_btn0,
		rescue_btn0,
		Scroll_btn_0,
		Selector_btn,
		sell_btn0,
		Shop_btn,
		Standart_btn_0,
		Standart_btn_1,
		Standart_btn_2,
		Standart_btn_3,
		statue_btn0,
		/// <summary>
		/// UI_Btn_2 and Btn_2 are separate members with separate strings, and neither one matches
		/// the other in fromString.
		/// </summary>
		UI_Btn_2,
		UI_Btn_3,
		upgrade_btn0,
		upgrade_btn1,
		upgrade_btn2,
		Win_btn,
		Win_btn2
	}
	/// <summary>
	/// Every registerInCore call passes this key. It lacks the Egypt prefix of the class name, so
	/// Core receives this text, not the class name.
	/// </summary>
	public const string NAME = "ButtonSkinEnum";

	#endregion
	

	#region FROM STRING

	/// <summary>
	/// Tests value against each literal from top to bottom with string ==, an ordinal,
	/// case-sensitive comparison that does no trimming. For example, "Btn_1" returns Enum.Btn_1 on
	/// the fourth test, while "btn_1" or " Btn_1" match nothing and reach the throw. Because each
	/// literal appears once, the order does not change the result, but it does set the cost:
	/// "Win_btn2" needs all 82 comparisons.
	/// </summary>
	public static Enum fromString(string value)
	{		
		// A null value equals none of the literals, so it falls through every test to the
		// exception instead of failing on a null reference.
		if (value == "back_btn") { return Enum.back_btn; } 
		if (value == "Border_level_0") { return Enum.Border_level_0; } 
		if (value == "Border_level_1") { return Enum.Border_level_1; } 
		if (value == "Btn_1") { return Enum.Btn_1; } 
		if (value == "Btn_2") { return Enum.Btn_2; } 
		if (value == "Btn_3") { return Enum.Btn_3; } 
		if (value == "Btn_no_active_section") { return Enum.Btn_no_active_section; } 
		if (value == "btn_options_0") { return Enum.btn_options_0; } 
		if (value == "button1") { return Enum.button1; } 
		if (value == "button10") { return Enum.button10; } 
		if (value == "button11") { return Enum.button11; } 
		if (value == "button12") { return Enum.button12; } 
		if (value == "button2") { return Enum.button2; } 
		if (value == "button3") { return Enum.button3; } 
		if (value == "button4") { return Enum.button4; } 
		if (value == "button8") { return Enum.button8; } 
		if (value == "button9") { return Enum.button9; } 
		if (value == "button_back") { return Enum.button_back; } 
		if (value == "button_popup") { return Enum.button_popup; } 
		// button_popup is a prefix of button_popup_long, but the test for the shorter name cannot
		// capture the longer one because equality needs the whole string.
		if (value == "button_popup_long") { return Enum.button_popup_long; } 
		if (value == "buy_btn0") { return Enum.buy_btn0; } 
		if (value == "Close_btn") { return Enum.Close_btn; } 
		if (value == "Collector_btn_0") { return Enum.Collector_btn_0; } 
		if (value == "Collector_btn_1") { return Enum.Collector_btn_1; } 
		if (value == "Collector_btn_2") { return Enum.Collector_btn_2; } 
		if (value == "Collector_btn_3") { return Enum.Collector_btn_3; } 
		if (value == "Collector_btn_4") { return Enum.Collector_btn_4; } 
		if (value == "Collector_lock_btn") { return Enum.Collector_lock_btn; } 
		if (value == "CP_btn_0") { return Enum.CP_btn_0; } 
		if (value == "CP_btn_1") { return Enum.CP_btn_1; } 
		if (value == "demolish_btn0") { return Enum.demolish_btn0; } 
		if (value == "demolish_btn1") { return Enum.demolish_btn1; } 
		if (value == "dp_btn_3_0") { return Enum.dp_btn_3_0; } 
		if (value == "dp_btn_3_1") { return Enum.dp_btn_3_1; } 
		if (value == "dp_btn_4_0") { return Enum.dp_btn_4_0; } 
		if (value == "dp_btn_4_1") { return Enum.dp_btn_4_1; } 
		if (value == "DP_icons_0") { return Enum.DP_icons_0; } 
		if (value == "DP_icons_1") { return Enum.DP_icons_1; } 
		if (value == "DP_icons_2") { return Enum.DP_icons_2; } 
		if (value == "dp_tab_0_0") { return Enum.dp_tab_0_0; } 
		if (value == "dp_tab_0_1") { return Enum.dp_tab_0_1; } 
		if (value == "dp_tab_1_0") { return Enum.dp_tab_1_0; } 
		if (value == "dp_tab_1_1") { return Enum.dp_tab_1_1; } 
		if (value == "dp_tab_2_0") { return Enum.dp_tab_2_0; } 
		if (value == "dp_tab_2_1") { return Enum.dp_tab_2_1; } 
		if (value == "Extra_ico_0") { return Enum.Extra_ico_0; } 
		if (value == "Extra_ico_1") { return Enum.Extra_ico_1; } 
		if (value == "Extra_ico_2") { return Enum.Extra_ico_2; } 
		if (value == "Extra_ico_3") { return Enum.Extra_ico_3; } 
		if (value == "Extra_ico_4") { return Enum.Extra_ico_4; } 
		if (value == "fresco_btn0") { return Enum.fresco_btn0; } 
		if (value == "Gamemaps_btn") { return Enum.Gamemaps_btn; } 
		if (value == "GS_btn_0") { return Enum.GS_btn_0; } 
		if (value == "GS_btn_1") { return Enum.GS_btn_1; } 
		if (value == "GS_btn_2") { return Enum.GS_btn_2; } 
		if (value == "GS_btn_3") { return Enum.GS_btn_3; } 
		if (value == "GS_btn_4") { return Enum.GS_btn_4; } 
		if (value == "map_button_left") { return Enum.map_button_left; } 
		if (value == "map_button_right") { return Enum.map_button_right; } 
		if (value == "Map_ico_0") { return Enum.Map_ico_0; } 
		if (value == "Map_ico_1") { return Enum.Map_ico_1; } 
		if (value == "Map_ico_2") { return Enum.Map_ico_2; } 
		if (value == "Map_ico_3") { return Enum.Map_ico_3; } 
		if (value == "Map_ico_4") { return Enum.Map_ico_4; } 
		if (value == "Profile_btn") { return Enum.Profile_btn; } 
		if (value == "repair_btn0") { return Enum.repair_btn0; } 
		if (value == "rescue_btn0") { return Enum.rescue_btn0; } 
		if (value == "Scroll_btn_0") { return Enum.Scroll_btn_0; } 
		if (value == "Selector_btn") { return Enum.Selector_btn; } 
		if (value == "sell_btn0") { return Enum.sell_btn0; } 
		if (value == "Shop_btn") { return Enum.Shop_btn; } 
		if (value == "Standart_btn_0") { return Enum.Standart_btn_0; } 
		if (value == "Standart_btn_1") { return Enum.Standart_btn_1; } 
		if (value == "Standart_btn_2") { return Enum.Standart_btn_2; } 
		if (value == "Standart_btn_3") { return Enum.Standart_btn_3; } 
		if (value == "statue_btn0") { return Enum.statue_btn0; } 
		if (value == "UI_Btn_2") { return Enum.UI_Btn_2; } 
		if (value == "UI_Btn_3") { return Enum.UI_Btn_3; } 
		if (value == "upgrade_btn0") { return Enum.upgrade_btn0; } 
		if (value == "upgrade_btn1") { return Enum.upgrade_btn1; } 
		if (value == "upgrade_btn2") { return Enum.upgrade_btn2; } 
		if (value == "Win_btn") { return Enum.Win_btn; } 
		if (value == "Win_btn2") { return Enum.Win_btn2; } 
		// Every unmatched input ends here. The rejected text is appended to a fixed prefix so the
		// caller can see which name was refused.
		throw new IllegalArgumentException("wrong enum value: " + value);
	}

	#endregion

	#region INIT

	/// <summary>
	/// Calls Core.registerEnumerationValue once for each of the 82 names under NAME, in the same
	/// order as the enum declaration. These strings are typed out separately rather than derived
	/// from the enum. A member left off this list therefore compiles and parses but is never
	/// registered.
	/// </summary>
	public static void registerInCore()
	{
		Core.registerEnumerationValue(NAME, "back_btn");
		Core.registerEnumerationValue(NAME, "Border_level_0");
		Core.registerEnumerationValue(NAME, "Border_level_1");
		Core.registerEnumerationValue(NAME, "Btn_1");
		Core.registerEnumerationValue(NAME, "Btn_2");
		Core.registerEnumerationValue(NAME, "Btn_3");
		Core.registerEnumerationValue(NAME, "Btn_no_active_section");
		Core.registerEnumerationValue(NAME, "btn_options_0");
		Core.registerEnumerationValue(NAME, "button1");
		Core.registerEnumerationValue(NAME, "button10");
		Core.registerEnumerationValue(NAME, "button11");
		Core.registerEnumerationValue(NAME, "button12");
		Core.registerEnumerationValue(NAME, "button2");
		Core.registerEnumerationValue(NAME, "button3");
		Core.registerEnumerationValue(NAME, "button4");
		Core.registerEnumerationValue(NAME, "button8");
		Core.registerEnumerationValue(NAME, "button9");
		Core.registerEnumerationValue(NAME, "button_back");
		Core.registerEnumerationValue(NAME, "button_popup");
		Core.registerEnumerationValue(NAME, "button_popup_long");
		Core.registerEnumerationValue(NAME, "buy_btn0");
		Core.registerEnumerationValue(NAME, "Close_btn");
		Core.registerEnumerationValue(NAME, "Collector_btn_0");
		Core.registerEnumerationValue(NAME, "Collector_btn_1");
		Core.registerEnumerationValue(NAME, "Collector_btn_2");
		Core.registerEnumerationValue(NAME, "Collector_btn_3");
		Core.registerEnumerationValue(NAME, "Collector_btn_4");
		Core.registerEnumerationValue(NAME, "Collector_lock_btn");
		Core.registerEnumerationValue(NAME, "CP_btn_0");
		Core.registerEnumerationValue(NAME, "CP_btn_1");
		Core.registerEnumerationValue(NAME, "demolish_btn0");
		Core.registerEnumerationValue(NAME, "demolish_btn1");
		Core.registerEnumerationValue(NAME, "dp_btn_3_0");
		Core.registerEnumerationValue(NAME, "dp_btn_3_1");
		Core.registerEnumerationValue(NAME, "dp_btn_4_0");
		Core.registerEnumerationValue(NAME, "dp_btn_4_1");
		Core.registerEnumerationValue(NAME, "DP_icons_0");
		Core.registerEnumerationValue(NAME, "DP_icons_1");
		Core.registerEnumerationValue(NAME, "DP_icons_2");
		Core.registerEnumerationValue(NAME, "dp_tab_0_0");
		Core.registerEnumerationValue(NAME, "dp_tab_0_1");
		Core.registerEnumerationValue(NAME, "dp_tab_1_0");
		Core.registerEnumerationValue(NAME, "dp_tab_1_1");
		Core.registerEnumerationValue(NAME, "dp_tab_2_0");
		Core.registerEnumerationValue(NAME, "dp_tab_2_1");
		Core.registerEnumerationValue(NAME, "Extra_ico_0");
		Core.registerEnumerationValue(NAME, "Extra_ico_1");
		Core.registerEnumerationValue(NAME, "Extra_ico_2");
		Core.registerEnumerationValue(NAME, "Extra_ico_3");
		Core.registerEnumerationValue(NAME, "Extra_ico_4");
		Core.registerEnumerationValue(NAME, "fresco_btn0");
		Core.registerEnumerationValue(NAME, "Gamemaps_btn");
		Core.registerEnumerationValue(NAME, "GS_btn_0");
		Core.registerEnumerationValue(NAME, "GS_btn_1");
		Core.registerEnumerationValue(NAME, "GS_btn_2");
		Core.registerEnumerationValue(NAME, "GS_btn_3");
		Core.registerEnumerationValue(NAME, "GS_btn_4");
		Core.registerEnumerationValue(NAME, "map_button_left");
		Core.registerEnumerationValue(NAME, "map_button_right");
		Core.registerEnumerationValue(NAME, "Map_ico_0");
		Core.registerEnumerationValue(NAME, "Map_ico_1");
		Core.registerEnumerationValue(NAME, "Map_ico_2");
		Core.registerEnumerationValue(NAME, "Map_ico_3");
		Core.registerEnumerationValue(NAME, "Map_ico_4");
		Core.registerEnumerationValue(NAME, "Profile_btn");
		Core.registerEnumerationValue(NAME, "repair_btn0");
		Core.registerEnumerationValue(NAME, "rescue_btn0");
		Core.registerEnumerationValue(NAME, "Scroll_btn_0");
		Core.registerEnumerationValue(NAME, "Selector_btn");
		Core.registerEnumerationValue(NAME, "sell_btn0");
		Core.registerEnumerationValue(NAME, "Shop_btn");
		Core.registerEnumerationValue(NAME, "Standart_btn_0");
		Core.registerEnumerationValue(NAME, "Standart_btn_1");
		Core.registerEnumerationValue(NAME, "Standart_btn_2");
		Core.registerEnumerationValue(NAME, "Standart_btn_3");
		Core.registerEnumerationValue(NAME, "statue_btn0");
		Core.registerEnumerationValue(NAME, "UI_Btn_2");
		Core.registerEnumerationValue(NAME, "UI_Btn_3");
		Core.registerEnumerationValue(NAME, "upgrade_btn0");
		Core.registerEnumerationValue(NAME, "upgrade_btn1");
		Core.registerEnumerationValue(NAME, "upgrade_btn2");
		Core.registerEnumerationValue(NAME, "Win_btn");
		// This last call matches the last enum member, so a member appended to the enum also needs
		// a line appended here.
		Core.registerEnumerationValue(NAME, "Win_btn2");
	}

	#endregion
}
