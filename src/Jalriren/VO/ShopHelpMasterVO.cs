/*
 * Help entries for shop items. Each entry names a button function to jump to and the item codes
 * whose held counts are shown together.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
namespace Jalriren.VO
{
	[Serializable]
	public class ShopHelpMasterVO {
		public enum FUNCITON {
			TO_WORLD_MAP = 1,
			TO_PAYMENT_SHOP = 2,
			TO_GACHA = 3,
			TO_TOWER = 4,
			TO_BAZAAR = 5,
			TO_UNIT = 6,
			TO_RAID = 7,
			TO_MAGE_WARS = 8,
			TO_BLACKSMITH = 9
		}

        public int code, sort;
		public string item_name, icon_name, button_name;
		public int button_function;
		public string description;
		public List<string> item_codes;
		public string full_icon_path{
			get{
				return AssetBundlePaths.item_icon_path + icon_name;
			}
		}

		/// <summary>
		/// Adds have_num over all item_codes through ItemMasterDic. An empty list gives 0.
		/// </summary>
		public int have_num{
			get{
				return item_codes.Select(
                    code => MasterVO.Instance.ItemMasterDic[code].have_num).Sum();
			}
		}
	}
}
