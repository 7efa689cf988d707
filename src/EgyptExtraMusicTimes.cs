/// <summary>
/// Returns a fresh array of six durations as minutes:seconds strings.
/// </summary>
public static class EgyptExtraMusicTimes
{

	public static string[] getStrings()
	{
		return new string[]{"02:01", "02:01", "02:18", "02:38", "02:33", "01:42"};
	}

}
