/*
 * Keeps the progress bar skin names in three matching lists: the nested Enum, fromString, which
 * turns an exact name into its member or throws, and registerInCore, which sends every name to
 * Core under NAME in declaration order. A change to one list has to be repeated in the other two.
 */
using ni;
using ni.exceptions;

public static class EgyptProgressbarSkinEnum
{

	#region ENUM DECLARATION	

	/// <summary>
	/// The list holds five numbered skins, 0 to 4, each followed by its _bar name, then
	/// Progress_bar_digit_shadow. That gives implicit values 0 to 10; progressbar2_bar, for
	/// example, is 5.
	/// </summary>
	public enum Enum
	{
		progressbar0,
		progressbar0_bar,
		progressbar1,
		progressbar1_bar,
		progressbar2,
		progressbar2_bar,
		progressbar3,
		progressbar3_bar,
		progressbar4,
		progressbar4_bar,
		Progress_bar_digit_shadow
	}
	public const string NAME = "ProgressbarSkinEnum";

	#endregion
	

	#region FROM STRING

	public static Enum fromString(string value)
	{		
		if (value == "progressbar0") { return Enum.progressbar0; } 
		if (value == "progressbar0_bar") { return Enum.progressbar0_bar; } 
		if (value == "progressbar1") { return Enum.progressbar1; } 
		if (value == "progressbar1_bar") { return Enum.progressbar1_bar; } 
		if (value == "progressbar2") { return Enum.progressbar2; } 
		if (value == "progressbar2_bar") { return Enum.progressbar2_bar; } 
		if (value == "progressbar3") { return Enum.progressbar3; } 
		if (value == "progressbar3_bar") { return Enum.progressbar3_bar; } 
		if (value == "progressbar4") { return Enum.progressbar4; } 
		if (value == "progressbar4_bar") { return Enum.progressbar4_bar; } 
		// Unlike the other names, this one starts with a capital P, and callers must pass it in
		// that case.
		if (value == "Progress_bar_digit_shadow") { return Enum.Progress_bar_digit_shadow; } 
		throw new IllegalArgumentException("wrong enum value: " + value);
	}

	#endregion

	#region INIT

	public static void registerInCore()
	{
		Core.registerEnumerationValue(NAME, "progressbar0");
		Core.registerEnumerationValue(NAME, "progressbar0_bar");
		Core.registerEnumerationValue(NAME, "progressbar1");
		Core.registerEnumerationValue(NAME, "progressbar1_bar");
		Core.registerEnumerationValue(NAME, "progressbar2");
		Core.registerEnumerationValue(NAME, "progressbar2_bar");
		Core.registerEnumerationValue(NAME, "progressbar3");
		Core.registerEnumerationValue(NAME, "progressbar3_bar");
		Core.registerEnumerationValue(NAME, "progressbar4");
		Core.registerEnumerationValue(NAME, "progressbar4_bar");
		Core.registerEnumerationValue(NAME, "Progress_bar_digit_shadow");
	}

	#endregion
}
