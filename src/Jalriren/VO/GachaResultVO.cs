/*
 * Results of a gacha draw: rewards in items and stopper rewards in stopper_items, each reward
 * filling whichever of unit, weapon, item and the other slots applies.
 */
using System;
using System.Collections.Generic;

namespace Jalriren.VO
{
	[Serializable]
	public class GachaResultVO
	{
		public List<GachaResultRewardVO> items = new List<GachaResultRewardVO> ();

		/// <summary>
		/// ストッパー越えをした場合に返却される値
		/// 返却先をCoreVOにすると保存されなくなるので、保存する必要はない
		/// </summary>
		public List<GachaResultRewardVO> stopper_items;

		/// <summary>
		/// True only when stopper_items is non-null and non-empty.
		/// </summary>
		public bool haveStopperItem {
			get {
				return stopper_items != null && stopper_items.Count != 0;
			}
		}
	}

	[Serializable]
	public class GachaResultRewardVO
	{
		public ItemVO item;
		public UnitVO unit;
		public WeaponVO weapon;
		public StoryVO story;
		public int quantity;
		public KeyRingVO keyRingVO;
		public AvatarVO avatarVO;
        public int avatarCode;

        /// <summary>
        /// rarityを取得します。
        /// </summary>
        /// <returns>The rarity.</returns>
        public int rarity {
			get {
				if (unit != null) {
					return unit.rarity;
				} else if(weapon != null) {
					return weapon.master.rarity;
				} else {
					return 1;
				}
			}
		}

		/// <summary>
		/// Rare means unit rarity 3 or more or weapon master rarity 4 or more; rewards with neither
		/// are never rare.
		/// </summary>
		public bool isRare {
			get {
				if (unit != null) {
					return unit.rarity >= 3;
				} else if(weapon != null) {
					return weapon.master.rarity >= 4;
				} else {
					return false;
				}
			}
		}
	}
}
