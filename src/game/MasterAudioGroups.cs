namespace game
{
	/// <summary>
	/// Limits of same sounds playing at once, given to AudioManager.playSound as sameCountLimit.
	/// </summary>
	public static class MasterAudioGroups
	{
		// Work sounds of buildings: many can sound together, as many as the usual limit of playSound.
		public const int Sounds = 8;
	}
}
