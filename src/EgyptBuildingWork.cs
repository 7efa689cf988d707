/*
 * Holds the kinds of work a building can be undergoing as an enum, converts the exact lowercase
 * strings back to enum values, and passes the same nine strings to Core.registerEnumerationValue
 * under the "BuildingWork" key.
 */
using System;
using ni;
using ni.serialization;
using ni.exceptions;

public static class EgyptBuildingWork{

	public const string NAME="BuildingWork";

	public enum Enum{
		none,
		upgrading,
		coloring,
		statuing,
		demolishing,
		repairing,
		buying,
		selling,
        rescueing,
    }
	/// <summary>
	/// Strings must match the case labels exactly, including the spelling "rescueing"; anything
	/// else, null included, matches no case and reaches the throw.
	/// </summary>
	public static Enum fromString(string value){
		switch(value){
		case "none":
			return Enum.none;
		case "upgrading":
			return Enum.upgrading;
		case "coloring":
			return Enum.coloring;
		case "statuing":
			return Enum.statuing;
		case "demolishing":
			return Enum.demolishing;
		case "repairing":
			return Enum.repairing;
		case "buying":
			return Enum.buying;
		case "selling":
			return Enum.selling;
            case "rescueing":
                return Enum.rescueing;
            }
		throw new IllegalArgumentException("wrong enum value: "+value);
	}

	/// <summary>
	/// A name added to Enum needs both a case in fromString and a call here, or the string and enum
	/// forms stop matching.
	/// </summary>
	public static void registerInCore(){
		Core.registerEnumerationValue(NAME,"none");
		Core.registerEnumerationValue(NAME,"upgrading");
		Core.registerEnumerationValue(NAME,"coloring");
		Core.registerEnumerationValue(NAME,"statuing");
        Core.registerEnumerationValue(NAME, "demolishing");
		Core.registerEnumerationValue(NAME,"repairing");
		Core.registerEnumerationValue(NAME,"buying");
		Core.registerEnumerationValue(NAME,"selling");
        Core.registerEnumerationValue(NAME, "rescueing");
    }
}
