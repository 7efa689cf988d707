using ni.events;

namespace ni.locale {
	/// <summary>
	/// Fired by ILocale.initialize once the strings of the new locale are loaded.
	/// </summary>
	public class LocaleChangedEvent : AbstractEvent {
		public string locale;

		public LocaleChangedEvent(string locale) {
			this.locale = locale;
		}

		/// <summary>
		/// Registers a listener on the shared event router; the callback is kept until it is
		/// unregistered.
		/// </summary>
		public static void listen(EventCallback<LocaleChangedEvent> callback) {
			Core.eventRouter.registerListener<LocaleChangedEvent>(callback);
		}
	}
}
