namespace ni.utils.log
{
	/// <summary>
	/// Enumeration of the logging severity levels.
	/// </summary>
	public enum LogSeverity
	{
		/// <summary>
		/// Normal message.
		/// </summary>
		Message,

		/// <summary>
		/// Warning message.
		/// </summary>
		Warning,

		/// <summary>
		/// Error message.
		/// </summary>
		Error,
	}

	/// <summary>
	/// Defines an interface for some kind of log receptor.
	/// </summary>
	public interface ILogger
	{
		/// <summary>
		/// Logs a message.
		/// </summary>
		/// <param name="logInfo">The log message descriptor. Could be null.</param>
		void log(LogMessage logInfo);
	}
}
