/// <summary>
/// Returns a fresh array holding the two exchanger names on each call.
/// </summary>
public static class EgyptExchangersNames
{

	public static string[] getStrings()
	{
		return new string[]{"exchanger0", "exchanger1"};
	}

}
