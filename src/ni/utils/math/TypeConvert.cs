using System;
using System.Globalization;

namespace ni.utils.math
{
	/// <summary>
	/// Reads a boxed number (int, float, ...) or a numeric string as int or float; null gives 0.
	/// </summary>
	public static class TypeConvert
	{
		public static float asFloat(this object value)
		{
			return Convert.ToSingle(value, CultureInfo.InvariantCulture);
		}

		public static int asInt(this object value)
		{
			return Convert.ToInt32(value, CultureInfo.InvariantCulture);
		}
	}
}
