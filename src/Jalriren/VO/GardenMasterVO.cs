/*
 * One garden's code, name, free flag and area; GetGardenBgColor maps a color code to a background
 * tint.
 */
using System;
using UnityEngine;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.Util;



namespace Jalriren.VO
{
	[Serializable]
	public class GardenMasterVO
	{
		public string code;
		public string name;
		public bool   free;
		public int    area_code;

		private static Color WhiteGardenBg = Color.white;
		/// <summary>
		/// Channel values given as 0–255 are scaled to Unity's 0–1 range, and alpha stays 1.
		/// </summary>
		private static Color BlueGardenBg = new Color(159.0f / 255.0f, 137.0f / 255.0f, 206.0f / 255.0f);
		private static Color GreenGardenBg = new Color(171.0f / 255.0f, 199.0f / 255.0f, 164.0f / 255.0f);
		private static Color RedGardenBg = new Color(212.0f / 255.0f, 164.0f / 255.0f, 164.0f / 255.0f);

		/// <summary>
		/// Any code other than the four listed, null included, falls back to white.
		/// </summary>
		public static Color GetGardenBgColor(string code) {
			switch (code) {
				case "white":
					return WhiteGardenBg;
				case "blue":
					return BlueGardenBg;
				case "green":
					return GreenGardenBg;
				case "red":
					return RedGardenBg;
			default:
				return WhiteGardenBg;
			}
		}
	}
}
