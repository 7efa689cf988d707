using System;
using System.Globalization;
using UnityEngine;

namespace ni.utils.color {
	/// <summary>
	/// Colours as upper-case hex text: "RRGGBB" or "RRGGBBAA", with an optional leading '#'.
	/// </summary>
	public static class ColorUtil {
		/// <summary>
		/// Six digits give an opaque colour. Any other text throws FormatException.
		/// </summary>
		public static Color fromHex(string hex) {
			if (hex.StartsWith("#")) {
				hex = hex.Substring(1);
			}
			if (hex.Length != 6 && hex.Length != 8) {
				throw new FormatException("Wrong hex colour: \"" + hex + "\"");
			}
			float r = byteFromHex(hex.Substring(0, 2)) / 255f;
			float g = byteFromHex(hex.Substring(2, 2)) / 255f;
			float b = byteFromHex(hex.Substring(4, 2)) / 255f;
			float a = (hex.Length == 8) ? byteFromHex(hex.Substring(6, 2)) / 255f : 1f;
			return new Color(r, g, b, a);
		}

		/// <summary>
		/// Always writes the alpha, so fromHex gives the same colour back.
		/// </summary>
		public static string toHex(Color c) {
			return toHex(toByte(c.r)) + toHex(toByte(c.g)) + toHex(toByte(c.b)) + toHex(toByte(c.a));
		}

		public static string toHex(byte b) {
			return b.ToString("X2");
		}

		public static byte byteFromHex(string hex) {
			return byte.Parse(hex, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture);
		}

		private static byte toByte(float value) {
			return (byte)Math.Round(Math.Clamp(value, 0f, 1f) * 255f);
		}
	}
}
