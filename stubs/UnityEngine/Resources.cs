// Stand-in for the Unity engine: assets loaded by path from Assets/Resources under the working folder, only
// the members the game calls. As in the engine a path has no extension and any letter case, and a path loaded
// twice gives the same object. What a file becomes:
//   .txt .bytes .json  TextAsset (text and bytes);
//   .png .jpg          Texture2D of the image's size (a PNG's pixels are read when first used), or a Sprite of the whole image
//                      (pivot at the centre, 100 pixels per unit) when a Sprite is asked for;
//   .wav .ogg .mp3     AudioClip with the length read from the file (0 for .mp3);
//   .ttf .otf          Font;
//   .prefab            GameObject prefab, the stand-in's own form: JSON {"name", "components": [{"type":
//                      assembly-qualified class name, then public fields of the component by name, or a
//                      Material property by its shader's name}], "children": [the same, each with a "name"]}.
// Nothing else is read: animation clips and controllers load as null.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine {
	public static class Resources {
		private const string Root = "Assets/Resources";

		// Lower-case path without extension -> files.
		private static Dictionary<string, List<string>> myFiles;
		private static Dictionary<string, Object> myLoaded = new Dictionary<string, Object>();

		public static T Load<T>(string path) where T : Object {
			List<string> files;
			if (!index().TryGetValue(key(path), out files)) {
				return null;
			}
			foreach (string file in files) {
				Object asset = loadFile(file, typeof(T));
				if (asset != null) {
					return (T)asset;
				}
			}
			return null;
		}

		// The asset at path, or every asset in the folder at path and its subfolders, in path order.
		public static T[] LoadAll<T>(string path) where T : Object {
			string folder = key(path);
			List<string> keys = new List<string>();
			foreach (string k in index().Keys) {
				if (k == folder || folder.Length == 0 || k.StartsWith(folder + "/", StringComparison.Ordinal)) {
					keys.Add(k);
				}
			}
			keys.Sort(StringComparer.Ordinal);
			List<T> result = new List<T>();
			foreach (string k in keys) {
				foreach (string file in myFiles[k]) {
					Object asset = loadFile(file, typeof(T));
					if (asset != null) {
						result.Add((T)asset);
						break;
					}
				}
			}
			return result.ToArray();
		}

		// Only the engine's font is built in.
		public static Object GetBuiltinResource(Type type, string path) {
			if (type != typeof(Font)) {
				return null;
			}
			Object font;
			if (!myLoaded.TryGetValue("builtin:" + path, out font)) {
				font = new Font(Path.GetFileNameWithoutExtension(path));
				myLoaded["builtin:" + path] = font;
			}
			return font;
		}

		private static string key(string path) {
			return path.Replace('\\', '/').Trim('/').ToLowerInvariant();
		}

		private static Dictionary<string, List<string>> index() {
			if (myFiles != null) {
				return myFiles;
			}
			myFiles = new Dictionary<string, List<string>>();
			if (!Directory.Exists(Root)) {
				return myFiles;
			}
			List<string> files = new List<string>(Directory.EnumerateFiles(Root, "*", SearchOption.AllDirectories));
			files.Sort(StringComparer.Ordinal);
			foreach (string file in files) {
				string relative = Path.GetRelativePath(Root, file);
				string k = key(Path.ChangeExtension(relative, null));
				List<string> list;
				if (!myFiles.TryGetValue(k, out list)) {
					list = new List<string>();
					myFiles[k] = list;
				}
				list.Add(file);
			}
			return myFiles;
		}

		private static Object loadFile(string file, Type type) {
			string extension = Path.GetExtension(file).ToLowerInvariant();
			string name = Path.GetFileNameWithoutExtension(file);
			switch (extension) {
				case ".txt":
				case ".bytes":
				case ".json":
					if (!type.IsAssignableFrom(typeof(TextAsset))) {
						return null;
					}
					return cached(file, delegate {
						return new TextAsset(name, File.ReadAllBytes(file));
					});
				case ".png":
				case ".jpg":
				case ".jpeg":
					if (type == typeof(Sprite)) {
						Texture2D texture = (Texture2D)loadFile(file, typeof(Texture2D));
						return cached(file + "|sprite", delegate {
							return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
						});
					}
					if (!type.IsAssignableFrom(typeof(Texture2D))) {
						return null;
					}
					return cached(file, delegate {
						int width, height;
						byte[] data = File.ReadAllBytes(file);
						readImageSize(data, out width, out height);
						Texture2D texture = new Texture2D(width, height);
						texture.name = name;
						if (extension == ".png") {
							texture.myFileData = data;
						}
						return texture;
					});
				case ".wav":
				case ".ogg":
				case ".mp3":
					if (!type.IsAssignableFrom(typeof(AudioClip))) {
						return null;
					}
					return cached(file, delegate {
						return new AudioClip(name, readSoundLength(File.ReadAllBytes(file), extension));
					});
				case ".ttf":
				case ".otf":
					if (!type.IsAssignableFrom(typeof(Font))) {
						return null;
					}
					return cached(file, delegate {
						return new Font(name);
					});
				case ".prefab":
					if (!type.IsAssignableFrom(typeof(GameObject))) {
						return null;
					}
					return cached(file, delegate {
						return loadPrefab(name, File.ReadAllText(file));
					});
			}
			return null;
		}

		private static GameObject loadPrefab(string name, string text) {
			JsonElement root = JsonDocument.Parse(text).RootElement;
			JsonElement value;
			GameObject prefab = GameObject.createAsset(root.TryGetProperty("name", out value) ? value.GetString() : name);
			addPrefabParts(prefab, root);
			return prefab;
		}

		// The components of an entry, then its children, each made from its own entry.
		private static void addPrefabParts(GameObject go, JsonElement description) {
			JsonElement value;
			JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
			if (description.TryGetProperty("components", out value)) {
				foreach (JsonElement entry in value.EnumerateArray()) {
					Type componentType = Type.GetType(entry.GetProperty("type").GetString(), true);
					Component component = go.addAssetComponent(componentType);
					foreach (JsonProperty property in entry.EnumerateObject()) {
						FieldInfo field = componentType.GetField(property.Name);
						PropertyInfo member = componentType.GetProperty(property.Name);
						if (field != null) {
							field.SetValue(component, JsonSerializer.Deserialize(property.Value.GetRawText(), field.FieldType, options));
						} else if (member != null && member.PropertyType == typeof(Material)) {
							member.SetValue(component, new Material(Shader.Find(property.Value.GetString())));
						}
					}
				}
			}
			if (description.TryGetProperty("children", out value)) {
				foreach (JsonElement entry in value.EnumerateArray()) {
					GameObject child = new GameObject(entry.GetProperty("name").GetString());
					child.transform.SetParent(go.transform, false);
					addPrefabParts(child, entry);
				}
			}
		}

		private static Object cached(string cacheKey, Func<Object> load) {
			Object asset;
			if (!myLoaded.TryGetValue(cacheKey, out asset)) {
				asset = load();
				myLoaded[cacheKey] = asset;
			}
			return asset;
		}

		// From the PNG header, or from the JPEG start-of-frame segment.
		private static void readImageSize(byte[] data, out int width, out int height) {
			width = height = 1;
			if (data.Length >= 24 && data[0] == 0x89 && data[1] == (byte)'P') {
				width = bigEndian(data, 16, 4);
				height = bigEndian(data, 20, 4);
				return;
			}
			int i = 2;
			while (i + 9 < data.Length && data[i] == 0xFF) {
				int marker = data[i + 1];
				int length = bigEndian(data, i + 2, 2);
				if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) {
					height = bigEndian(data, i + 5, 2);
					width = bigEndian(data, i + 7, 2);
					return;
				}
				i += 2 + length;
			}
		}

		// Seconds: WAV from its byte rate and data size, Ogg Vorbis from the last page's sample position.
		private static float readSoundLength(byte[] data, string extension) {
			if (extension == ".wav") {
				int byteRate = littleEndian(data, 28, 4);
				for (int i = 12; i + 8 <= data.Length; i += 8 + littleEndian(data, i + 4, 4)) {
					if (Encoding.ASCII.GetString(data, i, 4) == "data") {
						return byteRate > 0 ? (float)littleEndian(data, i + 4, 4) / byteRate : 0f;
					}
				}
				return 0f;
			}
			if (extension == ".ogg") {
				int rate = littleEndian(data, 27 + data[26] + 12, 4);
				for (int i = data.Length - 14; i >= 0; i--) {
					if (data[i] == 'O' && data[i + 1] == 'g' && data[i + 2] == 'g' && data[i + 3] == 'S') {
						long samples = BitConverter.ToInt64(data, i + 6);
						return rate > 0 ? (float)samples / rate : 0f;
					}
				}
			}
			return 0f;
		}

		private static int bigEndian(byte[] data, int offset, int count) {
			int value = 0;
			for (int i = 0; i < count; i++) {
				value = (value << 8) | data[offset + i];
			}
			return value;
		}

		private static int littleEndian(byte[] data, int offset, int count) {
			int value = 0;
			for (int i = count - 1; i >= 0; i--) {
				value = (value << 8) | data[offset + i];
			}
			return value;
		}
	}
}
