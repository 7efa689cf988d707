namespace game
{
	/// <summary>
	/// Limits of same sounds for the ambient channels, given to AudioManager.playSound as
	/// sameCountLimit.
	/// </summary>
	public static class PredefinedSoundChannel
	{
		// A camel call is refused while the same call still plays.
		public const int CAMELS = 0;
	}
}
