namespace ni.game.based.ui
{
	public enum NIButtonStates
	{
		/// <summary>
		/// none is -1, outside the 0 to 3 range of real states.
		/// </summary>
		none = -1,
		up = 0,
		hover = 1,
		down = 2,
		disabled = 3,
	}
}
