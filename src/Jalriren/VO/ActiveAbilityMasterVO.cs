/*
 * Holds the master data for one active ability: its costs, recast time, charge behavior and
 * effects, plus the asset names from which it builds asset bundle paths. Level information comes
 * from the shared level table on MasterVO.Instance, looked up by this ability's level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;

namespace Jalriren.VO
{
	[Serializable()]
	public class ActiveAbilityMasterVO
	{
		public int code;

		public string group_code;

		public string name;

		public string description;

		public int rarity;

		public int level;

		public int kind;

		public int mp;

		public int recast_sec;

		public bool sp_enable;

		public bool magic_flg;

		public enum ChargeTypes {
			Normal,     // 通常時
			InBattle,   // 戦闘中チャージ可
			Waiting,    // 戦闘外で充填するタイプ
		}
		/// <summary>
		/// Stores a ChargeTypes value as an int, where Normal is 0, InBattle 1 and Waiting 2.
		/// </summary>
		public int    charge_type;
		public bool   special; // 無条件で100%状態となる
		public int    special_point; // LP

		public int    special_ability_code; // 覇業スキルコード
		public int    switch_destination_code; // 交換先
		public List<int>  switch_target_codes = new List<int>();

		public string effect;
		/// <summary>
		/// For effect "abc" this yields effect_chip_path + "abc/abc_control", so the name serves
		/// both as the folder and as the file prefix.
		/// </summary>
		public string effect_path { get { return AssetBundlePaths.effect_chip_path + effect + "/" + effect + "_control"; } }

		public string se;
		public string effect_se_path { get { return AssetBundlePaths.se_path + se; } }

		public List<string> equipment_type;
		public const string EQUIPMENT_TYPE_PRODUCE_ONLY = "98";
		public const string EQUIPMENT_TYPE_CANNOT_USE_SKILL_BOOK = "99";

		public bool isMaxLevel
		{
			get
			{
				// True when the level table has no entry for level + 1; with levels 1 to 5
				// defined, level 5 counts as max.
				return !MasterVO.Instance.ActiveAbilityLevelMasterDic.ContainsKey(level + 1);
			}
		}

		public ActiveAbilityLevelMasterVO levelMaster
		{
			get
			{
				return MasterVO.Instance.ActiveAbilityLevelMasterDic[level];
			}
		}

		public List<ActiveAbilityEffectMasterVO> effects;

		public const int RARE_NORMAL = 1;
		public const int RARE_RARE = 2;
		public const int RARE_SUPER_RARE = 3;

		public string icon_name;
		public string icon_image_path
		{
			get
			{
				return AssetBundlePaths.skill_icon_path + icon_name;
			}
		}
	}
}
