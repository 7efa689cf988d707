/*
 * Converts Unity enum values, colors and comma-separated number lists to and from the strings
 * stored in serialized data. Unrecognized text falls back to a default value for FontStyle,
 * TextAnchor and TextAlignment. KeyCode is handled differently: an empty string gives None, and
 * any other name goes to Enum.Parse. Arrays are written with the invariant culture, so
 * stringFromArray output can be read back by floatArrayFromString.
 */
using System;
using System.Globalization;
using UnityEngine;
using ni.utils.color;

namespace ni.serialization
{
    public static class SerializerHelper
    {
        /// <summary>
        /// Null or empty gives KeyCode.None, and Enum.Parse throws ArgumentException for names that
        /// do not exist.
        /// </summary>
        public static KeyCode keyCodeFromString(string str)
        {
            if (string.IsNullOrEmpty(str))
            {
                return KeyCode.None;
            }
            return (KeyCode)Enum.Parse(typeof(KeyCode), str);    
        }

        public static string stringFromKeyCode(KeyCode keyCode)
        {
            return keyCode.ToString();
        }

        /// <summary>
        /// Matching is exact and case-sensitive; "bold" or null both give Normal.
        /// </summary>
        public static FontStyle fontStyleFromString(string str)
        {
            switch (str)
            {
                case "Bold" : 
                    return FontStyle.Bold;
                case "Italic" : 
                    return FontStyle.Italic;
                case "BoldAndItalic" : 
                    return FontStyle.BoldAndItalic;
            }

            return FontStyle.Normal;
        }

        /// <summary>
        /// Normal and any unlisted value both produce "Normal".
        /// </summary>
        public static string stringFromFontStyle(FontStyle fontStyle)
        {
            switch (fontStyle)
            {
                case FontStyle.Bold : 
                    return "Bold";
                case FontStyle.Italic : 
                    return "Italic";
                case FontStyle.BoldAndItalic : 
                    return "BoldAndItalic";
            }

            return "Normal";
        }

        /// <summary>
        /// Unknown or null text gives UpperLeft, the same value as the explicit "UpperLeft" case.
        /// </summary>
        public static TextAnchor textAnchorFromString(string str)
        {
            switch (str)
            {
                case "LowerCenter" :
                    return TextAnchor.LowerCenter;
                case "LowerLeft" :
                    return TextAnchor.LowerLeft;
                case "UpperLeft" :
                    return TextAnchor.UpperLeft;
                case "LowerRight" :
                    return TextAnchor.LowerRight;
                case "UpperRight" :
                    return TextAnchor.UpperRight;
                case "UpperCenter" :
                    return TextAnchor.UpperCenter;
                case "MiddleCenter" :
                    return TextAnchor.MiddleCenter;
                case "MiddleLeft" :
                    return TextAnchor.MiddleLeft;
                case "MiddleRight" :
                    return TextAnchor.MiddleRight;
            }

            return TextAnchor.UpperLeft;
        }

        /// <summary>
        /// All nine TextAnchor values have a case; the trailing return covers only values outside
        /// the enum.
        /// </summary>
        public static string stringFromTextAnchor(TextAnchor textAnchor)
        {
            switch (textAnchor)
            {
                case TextAnchor.LowerCenter :
                    return "LowerCenter";
                case TextAnchor.LowerLeft :
                    return "LowerLeft";
                case TextAnchor.UpperLeft :
                    return "UpperLeft";
                case TextAnchor.LowerRight :
                    return "LowerRight";
                case TextAnchor.UpperRight :
                    return "UpperRight";
                case TextAnchor.UpperCenter :
                    return "UpperCenter";
                case TextAnchor.MiddleCenter :
                    return "MiddleCenter";
                case TextAnchor.MiddleLeft :
                    return "MiddleLeft";
                case TextAnchor.MiddleRight :
                    return "MiddleRight";
            }

            return "UpperLeft";
        }

        /// <summary>
        /// Only "Center" and "Right" are matched; anything else, including null, gives Left.
        /// </summary>
        public static TextAlignment textAlignmentFromString(string str)
        {
            switch (str)
            {
                case "Center" :
                    return TextAlignment.Center;
                case "Right" :
                    return TextAlignment.Right;
            }

            return TextAlignment.Left;
        }

        public static string stringFromTextAlignment(TextAlignment textAlignment)
        {
            switch (textAlignment)
            {
                case TextAlignment.Center :
                    return "Center";
                case TextAlignment.Right :
                    return "Right";
            }

            return "Left";
        }

        /// <summary>
        /// Both color directions are delegated to ColorUtil, so the hex format is whatever
        /// ColorUtil uses.
        /// </summary>
        public static string stringFromColor(Color color)
        {
            return ColorUtil.toHex(color);
        }

        public static Color colorFromString(string hex)
        {
            return ColorUtil.fromHex(hex);
        }

        /// <summary>
        /// "1,2,3" gives [1, 2, 3]. An empty string splits into one empty entry, and int.Parse then
        /// throws. Whitespace around each entry is accepted by int.Parse's default style.
        /// </summary>
        public static int[] intArrayFromString(string arrayDecription)
        {
            string[] arr = arrayDecription.Split(',');
            int[] iArr = new int[arr.Length];
            for (int i = 0; i < arr.Length; ++i)
            {
                iArr[i] = int.Parse(arr[i]);
            }
            return iArr;
        }

        /// <summary>
        /// float.Parse uses the invariant culture, so the decimal separator is always a dot.
        /// </summary>
        public static float[] floatArrayFromString(string arrayDecription)
        {
            string[] arr = arrayDecription.Split(',');
            float[] floatArr = new float[arr.Length];
            for (int i = 0; i < arr.Length; ++i)
            {
                // Each entry must be a whole float, so an empty entry such as the one in "1,,2"
                // throws FormatException.
                floatArr[i] = float.Parse(arr[i], CultureInfo.InvariantCulture);
            }
            return floatArr;
        }

        /// <summary>
        /// IFormattable values are written with the invariant culture, so [1.5f, 2f] gives "1.5,2"
        /// whatever the current culture. Other values fall back to ToString.
        /// </summary>
        public static string stringFromArray<TValue>(TValue[] array)
        {
            string[] str = new string[array.Length];
            for (int i = 0; i < str.Length; ++i)
            {
                IFormattable formattable = array[i] as IFormattable;
                str[i] = formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : array[i].ToString();
            }
            return string.Join(",", str);
        }
    }
}
