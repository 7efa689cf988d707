namespace ni.ui
{
	/// <summary>
	/// The common UI events.
	/// </summary>
	public enum WindowEventType
	{
		/// <summary>
		/// The button has been clicked.
		/// </summary>
		BTN_CLICK		// no parameter

		/// <summary>
		/// The checkbox has been checked or unchecked.
		/// </summary>
		, CHECKBOX_TOGGLE		// no parameter

		/// <summary>
		/// The mouse was clicked on a <see cref="ni.ui.Basic.ClickableComponent"/>.
		/// </summary>
		, MOUSE_CLICK	// parameter is of type ClickEventInfo

		/// <summary>
		/// The mouse was released over a <see cref="ni.ui.Basic.ClickableComponent"/>.
		/// </summary>
		, MOUSE_UP		// parameter is of type ClickEventInfo

		/// <summary>
		/// The mouse was pressed down inside a <see cref="ni.ui.Basic.ClickableComponent"/>.
		/// </summary>
		, MOUSE_DOWN	// parameter is of type ClickEventInfo

		/// <summary>
		/// The mouse is over a <see cref="ni.ui.Basic.ClickableComponent"/>.
		/// </summary>
		, MOUSE_HOVER	// parameter is of type ClickEventInfo

		/// <summary>
		/// The mouse entered a <see cref="ni.ui.Basic.ClickableComponent"/>.
		/// </summary>
		, MOUSE_ENTER	// parameter is of type ClickEventInfo

		/// <summary>
		/// The mouse left a <see cref="ni.ui.Basic.ClickableComponent"/>.
		/// </summary>
		, MOUSE_LEAVE	// parameter is of type ClickEventInfo

		/// <summary>
		/// A drag has started on a <see cref="ni.ui.Basic.Slider"/>.
		/// </summary>
		, DRAG_START	// parameter is of type ClickEventInfo or Slider

		/// <summary>
		/// The mouse is being dragged (dragging on a <see cref="ni.ui.Basic.Slider"/>).
		/// </summary>
		, DRAG			// parameter is of type ClickEventInfo or Slider

		/// <summary>
		/// The drag has ended (the mouse dragging has been released) on a <see cref="ni.ui.Basic.Slider"/>.
		/// </summary>
		, DRAG_STOP		// parameter is of type ClickEventInfo or Slider
	}
}
