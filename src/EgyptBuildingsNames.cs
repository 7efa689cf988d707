/// <summary>
/// Returns the 28 building names in alphabetical order, in a fresh array on each call, so a
/// caller's edits never reach later calls.
/// </summary>
public static class EgyptBuildingsNames
{

	public static string[] getStrings()
	{
		return new string[]{"barracks", "canal", "collossus", "council", "garden", "goaf1", "goaf2", "goaf3", "goafsand1", "goafsand2", "goafstone1", "goafstone2", "goafwater1", "goafwater2", "horuseye", "house", "hut", "lighthouse", "manor", "obelisk", "palace", "quarry", "sphinx", "stable", "temple", "treasury", "villa", "workshop"};
	}

}
