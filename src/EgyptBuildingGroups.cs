/*
 * Maps building-group names between C# enum values and their lowercase strings, and passes every
 * name to Core.registerEnumerationValue under the "BuildingGroups" key.
 */
using System;
using ni;
using ni.serialization;
using ni.exceptions;

public static class EgyptBuildingGroups{

	public const string NAME="BuildingGroups";

	public enum Enum{
		housing,
		special,
		goaf_special,
		quest,
		religion,
	}
	/// <summary>
	/// Matching is exact and case-sensitive, so "Housing" or " housing" reaches the throw.
	/// </summary>
	public static Enum fromString(string value){
		switch(value){
		case "housing":
			return Enum.housing;
		case "special":
			return Enum.special;
		case "goaf_special":
			return Enum.goaf_special;
		case "quest":
			return Enum.quest;
		case "religion":
			return Enum.religion;
		}
		throw new IllegalArgumentException("wrong enum value: "+value);
	}

	/// <summary>
	/// Registers the five names in the same order the enum declares them.
	/// </summary>
	public static void registerInCore(){
		Core.registerEnumerationValue(NAME,"housing");
		Core.registerEnumerationValue(NAME,"special");
		Core.registerEnumerationValue(NAME,"goaf_special");
		Core.registerEnumerationValue(NAME,"quest");
		Core.registerEnumerationValue(NAME,"religion");
	}
}
