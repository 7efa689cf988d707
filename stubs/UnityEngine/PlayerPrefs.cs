// Stand-in for the Unity engine: small settings kept between runs, only the members the game calls. They
// live in a text file in the user's application-data folder (unity3d/<product>/prefs.txt), one
// "key<TAB>type<TAB>value" line each, written again on every change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine {
	public class PlayerPrefs {
		private static Dictionary<string, object> myValues;

		/// <summary>
		/// The path holds only the product name. The engine also puts a company-name folder into
		/// this path, and on Windows it stores the values in the registry instead.
		/// </summary>
		private static string path {
			get {
				string folder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				return Path.Combine(folder, "unity3d", Application.productName, "prefs.txt");
			}
		}

		public static void SetFloat(string key, float value) {
			load();
			myValues[key] = value;
			Save();
		}

		public static void SetInt(string key, int value) {
			load();
			myValues[key] = value;
			Save();
		}

		public static float GetFloat(string key, float defaultValue) {
			load();
			object value;
			return myValues.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
		}

		public static int GetInt(string key, int defaultValue) {
			load();
			object value;
			return myValues.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
		}

		public static void Save() {
			load();
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, object> entry in myValues) {
				string type = entry.Value is int ? "int" : "float";
				lines.Add(entry.Key + "\t" + type + "\t" + Convert.ToString(entry.Value, CultureInfo.InvariantCulture));
			}
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllLines(path, lines);
		}

		private static void load() {
			if (myValues != null) {
				return;
			}
			myValues = new Dictionary<string, object>();
			if (!File.Exists(path)) {
				return;
			}
			foreach (string line in File.ReadAllLines(path)) {
				string[] parts = line.Split('\t');
				if (parts[1] == "int") {
					myValues[parts[0]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
				} else {
					myValues[parts[0]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
				}
			}
		}
	}
}
