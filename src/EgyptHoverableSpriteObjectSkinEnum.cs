/*
 * Keeps the six hoverable sprite skin names in three matching lists. These are the nested Enum,
 * fromString, which parses an exact name and throws on anything unlisted, and registerInCore,
 * which passes each name to Core under NAME in declaration order.
 */
using ni;
using ni.exceptions;

public static class EgyptHoverableSpriteObjectSkinEnum
{

	#region ENUM DECLARATION	

	public enum Enum
	{
		correct_field,
		fresco0,
		incorrect_field,
		no_active_section,
		statue0,
		upgrade0
	}
	public const string NAME = "HoverableSpriteObjectSkinEnum";

	#endregion
	

	#region FROM STRING

	/// <summary>
	/// The comparison is ordinal and case-sensitive, so "Statue0" throws while "statue0" returns
	/// Enum.statue0.
	/// </summary>
	public static Enum fromString(string value)
	{		
		if (value == "correct_field") { return Enum.correct_field; } 
		if (value == "fresco0") { return Enum.fresco0; } 
		if (value == "incorrect_field") { return Enum.incorrect_field; } 
		if (value == "no_active_section") { return Enum.no_active_section; } 
		if (value == "statue0") { return Enum.statue0; } 
		if (value == "upgrade0") { return Enum.upgrade0; } 
		throw new IllegalArgumentException("wrong enum value: " + value);
	}

	#endregion

	#region INIT

	public static void registerInCore()
	{
		Core.registerEnumerationValue(NAME, "correct_field");
		Core.registerEnumerationValue(NAME, "fresco0");
		Core.registerEnumerationValue(NAME, "incorrect_field");
		Core.registerEnumerationValue(NAME, "no_active_section");
		Core.registerEnumerationValue(NAME, "statue0");
		Core.registerEnumerationValue(NAME, "upgrade0");
	}

	#endregion
}
