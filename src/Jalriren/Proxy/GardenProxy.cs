/*
 * Sends the player's garden layout, purchases and expansions to the server and fetches gardens,
 * another player's garden and garden AP. Each public method builds its request, posts or gets it
 * through the inherited loader, and does its local updates only in the success handler. Those
 * updates touch shared state: App.core.gardenVOs, App.core.playerVO.ap, inventory counts through
 * App.proxy.inventoryProxy, and the garden's own OnObjectChanged notification. The two private
 * builders turn a garden's objects and units into JSON arrays, and Save and ExpandCost both use
 * them.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.VO;
using LitJson;
using Jalriren.Util;
using System.Linq;

namespace Jalriren.Proxy
{
	public class GardenProxy : BaseProxy
	{

		public GardenProxy ()
		{
		}

		public void Load(Action<int> callback){
			// The response is decoded as a GardenResultVO, but the numbering below walks
			// App.core.gardenVOs rather than the decoded result, and only the ap value of the
			// result reaches the caller.
			loader.GetJson<GardenResultVO>("/api/gardens.json", null, new AppLoader.CallbackMsgPack<GardenResultVO>((GardenResultVO gardenResultVO) => {
				App.core.gardenVOs.ForEach (gardenVO => {
					// The counter is declared inside the per-garden lambda, so numbering restarts
					// for each garden: a garden with three objects gets 1, 2, 3, and the next
					// garden starts again at 1.
					int index = 1;
					gardenVO.objects.ForEach(a => a.index = index++);
				});

				callback(gardenResultVO.ap);
			}), null, null, AppLoader.MODAL_TYPE.TIPS);
		}

		public void Save(GardenVO gardenVO, Action callback = null, AppLoader.MODAL_TYPE modalType = AppLoader.MODAL_TYPE.NORMAL){
			JsonData param = new JsonData ();
			param ["garden_id"] = gardenVO.id;
			// The whole object and unit lists are sent on every save, so the server receives the
			// full current layout. Local index values are not part of it.
			param ["garden_objects"] = BuildGardenObjectVOsParams (gardenVO).ToJsonData ();
			param ["garden_units"] = BuildGardenUnitVOsParams (gardenVO).ToJsonData ();

			loader.PostJSON ("/api/gardens.json", param, json => {
				// OnObjectChanged runs only after the server accepts the save. The optional
				// callback runs after it, so listeners see the change first.
				gardenVO.OnObjectChanged();
				if(callback != null) callback();
			}, null, false, null , modalType);
		}

		public void ExpandCost(GardenVO gardenVO, int count, Action callback = null){
			JsonData param = new JsonData ();
			param ["garden_id"] = gardenVO.id;
			param ["count"] = count;
			param ["garden_units"] = BuildGardenUnitVOsParams (gardenVO).ToJsonData ();

			// The lookup takes the first item master whose kind is 8 and runs before the request
			// is sent. It must find an entry, because the success handler reads its code.
			var reuireItemMaster = MasterVO.Instance.item_masters.FirstOrDefault (a => a.kind == 8);

			loader.PostJSON ("/api/gardens/expand_cost.json", param, json => {
				App.proxy.inventoryProxy.ReduceItem(reuireItemMaster.code, count);
				// The item count and max_cost both move by count. For example, max_cost 10 and
				// count 3 become 13, and 3 of that item are removed.
				gardenVO.max_cost += count;
				if(callback != null) callback();
			});
		}

		public void ReceiveGardenAp(Action callback){
			// The callback is invoked without a null check, so callers must pass one. The player's
			// ap is replaced by the server's value, not incremented.
			loader.PostJSON ("/api/gardens/receive_garden_ap.json", null, json => {
				App.core.playerVO.ap = (int)json["ap"];
				callback();
			});
		}

		public void LoadOtherGardenInfo(int player_id = -1, Action<List<GardenObjectVO>, List<UnitVO>, PlayerVOBase> callback = null){

			var param = new Param ();
			// player_id is sent as given, including the default -1.
			param ["player_id"] = player_id;

			// Units, garden objects and the player are built from separate keys of one response,
			// and the three results are handed to the callback together.
			loader.GetJSON ("/api/gardens/other_garden_info.json", param, json => {
				var unit_json = json ["units"];

				List<UnitVO> unitVOs = new List<UnitVO> ();
				for (int i = 0; i < unit_json.Count; i++) {
					unitVOs.Add (BuildOrUpdateUnitVO (unit_json [i]));
				}

				List<GardenObjectVO> gardenObjectVOs = BuildVOs<GardenObjectVO> (json ["garden_objects"]);

				PlayerVOBase playerVOBase = BuildPlayerVOBase (json ["player"]);

				if(callback != null) callback(gardenObjectVOs, unitVOs, playerVOBase);
			});
		}

		public void Buy(GardenObjectMasterVO gardenObjectMasterVO, int quantity, Action callback = null){
			JsonData param = new JsonData ();
			param ["garden_object_code"] = gardenObjectMasterVO.code;
			param ["quantity"] = quantity;

			loader.PostJSON ("/api/gardens/buy.json", param, json => {
				ItemMasterVO currencyItemMasterVO = MasterVO.Instance.ItemMasterDic[gardenObjectMasterVO.currency_item_code];
				// Cost is price times quantity: a price of 50 and quantity 3 deduct 150 of the
				// currency item. The indexer throws KeyNotFoundException if the currency code is
				// missing from ItemMasterDic.
				App.proxy.inventoryProxy.ReduceItem(currencyItemMasterVO.code, gardenObjectMasterVO.price * quantity);
				App.proxy.inventoryProxy.AddItemVO(gardenObjectMasterVO.itemMasterVO.code, quantity);

				if(callback != null) callback();
			});
		}

		public void BuyAndPut(GardenVO gardenVO, GardenObjectVO gardenObjectVO, Action callback = null){
			JsonData param = new JsonData ();
			param ["garden_id"] = gardenVO.id;
			param ["garden_object"] = new JsonData();
			param ["garden_object"] ["garden_object_code"] = gardenObjectVO.garden_object_code;
			param ["garden_object"] ["inversed"] = gardenObjectVO.inversed;
			param ["garden_object"] ["position_x"] = gardenObjectVO.position_x;
			param ["garden_object"] ["position_y"] = gardenObjectVO.position_y;
			param ["garden_object"] ["position_z"] = gardenObjectVO.position_z;

			loader.PostJSON ("/api/gardens/buy_and_put.json", param, json => {
				// One object is bought, so exactly one unit of price is deducted and one item of
				// the object's item_code is added.
				gardenVO.OnObjectChanged();

				ItemMasterVO currencyItemMasterVO = MasterVO.Instance.ItemMasterDic[gardenObjectVO.masterVO.currency_item_code];
				App.proxy.inventoryProxy.ReduceItem(currencyItemMasterVO.code, gardenObjectVO.masterVO.price);
				App.proxy.inventoryProxy.AddItemVO(gardenObjectVO.item_code, 1);

				if(callback != null) callback();
			});
		}

		/// <summary>
		/// Produces one JSON entry per garden object in list order. An empty objects list yields an
		/// empty array.
		/// </summary>
		List<JsonData> BuildGardenObjectVOsParams(GardenVO gardenVO){
			List<JsonData> result = new List<JsonData> ();
			foreach (var item in gardenVO.objects) {
				JsonData data = new JsonData ();
				data ["garden_object_code"] = item.garden_object_code;
				data ["inversed"] = item.inversed;
				data ["position_x"] = item.position_x;
				data ["position_y"] = item.position_y;
				data ["position_z"] = item.position_z;
				result.Add (data);
			}
			return result;
		}

		/// <summary>
		/// Only each unit's unit_id is sent; other unit fields stay local.
		/// </summary>
		List<JsonData> BuildGardenUnitVOsParams(GardenVO gardenVO){
			List<JsonData> result = new List<JsonData> ();
			foreach (var item in gardenVO.units) {
				JsonData data = new JsonData ();
				data ["unit_id"] = item.unit_id;
				result.Add (data);
			}
			return result;
		}

	}
}
