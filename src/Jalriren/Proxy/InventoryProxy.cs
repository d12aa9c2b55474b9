/*
 * Keeps the player's item list in App.core.items and the currency-like counters on
 * App.core.playerVO in step with the server and with local gains and spends. LoadInventory fetches
 * the full list and hands it to UpdateItemVOs, which replaces the local list's contents.
 * AddItemVOs and ReduceItem adjust counts locally without a request. Items whose master kind is a
 * currency change playerVO fields, and other items change entries keyed by item_code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using LitJson;

namespace Jalriren.Proxy
{
	/// <summary>
	/// 所持品proxy
	/// </summary>
	public class InventoryProxy : BaseProxy {

		/// <summary>
		/// 未所持／所持品の読み込み
		/// </summary>
		/// <param name="callback">Callback.</param>
		public void LoadInventory(Action callback){
			loader.GetJSON("/api/inventories.json", null, (json) => {
				UpdateItemVOs(json);
				callback ();
			});
		}

		/// <summary>
		/// Syncs the list in two passes. The first pass replaces each item that has a matching
		/// code, in place, and appends new codes. The second pass drops local codes absent from the
		/// response. Example: local [A,B] and server [B,C] give [A,B',C], then [B',C]. An empty
		/// response clears the list.
		/// </summary>
		public void UpdateItemVOs(JsonData json) {
			List<ItemVO> reloadItems = new List<ItemVO> ();

			for (int i = 0; i < json.Count; ++ i) {
				ItemVO item = BuildItemVO (json [i]);
				reloadItems.Add (item);

				bool isUpdated = false;
				for (int j = 0; j < App.core.items.Count; ++ j) {
					ItemVO itr = App.core.items [j];
					if (itr.item_code == item.item_code) {
						App.core.items [j] = item;
						isUpdated = true;
						break;
					}
				}

				if (!isUpdated) {
					App.core.items.Add (item);
				}
			}

			// The loop walks backward so that RemoveAt does not shift entries that are still to be
			// checked.
			for (int i = App.core.items.Count - 1; i >= 0; --i) {
				ItemVO vo = App.core.items [i];
				if (reloadItems.Find (x => x.item_code == vo.item_code) == null) {
					App.core.items.RemoveAt (i);
				}
			}
		}

		public void AddItemVO(string item_code, int num) {
			List<ItemVO> items = new List<ItemVO>();
			ItemVO item = new ItemVO ();
			item.item_code = item_code;
			item.num = num;
			items.Add (item);
			AddItemVOs (items);
		}

		public void AddItemVOs(List<ItemVO> itemVOs) {

			foreach( ItemVO itemVO in itemVOs ) {
				// Normalize is called only after changes to money and ap.
				if (itemVO.master.kind == (int)ItemMasterVO.ITEM_KIND.MONEY) { // rupi
					App.core.playerVO.money += itemVO.num;
					App.core.playerVO.Normalize();
				}
				else if (itemVO.master.kind == (int)ItemMasterVO.ITEM_KIND.PLAYER_EXP) { // rank exp
					App.core.playerVO.rank_exp += itemVO.num;
				}
				else if (itemVO.master.kind == 60) { // ClanPoint
					App.core.playerVO.clan_point += itemVO.num;
				}
				else if (itemVO.master.kind == 61) { // ContributionClanPoint
					App.core.playerVO.clan_contribution_point += itemVO.num;
				}
				else if (itemVO.master.kind == (int)ItemMasterVO.ITEM_KIND.POWER) { // free spirit
					App.core.playerVO.power += itemVO.num;
				}
				else if (itemVO.master.kind == (int)ItemMasterVO.ITEM_KIND.PAID_POWER) { // paid spirit
					App.core.playerVO.paid_power += itemVO.num;
				}
				else if (itemVO.master.kind == (int)ItemMasterVO.ITEM_KIND.AP) { // ap: legacy moonstone
					App.core.playerVO.ap += itemVO.num;
					App.core.playerVO.Normalize();
				}
				else if (App.core.items.Exists( (vo) => { return (vo.item_code == itemVO.item_code ); } )) {
					App.core.items.Where ((vo) => {
						return vo.item_code == itemVO.item_code;
					}).FirstOrDefault ().num += itemVO.num;
				} else {
					ItemVO added = new ItemVO ();
					added.copyFrom (itemVO);
					App.core.items.Add (added);
				}
				
			} // foreach
		}

		public void ReduceItem(string item_code, int num = 1) {

			// The dictionary indexer throws when item_code has no master entry.
			ItemMasterVO itemMasterVO = MasterVO.Instance.ItemMasterDic [item_code];

			if (itemMasterVO.kind == 6) { // rupi
				App.core.playerVO.money -= num;
				App.core.playerVO.Normalize();
			}
			else if (itemMasterVO.kind == 3) { // free spirit
				App.core.playerVO.power -= num;
			}
			else if (itemMasterVO.kind == 60) { // reputation
				App.core.playerVO.clan_point -= num;
			}
			else if (itemMasterVO.kind == 61) { // honor point
				App.core.playerVO.clan_contribution_point -= num;
			}
			else if (itemMasterVO.kind == 10) { // paid spirit
				App.core.playerVO.paid_power -= num;
			}
			else if (itemMasterVO.kind == 4) { // ap: legacy moonstone
				App.core.playerVO.ap -= num;
				App.core.playerVO.Normalize();
			}

			// The item list is decremented for every kind, currency kinds included, whenever an
			// entry with this code exists.
			ItemVO existing = App.core.items.Where ((vo) => {
				return vo.item_code == item_code;
			}).FirstOrDefault ();

			if (existing != null) {
				existing.num -= num;
			}
		}

		/// <summary>
		/// Returns the num of the first entry with this code, or 0 when the player has none.
		/// </summary>
		public static int GetItemTotalNum( string code ){
			ItemVO vo = App.core.items.Where ((v) => {
				return v.item_code == code;
			}).FirstOrDefault ();

			if( vo != null ){
				return vo.num;
			}
			return 0;
		}
	}
}
