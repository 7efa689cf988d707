/// <summary>
/// Returns a fresh array of six music file names on each call.
/// </summary>
public static class EgyptExtraMusicFileNames
{

	public static string[] getStrings()
	{
		return new string[]{"Earth Sett", "Kings valley", "lobbi", "Nile valley", "Sea coast", "White desert"};
	}

}
