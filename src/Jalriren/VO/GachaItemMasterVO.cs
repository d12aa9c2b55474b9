/*
 * One entry in a gacha's prize pool with its weight and pickup flag; item, rarity and key ring
 * data come from master dictionaries on demand.
 */
using System;
using Jalriren.Core;
using UniRx;

namespace Jalriren.VO
{
	[Serializable]
	public class GachaItemMasterVO
	{
		public string item_code;
		public int quantity;
		public int weight;
		public bool pickup;
		private ItemMasterVO _itemMaster;

		public int avatar_code;

		public ItemMasterVO itemMaster {
			get {
				return _itemMaster ?? (_itemMaster = MasterVO.Instance.ItemMasterDic[item_code]);
			}
		}

		/// <summary>
		/// Soul rarities 1 to 5 map to N, R, SR, SRμ, SSR and any other value to N; weapons and
		/// skill books give "★" plus the number, e.g. 3 gives ★3; other kinds give an empty string.
		/// </summary>
		public static string GetRarityLabel(ItemMasterVO.ITEM_KIND itemKind, int rarity) {
			switch (itemKind) {
				case ItemMasterVO.ITEM_KIND.SOUL:
					return rarity == 1 ? "N" : rarity == 2 ? "R"
						: rarity == 3 ? "SR" : rarity == 4 ? "SRμ"
						: rarity == 5 ? "SSR" : "N";
				case ItemMasterVO.ITEM_KIND.WEAPON:
				case ItemMasterVO.ITEM_KIND.SKILL_BOOK:
					return "★" + rarity;
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// Souls look up UnitMasterDic by the string kind_code, weapons look up WeaponMasterDic by
		/// kind_code parsed as int; every other kind gives 0.
		/// </summary>
		public int rarity {
			get {
				if(itemMaster.kind == (int)ItemMasterVO.ITEM_KIND.SOUL) {
					return MasterVO.Instance.UnitMasterDic[itemMaster.kind_code].rarity;
				} else if (itemMaster.kind == (int)ItemMasterVO.ITEM_KIND.WEAPON) {
					return MasterVO.Instance.WeaponMasterDic[int.Parse(itemMaster.kind_code)].rarity;
				} else {
					return 0;
				}
			}
		}

        /// <summary>
        /// Only a non-soul item whose kind_code parses to a key of keyRingMasterDic gives a master;
        /// others give null, and a non-numeric kind_code on a non-soul item makes int.Parse throw.
        /// </summary>
        public KeyRingMasterVO key_ring_master {
            get {
                if (itemMaster != null && itemMaster.kind != (int)ItemMasterVO.ITEM_KIND.SOUL
                    && App.core.keyRingMasterDic.ContainsKey(int.Parse(itemMaster.kind_code)))
                {
                    return App.core.keyRingMasterDic[int.Parse(itemMaster.kind_code)];
                }
                else
                {
                    return null;
                }
			}
		}
	}
}
