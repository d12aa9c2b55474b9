/*
 * Describes one reward, which may be an item, a set of units or a set of weapons. item_code and
 * num present it as a single item: when no direct item is set, they fall back to the first
 * weapon's item master. GetItemVO packages that view, and AddToPlayer pushes each part into the
 * player's inventory and lists.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;

namespace Jalriren.VO
{
	[Serializable]
	public class RewardItemVO
	{
		public ItemVO item;
		public List<UnitVO> units;
		public List<WeaponVO> weapons;
		/// <summary>
		/// Builds a new ItemVO from item_code and num, tagged with the given dropKind. Returns null
		/// when item_code is empty.
		/// </summary>
		public ItemVO GetItemVO(int kind = 0){
			if (!string.IsNullOrEmpty (item_code)) {
				var vo = new ItemVO ();
				vo.item_code = item_code;
				vo.num = num;
				vo.dropKind = kind;
				return vo;
			}
			return null;
		}
		public string item_code{
			get{
				if (item != null && !string.IsNullOrEmpty(item.item_code)) {
					return item.item_code;
				} else if (weapons != null && weapons.Count != 0) {
                    // With no direct item, the code comes from the item master of kind 1 whose
                    // kind_code equals the first weapon's weapon_code. Only weapons[0] is looked
                    // at.
                    var weapon_item = MasterVO.Instance.item_masters.Find(a => a.kind == 1 && a.kind_code == weapons[0].weapon_code);
					return weapon_item.code;
				}
				return string.Empty;
			}
		}
		public int num{
			get{
                if (item != null && !string.IsNullOrEmpty(item.item_code)) {
                    return item.num;
                } else if (weapons != null && weapons.Count != 0) {
                    // In the weapon case the count is the number of weapons. For example, three
                    // weapons give 3.
                    return weapons.Count;
                }
                return 0;
			}
		}
		/// <summary>
		/// Each part is added on its own, so a reward can grant an item, units and weapons
		/// together. Calling this twice grants everything twice.
		/// </summary>
		public void AddToPlayer(){
			if (item != null && !string.IsNullOrEmpty(item.item_code)) {
                App.proxy.inventoryProxy.AddItemVO (item.item_code, item.num);
			}
			if (units != null) {
                App.core.unitVOs.AddRange (units);
			}
			if (weapons != null) {
                App.core.playerVO.weapons.AddRange (weapons);
			}
		}
	}
}
