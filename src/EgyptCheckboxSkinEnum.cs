/*
 * Declares a one-member checkbox skin enum, parses only the exact string "Checkbx" into it and
 * throws otherwise, and registers that single name with Core under NAME.
 */
using ni;
using ni.exceptions;

public static class EgyptCheckboxSkinEnum
{

	#region ENUM DECLARATION	

	public enum Enum
	{
		Checkbx
	}
	public const string NAME = "CheckboxSkinEnum";

	#endregion
	

	#region FROM STRING

	public static Enum fromString(string value)
	{		
		if (value == "Checkbx") { return Enum.Checkbx; } 
		throw new IllegalArgumentException("wrong enum value: " + value);
	}

	#endregion

	#region INIT

	public static void registerInCore()
	{
		Core.registerEnumerationValue(NAME, "Checkbx");
	}

	#endregion
}
