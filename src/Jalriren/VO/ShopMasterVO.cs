/*
 * Shop master data. ShopMasterVO resolves the shop's currency item and owner NPC through MasterVO
 * and decides availability from its inclusive term. IsUpdated compares a cache time with the
 * shop's daily update times, as seen from App.Now, to tell whether stock should be refetched.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.Extensions;
using Object = System.Object;

namespace Jalriren.VO {
	[Serializable]
	public class ShopMasterVO : TerminableVO
	{
		public enum SHOP_KIND {
			NORMAL = 1,
			EVENT = 2
		}

		public int code;
		public string name;
		public string currency_item_code;
		public int kind;
		public string icon_name;
		public List<string> update_times;
		public int owner_code;
		public string welcome_message;
		public string buy_message;
		public string description;
		public int position;

		private ItemMasterVO _currencyItemMaster;
		public ItemMasterVO currencyItemMaster
		{
			get {
				// Looked up on first read and cached, so a later change to currency_item_code is
				// not picked up.
				return _currencyItemMaster = _currencyItemMaster ?? MasterVO.Instance.ItemMasterDic[currency_item_code];
			}
		}

		public string asset_bundle_icon_path
		{
			get{
				return AssetBundlePaths.shop_icon_path + "btn_shop_" + icon_name;
			}
		}
		public string asset_bundle_face_path{
			get{
                var npc = MasterVO.Instance.NpcMasterDic[owner_code.ToString()];
                return npc.ShopFacePath;
			}
		}

		/// <summary>
		/// Both bounds count as inside the term.
		/// </summary>
		public override bool IsAvailable(DateTime time) {
			return beginningAt <= time && time <= endAt;
		}

		/// <summary>
		/// Each update_times entry is parsed as hour:minute, placed on today's date from App.Now,
		/// and also on the day before. The result is true when either moment falls strictly after
		/// cacheTime and strictly before now. For example, with "05:00", a cache taken at 23:00 the
		/// day before and now at 06:00, today's 05:00 lies between them, so true. With a cache at
		/// 04:00 and now at 04:30, yesterday's 05:00 is before the cache and today's is after now,
		/// so false.
		/// </summary>
		public bool IsUpdated(DateTime cacheTime){
			for (int i = 0; i < update_times.Count; i++) {
				var times = update_times [i].Split (':');
				var local = App.Now;
				var updateTime = new DateTime (local.Year, local.Month, local.Day,
					int.Parse (times [0]), int.Parse (times [1]), 0);
				var previousUpdateTime = updateTime.AddDays(-1);
				if (previousUpdateTime.CompareTo (cacheTime) > 0 && previousUpdateTime.CompareTo (local) < 0)
					return true;
				// Only the first entry gets this shift: when today's time is already earlier than
				// cacheTime, it moves one day ahead before the check below.
				if (i == 0) {
					if (updateTime.CompareTo (cacheTime) < 0) {
						updateTime = updateTime.AddDays(1);
					}
				}
				if (updateTime.CompareTo (cacheTime) > 0 && updateTime.CompareTo (local) < 0)
					return true;
			}
			return false;
		}

		public bool IsPowerShop()
		{
			// kind 1 equals SHOP_KIND.NORMAL.
			return (kind == 1 && currencyItemMaster.isPowerCoin);
		}
	}
}
