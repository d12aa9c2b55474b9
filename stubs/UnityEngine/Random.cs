// Stand-in for Unity's UnityEngine.Random (one generator; int ranges exclude the maximum,
// float ranges include it) and ColorUtility (HTML colour codes, as hex).
using System;
using System.Globalization;

namespace UnityEngine
{
	public static class Random
	{
		static System.Random rng = new System.Random();

		/// In [0, 1], both ends included.
		public static float value { get { return rng.Next(0, 16777217) / 16777216f; } }
		public static int Range(int min, int max) { return min < max ? rng.Next(min, max) : min; }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static Vector2 insideUnitCircle {
			get {
				var angle = rng.NextDouble() * 2.0 * Math.PI;
				var radius = Math.Sqrt(value);
				return new Vector2((float)(Math.Cos(angle) * radius), (float)(Math.Sin(angle) * radius));
			}
		}
	}

	public static class ColorUtility
	{
		/// Reads "#RGB", "#RGBA", "#RRGGBB" or "#RRGGBBAA"; false (and clear) for anything else.
		public static bool TryParseHtmlString(string htmlString, out Color color) {
			color = Color.clear;
			if (string.IsNullOrEmpty(htmlString) || htmlString[0] != '#') return false;
			var hex = htmlString.Substring(1);
			if (hex.Length == 3 || hex.Length == 4) {
				var wide = "";
				foreach (var c in hex) wide += new string(c, 2);
				hex = wide;
			}
			if (hex.Length == 6) hex += "FF";
			if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var v)) return false;
			color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
			return true;
		}
	}
}
