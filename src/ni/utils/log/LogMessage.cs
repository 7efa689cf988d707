using System;

namespace ni.utils.log {
	/// <summary>
	/// One log entry, stamped with the wall-clock time it was made.
	/// </summary>
	public class LogMessage {
		private DateTime myTimeStamp;

		public LogMessage(LogSeverity severity, string channel, string message) {
			Severity = severity;
			Channel = channel;
			Message = message;
			myTimeStamp = DateTime.Now;
		}

		public LogSeverity Severity { get; private set; }

		public string Channel { get; private set; }

		public string Message { get; private set; }

		/// <summary>
		/// For example "14:05:09.250".
		/// </summary>
		public string GetTimeStampAsString() {
			return myTimeStamp.ToString("HH:mm:ss.fff");
		}
	}
}
