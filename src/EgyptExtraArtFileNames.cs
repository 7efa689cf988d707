/// <summary>
/// Returns a fresh array of six art names, Art_1 through Art_6.
/// </summary>
public static class EgyptExtraArtFileNames
{

	public static string[] getStrings()
	{
		return new string[]{"Art_1", "Art_2", "Art_3", "Art_4", "Art_5", "Art_6"};
	}

}
