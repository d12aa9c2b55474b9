/*
 * Master record for a garden furniture or decoration object: CATEGORY and KIND codes stored as
 * ints, price and currency, and an availability period from TerminableVO. Attribute and item
 * masters are found through MasterVO on demand. GetKindLabel turns a kind into its display label,
 * and HasEventGardenShop tells whether any limited-time object is on sale now.
 */
using System;
using UniRx;
using Jalriren.Core;

namespace Jalriren.VO
{
	[Serializable]
    public class GardenObjectMasterVO : TerminableVO
    {
		public enum CATEGORY {
			NONE      = 0,
			OBJECT    = 1,
			ITEM      = 2,
			CARPET    = 3,
			FLOOR     = 4,
			WALL_PAPER= 5,
			WALL      = 6,
			CEILING   = 7
		}

		/// <summary>
		/// CRYSTAL is 99, outside the 1–19 run, and HasEventGardenShop excludes it.
		/// </summary>
		public enum KIND {
			NONE          = 0,
			FIRE_PLACE    = 1,
			BATH          = 2,
			BED           = 3,
			SOFA          = 4,
			TABLE         = 5,
			CHAIR         = 6,
			SHELF         = 7,
			PARTITION     = 8,
			MUSIC         = 9,
			OBJECT_ETC    = 10,
			ITEM          = 11,
			RAG           = 12,
			CARPET_ETC    = 13,
			FLOOR         = 14,
			WALL_PAPER    = 15,
			WINDOW        = 16,
			WALL_ETC      = 17,
			LIGHT         = 18,
			CEILING_ETC   = 19,
			CRYSTAL       = 99,
		}

		public string code;
		public int    cost;
		public int    price;
		public int    limit;
		public string garden_theme_code;
		public int    category;
		public int    kind;
		public string attribute_code;
		public bool   is_sold_always;
		public string currency_item_code;

		private GardenObjectAttributeMasterVO _attributeMasterVO;

		/// <summary>
		/// Keyed by this object's attribute_code. A missing entry gives null and is looked up again on
		/// later reads.
		/// </summary>
		public GardenObjectAttributeMasterVO attributeMasterVO {
			get {
				if (_attributeMasterVO == null && attribute_code != null && MasterVO.Instance.GardenObjectAttributeMasterDic.ContainsKey(attribute_code)) {
					_attributeMasterVO = MasterVO.Instance.GardenObjectAttributeMasterDic[attribute_code];
				}

				return _attributeMasterVO;
			}
		}

		/// <summary>
		/// NonSerialized keeps the cached master out of serialized data.
		/// </summary>
		[NonSerialized]
		private ItemMasterVO _itemMasterVO;

		public ItemMasterVO itemMasterVO {
			get {
				if (_itemMasterVO == null) {
					// Searches item_masters in order for a GARDEN_OBJECT item whose kind_code, as
					// a string, equals code; a null result isn't cached, so a missing item is
					// searched for again on each read.
					_itemMasterVO = MasterVO.Instance.item_masters.Find(a => a.kind_code.ToString() == code && a.kind == (int)ItemMasterVO.ITEM_KIND.GARDEN_OBJECT);
				}
				return _itemMasterVO;
			}
		}

		/// <summary>
		/// NONE, CRYSTAL and any unlisted value give an empty string.
		/// </summary>
		public static string GetKindLabel(KIND kind)
		{
			switch (kind) {
				case KIND.FIRE_PLACE:
					return "家具：暖炉";
				case KIND.BATH:
					return "家具：風呂";
				case KIND.BED:
					return "家具：ベッド";
				case KIND.SOFA:
					return "家具：ソファ";
				case KIND.CHAIR:
					return "家具：イス";
				case KIND.TABLE:
					return "家具：テーブル";
				case KIND.SHELF:
					return "家具：棚";
				case KIND.PARTITION:
					return "家具：フェンス";
				case KIND.MUSIC:
					return "家具：楽器";
				case KIND.OBJECT_ETC:
					return "家具：その他";
				case KIND.ITEM:
					return "小物";
				case KIND.RAG:
					return "ラグ";
				case KIND.CARPET_ETC:
					return "その他";
				case KIND.FLOOR:
					return "床";
				case KIND.WALL_PAPER:
					return "壁紙";
				case KIND.WINDOW:
					return "壁掛：窓";
				case KIND.WALL_ETC:
					return "壁掛：その他";
				case KIND.LIGHT:
					return "吊り：照明";
				case KIND.CEILING_ETC:
					return "吊り：その他";
				default:
					return string.Empty;
			}
		}

		/// <summary>
		/// True when at least one object that isn't a crystal and isn't flagged is_sold_always is
		/// available at App.Now.
		/// </summary>
		public static bool HasEventGardenShop() {
			return MasterVO.Instance.garden_object_masters.Exists (a => a.kind != (int)KIND.CRYSTAL && !a.is_sold_always && a.IsAvailable (App.Now));
		}
    }
}
