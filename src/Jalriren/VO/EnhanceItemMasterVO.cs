/*
 * Item code, quantity and area/raid code lists for one enhancement requirement; itemMasterVO is
 * resolved from MasterVO once and cached.
 */
using System;
using System.Collections.Generic;

namespace Jalriren.VO
{
	[Serializable]
    public class EnhanceItemMasterVO
    {
		public string item_code;
		public int quantity;
		public List<int> area_codes;
		public List<int> raid_codes;

		private ItemMasterVO _itemMasterVO;

		public ItemMasterVO itemMasterVO {
			get {
				return _itemMasterVO ?? (_itemMasterVO = MasterVO.Instance.ItemMasterDic[item_code]);
			}
		}

		/// <summary>
		/// Both source lists must be non-null; they're copied into new lists so the two objects
		/// don't share them.
		/// </summary>
		public void copyFrom(EnhanceItemMasterVO a_vo)
		{
			item_code = a_vo.item_code;
			quantity = a_vo.quantity;
            area_codes  = new List<int>(a_vo.area_codes);
            raid_codes  = new List<int>(a_vo.raid_codes);
		}
    }
}
