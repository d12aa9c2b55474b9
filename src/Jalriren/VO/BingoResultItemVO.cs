/*
 * Holds one reward entry from a bingo result.
 */
using UnityEngine;
using LitJson;

namespace Jalriren.VO
{
	public class BingoResultItemVO
	{
		public string item_code; 		// アイテムコード
		public int amount;
		public bool all_completed_reward;
		
		/// <summary>
		/// Looks up the item master on every access; throws KeyNotFoundException for an unknown
		/// item_code.
		/// </summary>
		public ItemMasterVO itemMaster {
			get {
				return MasterVO.Instance.ItemMasterDic [this.item_code];
			}
		}

	}
}
