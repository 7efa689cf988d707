namespace ni.utils.str {
	public static class StringUtils {
		public static bool isValidString(string s) {
			return !string.IsNullOrEmpty(s);
		}

		/// <summary>
		/// Locale keys are upper case and wrapped in '%': "hut_DESC" gives "%HUT_DESC%".
		/// </summary>
		public static string asLocalizationKey(this string s) {
			return "%" + s.ToUpper() + "%";
		}

		/// <summary>
		/// Returns -1 when the string has no upper-case letter.
		/// </summary>
		public static int indexOfCapitalLetter(this string s) {
			for (int i = 0; i < s.Length; i++) {
				if (char.IsUpper(s[i])) {
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Three digits, as in the level file names: 7 gives "007".
		/// </summary>
		public static string intToStrWithLeadingZeros(int value) {
			return value.ToString("D3");
		}

		/// <summary>
		/// Fills {h}, {m} and {s} with two-digit hours, minutes and seconds. Without {h} the
		/// minutes are not wrapped at 60.
		/// </summary>
		public static string millisecondsToTimeString(int ms, string format) {
			int seconds = ms / 1000;
			int minutes = seconds / 60;
			int hours = minutes / 60;
			if (format.Contains("{h}")) {
				minutes %= 60;
			}
			return format.Replace("{h}", hours.ToString("D2"))
				.Replace("{m}", minutes.ToString("D2"))
				.Replace("{s}", (seconds % 60).ToString("D2"));
		}

		/// <summary>
		/// Replaces only the first occurrence; a string without it comes back unchanged.
		/// </summary>
		public static string replaceFirst(string s, string what, string with) {
			int index = s.IndexOf(what, System.StringComparison.Ordinal);
			if (index < 0) {
				return s;
			}
			return s.Substring(0, index) + with + s.Substring(index + what.Length);
		}
	}
}
