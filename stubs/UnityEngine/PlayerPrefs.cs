// Stand-in for Unity's UnityEngine.PlayerPrefs: keys and their int, float or string values, kept in
// a JSON file that later runs read back. The file is playerprefs.json in the folder named by the
// environment variable UNITY_PLAYERPREFS_DIR, else ~/.local/share/game-client/playerprefs.json;
// tests may point FilePath at a file of their own. Like Unity, values are written to the file on
// Save and on Application.Quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string filePath;
		static Dictionary<string, object> values;

		/// Stand-in only: the file the preferences are read from and saved to. Setting it drops what
		/// was loaded and reads the new file on the next access.
		public static string FilePath {
			get {
				if (filePath == null) {
					var dir = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_DIR");
					if (string.IsNullOrEmpty(dir))
						dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-client");
					filePath = Path.Combine(dir, "playerprefs.json");
				}
				return filePath;
			}
			set { filePath = value; values = null; }
		}

		static Dictionary<string, object> Values {
			get {
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (!File.Exists(FilePath) || new FileInfo(FilePath).Length == 0) return values;
				using (var doc = JsonDocument.Parse(File.ReadAllText(FilePath))) {
					foreach (var p in doc.RootElement.EnumerateObject()) {
						var v = p.Value;
						if (v.ValueKind == JsonValueKind.String) values[p.Name] = v.GetString();
						else if (v.TryGetInt32(out var i) && !v.GetRawText().Contains(".")) values[p.Name] = i;
						else values[p.Name] = (float)v.GetDouble();
					}
				}
				return values;
			}
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value; }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out var v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out var v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) && v is string s ? s : defaultValue; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }

		public static void Save() {
			var dir = Path.GetDirectoryName(FilePath);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			using (var stream = File.Create(FilePath))
			using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) {
				w.WriteStartObject();
				foreach (var pair in Values) {
					switch (pair.Value) {
						case int i: w.WriteNumber(pair.Key, i); break;
						// A float is always written with a point so that it reads back as a float.
						case float f:
							var text = f.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
							w.WritePropertyName(pair.Key);
							w.WriteRawValue(text.Contains(".") || text.Contains("E") ? text : text + ".0");
							break;
						default: w.WriteString(pair.Key, (string)pair.Value); break;
					}
				}
				w.WriteEndObject();
			}
		}
	}
}
