/// <summary>
/// Returns a fresh array of the five building group names on each call.
/// </summary>
public static class EgyptBuildingGroupsNames
{

	public static string[] getStrings()
	{
		return new string[]{"housing", "special", "goaf_special", "quest", "religion"};
	}

}
