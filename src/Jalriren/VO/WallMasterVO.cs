/*
 * Wall master record whose display strings come from kind. kind runs from 1 to 3 and indexes
 * KIND_NAMES and ATTRIBUTE_NAMES at kind − 1, so PHYSICAL (2) reads "ATK".
 */
using System;

namespace Jalriren.VO
{
	[System.Serializable]
	public class WallMasterVO
	{
		public enum KIND
		{
			HP = 1,
			PHYSICAL,
			MAGICAL
		}

		public int hp;
		public int kind;
		public int required_power;
		public readonly string[] KIND_NAMES = { "HP", "ATK", "M-ATK" };
		public readonly string[] ATTRIBUTE_NAMES = { "HP", "ATK", "M-ATK" };

		public string name { get { return kindName + "の試練"; } }
		public string kindName { get { return KIND_NAMES[kind - 1]; } }
		public string description { get { return "ユニットの" + attribute_name + "を捧げることで破壊できる。\nただし、各ユニットからのダメージを" + required_power + "無効化する。"; } }
		public string attribute_name { get { return ATTRIBUTE_NAMES[kind - 1]; } }
	}
}
