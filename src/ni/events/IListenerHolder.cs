namespace ni.events
{
	/// <summary>
	/// Interface class for listener holder
	/// </summary>
	public interface IListenerHolder
	{
		/// <summary>
		/// Unlisten user Event
		/// </summary>
		void unlisten();
	}
}
