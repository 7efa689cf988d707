using System.Collections.Generic;

using ni.serialization;

namespace ni.locale {
	/// <summary>
	/// Strings of one locale, read from the JSON object {"%KEY%": "text", ...} in
	/// Assets/Resources/Localization/&lt;locale&gt;/strings.txt, or in Common/strings.txt when the
	/// locale has none (the same order as ResManager). A key that is not there comes back as it
	/// is, so plain text passes through get unchanged.
	/// </summary>
	public class Locale : ILocale {
		private string myLocale;
		private Dictionary<string, string> myStrings = new Dictionary<string, string>();

		public Locale() {
		}

		public void initialize(string localeId) {
			myLocale = localeId;
			myStrings.Clear();

			JsonSerializer strings = JsonSerializer.createFromTextFile("Localization/" + localeId, "strings", false);
			if (strings == null) {
				strings = JsonSerializer.createFromTextFile("Common", "strings");
			}

			List<string> keys = strings.getKeys();
			for (int i = 0; i < keys.Count; i++) {
				myStrings[keys[i]] = strings.getString(keys[i]);
			}
			log.i("blue", "core", "Locale " + localeId + ": " + myStrings.Count + " strings");

			Core.eventRouter.fireEvent(new LocaleChangedEvent(localeId));
		}

		public string get(string key) {
			string text;
			if (myStrings.TryGetValue(key, out text)) {
				return text;
			}
			return key;
		}

		public string getLocale() {
			return myLocale;
		}
	}
}
