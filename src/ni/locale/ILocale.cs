namespace ni.locale
{
	public interface ILocale
	{
		/**
		 * Get localized string
		 */
		string get(string key);

		/// <summary>
		/// The locale id is passed in as a string.
		/// </summary>
		void initialize(string localeId);

		string getLocale();
	}
}
