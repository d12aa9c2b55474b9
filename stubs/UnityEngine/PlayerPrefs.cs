// Stand-in for Unity's UnityEngine.PlayerPrefs: keys and their string values, kept in a JSON file
// that later runs read back. The file is playerprefs.json in the folder named by the environment
// variable UNITY_PLAYERPREFS_DIR (read at the first access), else
// ~/.local/share/game-client/playerprefs.json. Like Unity, values are written to the file on Save
// and on Application.Quit.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static string filePath;
		static Dictionary<string, string> values;

		static string FilePath {
			get {
				if (filePath == null) {
					var dir = Environment.GetEnvironmentVariable("UNITY_PLAYERPREFS_DIR");
					if (string.IsNullOrEmpty(dir))
						dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "game-client");
					filePath = Path.Combine(dir, "playerprefs.json");
				}
				return filePath;
			}
		}

		static Dictionary<string, string> Values {
			get {
				if (values != null) return values;
				values = new Dictionary<string, string>();
				if (!File.Exists(FilePath) || new FileInfo(FilePath).Length == 0) return values;
				using (var doc = JsonDocument.Parse(File.ReadAllText(FilePath))) {
					foreach (var p in doc.RootElement.EnumerateObject()) values[p.Name] = p.Value.GetString();
				}
				return values;
			}
		}

		public static void SetString(string key, string value) { Values[key] = value; }

		public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out var v) ? v : defaultValue; }

		public static void Save() {
			var dir = Path.GetDirectoryName(FilePath);
			if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
			using (var stream = File.Create(FilePath))
			using (var w = new Utf8JsonWriter(stream, new JsonWriterOptions { Indented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping })) {
				w.WriteStartObject();
				foreach (var pair in Values) w.WriteString(pair.Key, pair.Value);
				w.WriteEndObject();
			}
		}
	}
}
