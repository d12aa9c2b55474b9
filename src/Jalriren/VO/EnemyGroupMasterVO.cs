/*
 * Master data for one enemy group: rewards, battle timing values, a drop table and enemy unit
 * codes. Static FindBgmPath looks a group up by code in App.core. The instance properties read
 * MasterVO.Instance to filter drops by current drop-bonus availability and to resolve unit codes
 * into masters, caching the resolved list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Jalriren.Core;

namespace Jalriren.VO
{
	[Serializable]
	public class EnemyGroupMasterVO
	{
		public int          id;
		public int          code;
		public int          level;
		public int          exp;
		public int          money;
		public string       bgm_path;
		public string       bg_image_name;

		public List<DropItem> drop_item_masters;

		public int base_speed_msec;
		public int base_agility;
		public int diff_agility_msec;
		public int cap_speed_msec;
		public int init_delay_msec;

		public List<string> enemy_unit_codes;

		private List<EnemyUnitMasterVO> _enemyUnitMasterVOs;


		/// <summary>
		/// An unknown code gives null after an INFO log.
		/// </summary>
		public static string FindBgmPath(int enemyGroupCode)
		{
			EnemyGroupMasterVO enemyGroupMasterVO;
			if (App.core.enemyGroupMasterVOs.TryGetValue(enemyGroupCode, out enemyGroupMasterVO)) {
				return enemyGroupMasterVO.bgm_path;
			}
			Jalriren.Util.Utils.Log("[areaProxy.FindBgmPath] not found EnemyGroupMasterVO, code:" + enemyGroupCode, Jalriren.Util.Utils.LogLevel.INFO);
			return null;
		}

		/// <summary>
		/// Drops every UNIT_SPECIAL item while no unit master has a drop bonus, and every
		/// WEAPON_SPECIAL item while no weapon attribute master has one; other types always stay.
		/// Both checks rescan the masters for each item.
		/// </summary>
		public List<DropItem> currentDropItemMasters {
			get {
				return drop_item_masters.FindAll (
					a =>
					!(!DropBonusMasterVO.isAvailableSpecialUnitDrop && a.drop_type == (int)DropItem.DropType.UNIT_SPECIAL)
					&& !(!DropBonusMasterVO.isAvailableSpecialWeaponDrop && a.drop_type == (int)DropItem.DropType.WEAPON_SPECIAL)
				);
			}
		}

		/// <summary>
		/// Built on first read and then cached, so later changes to enemy_unit_codes aren't
		/// reflected; order follows enemy_unit_codes.
		/// </summary>
		public List<EnemyUnitMasterVO> enemyUnitMasterVOs {
			get {
				return _enemyUnitMasterVOs ?? (_enemyUnitMasterVOs = enemy_unit_codes.Select(
					a => MasterVO.Instance.EnemyUnitMasterDic[a]).ToList());
			}
		}
	}

	[Serializable]
	public class DropItem
	{
		public enum DropType
		{
			OWNER              = 0,    //! 所持済み時ドロップ
			MEMBER             = 1,    //! 常時、パーティメンバードロップ
			UNIT_SPECIAL       = 2,    //! 常時、ユニット入手確率アップドロップ
			WEAPON_SPECIAL     = 3,    //! 常時、特攻武器入手確率アップドロップ
			COMPLETE           = 4,    //! 討伐報酬 (raid: shown to organizer and entrant)
			SPECIALNOW         = 5,    //! raid: shown to organizer and entrant, after COMPLETE
		}

		public string item_code;
		public int    drop_type;
		public int    drop_num;
		public int    drop_ratio;

		private ItemMasterVO _master;

		/// <summary>
		/// Looked up once by item_code, then cached.
		/// </summary>
		public ItemMasterVO master {
			get {
				if (_master == null) {
					_master = MasterVO.Instance.ItemMasterDic [item_code];
				}
				return _master;
			}
		}
	}
}
