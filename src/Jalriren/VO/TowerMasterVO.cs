/*
 * Describes a tower together with its TerminableVO availability window. It looks up its NPC from
 * master data, filters drop items by the current special-drop flags, works out the next weekly
 * reset time and caches it, and picks the active group from the days elapsed since the rotation
 * began.
 */
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using System;
using System.Collections.Generic;

using UnityEngine;

namespace Jalriren.VO
{
	[Serializable]
	public class TowerMasterVO : TerminableVO
	{
		public string code;
		public string area_code;
		public string npc_code;
		public string name;
		public string message;
		public List<TowerFloorMasterVO> floors;
		public List<TowerGroupMasterVO> groups;
		public List<DropItem> drop_items;
		public bool reset_flg;

		/// <summary>
		/// DateTime.MaxValue here means the reset time has not been computed yet.
		/// </summary>
		DateTime _nextResetAt = DateTime.MaxValue;

		public NpcMasterVO npcMasterVO {
			get{ return MasterVO.Instance.NpcMasterDic[npc_code]; }
		}

		public List<DropItem> currentDropItemMasters {
			// Special unit and special weapon drops are kept only while the matching
			// DropBonusMasterVO flag is on. All other drop types always pass.
			get { return this.drop_items.FindAll(a => 
				(DropBonusMasterVO.isAvailableSpecialUnitDrop || a.drop_type != (int)DropItem.DropType.UNIT_SPECIAL) &&
				(DropBonusMasterVO.isAvailableSpecialWeaponDrop || a.drop_type != (int)DropItem.DropType.WEAPON_SPECIAL)
			);
			}
		}

		public DateTime nextResetAt {
			get {
				if (!this.reset_flg) {
					return DateTime.MaxValue;
				}

				// The reset time is computed once and then returned as is on later reads, even
				// after that moment has passed.
				if (this._nextResetAt.CompareTo (DateTime.MaxValue) == 0) {
					var dayStr = MasterVO.Instance.application_config.date_time_string_to_reset_day;
					var dateTime = DateTime.Parse (dayStr);
					// This gives the days until the reset weekday. If TOWER_RESET were 1 (Monday)
					// and today were Wednesday (3), the result is (1 + 7 - 3) % 7 = 5.
					var targetDay = (int)(GameInfoVO.TOWER_RESET + 7 - (int)App.Now.DayOfWeek) % 7;
					this._nextResetAt = new DateTime (App.Now.Year, App.Now.Month, App.Now.Day, dateTime.Hour, dateTime.Minute, 0);
					this._nextResetAt = _nextResetAt.AddDays(targetDay);
					// When the reset falls today but its hour and minute have already passed, the
					// target is the same weekday in the following week.
					if (this._nextResetAt.CompareTo (App.Now) <= 0) {
						this._nextResetAt = _nextResetAt.AddDays (7);
					}
				}

				return this._nextResetAt;
			}
		}

		public TowerGroupMasterVO currentTowerGroupMaster {
			get {
				var subDate = App.Now - App.core.gameInfoVO.tower_group_rotation_beginning_at_as_date_time;
				return this.groups.Find (delegate (TowerGroupMasterVO arg) {
					// The days since the rotation began, taken modulo the number of groups, select
					// the group. With 10 days and 3 groups, the group with day 1 is chosen. An
					// empty groups list throws DivideByZeroException, and a missing day value
					// returns null.
					return arg.day == subDate.Days % this.groups.Count;
				});
			}
		}

		public string bannerPath {
			get { return AssetBundlePaths.tower_list_path + "list_" + this.code; }
		}

		public TowerMasterVO() :
		base() {
		}

		public int GetLastStepPosition {
			get {
				// Reads the last step of the last floor, so an empty floor or step list throws
				// ArgumentOutOfRangeException.
				var floorVO = floors[floors.Count - 1];
				var stepVO = floorVO.steps[floorVO.steps.Count - 1];
				return stepVO.position;
			}
		}
	}
}
