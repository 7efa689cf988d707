namespace ni.ui
{
	/// <summary>
	/// The types of a window.
	/// </summary>
	public enum WindowType
	{
		/// <summary>
		/// The main window.
		/// </summary>
		Main
		
		/// <summary>
		/// Heads Up Display
		/// </summary>
		, HUD
		
		/// <summary>
		/// A game-related form, that is drawn with the game and is interactive. (faction selection, unit views...)
		/// All visible objects must be under this node
		/// </summary>
		, Form

		/// <summary>
		/// An interactive form, usually shown for realtime user input. (Yes/No form, setting input values...)
		/// </summary>
		, Popup
		
		/// <summary>
		/// A tooltip form. Typically shown on mouse over.
		/// </summary>
		, Tooltip
		
		/// <summary>
		/// A system related form. This form is drawn on top of everything.
		/// It's used for blocking the interaction with the normal forms for system-forced reasons. (i.e. loading form, connection to server required, etc)
		/// </summary>
		, System

		/// <summary>
		/// A system related form. This form is drawn on top of everything.
		/// It's used for non-blocking system forced reasons. (i.e. mouse manager, etc)
		/// </summary>
		, SystemTop

		/// <summary>
		/// A system related form. This form is drawn on top of everything.
		/// It's used for non-blocking system forced reasons. (i.e. mouse manager, etc)
		/// Not making this window become modal
		/// </summary>
		, SystemTopNoModal

	}

}
