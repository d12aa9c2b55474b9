/*
 * Sends weapon actions (equip, unequip, compose, favorite, expand storage, sell) to the server
 * through loader.PostJSON, then mirrors each result onto the cached player, weapon and unit
 * objects under App.core. Local objects change only inside the success callbacks. Units whose
 * equipment changes get ResetStatusVO so their status is rebuilt, and the caller's callback runs
 * after the local updates.
 */
using System.Collections.Generic;
using UniLinq;
using Jalriren.Core;
using Jalriren.Util;

namespace Jalriren.Proxy
{
	public class WeaponProxy : BaseProxy
	{
		public void Equip(
			// 装備する武器
			Jalriren.VO.WeaponVO newWeaponVO,
			// 現在装備してる武器
			Jalriren.VO.WeaponVO oldWeaponVO,
			// 装備先のキャラ
			Jalriren.VO.UnitVO unitVO,
			// 装備位置
			int position,
			// 成功処理
			System.Action callback)
		{
			// The body carries the target slot and unit; the server learns which weapon from the
			// URL.
			LitJson.JsonData param = new LitJson.JsonData ();
			param ["position"] = position;
			param ["unit_id"] = unitVO.id;

			loader.PostJSON ("/api/weapons/" + newWeaponVO.id + "/equip.json", param,
				(LitJson.JsonData json) => {
					App.proxy.achievementProxy.UpdateAchievement(json, "updated_achievements");

					// unequipした武器の装備していたキャラ
					if (0 < newWeaponVO.unit_id && newWeaponVO.unit_id != unitVO.id) {
					    // newWeaponVO.unit_id still holds the previous owner here because it is
					    // only overwritten below. A weapon moved from unit 7 to unit 3 resets unit
					    // 7; one already on unit 3, or on none (0), skips this.
					    var baseUnitVO = App.core.unitVOs.FirstOrDefault (a => a.id == newWeaponVO.unit_id);
						if (baseUnitVO != null) {
							baseUnitVO.ResetStatusVO ();
						}
					}
					// 付け替え場合、current_weaponを外す
					if (oldWeaponVO != null) {
						// The old weapon's owner is looked up before its unit_id is zeroed two
						// steps later, and that order is what lets the right unit be reset.
						var otherUnitVO = App.core.unitVOs.FirstOrDefault (a => a.id == oldWeaponVO.unit_id);
						if (otherUnitVO != null) {
							otherUnitVO.ResetStatusVO ();
						}
						oldWeaponVO.unit_id = 0;
						oldWeaponVO.position = 0;
					}
					unitVO.ResetStatusVO ();
                    newWeaponVO.unit_id = unitVO.id;
                    newWeaponVO.position = position;
                    if( callback != null ){
                        callback();
                    }
				});
		}

		public void UnEquip(
			Jalriren.VO.WeaponVO weaponVO,
			Jalriren.VO.UnitVO unitVO,
			int position,
			System.Action callback)
		{
			LitJson.JsonData param = new LitJson.JsonData ();
			param ["position"] = position;
			param ["unit_id"] = unitVO.id;

			loader.PostJSON ("/api/weapons/" + weaponVO.id + "/unequip.json", param,
				(LitJson.JsonData json) => {
					(unitVO as Jalriren.VO.UnitVO).ResetStatusVO();
					// 0 means no owner, the same value the 0 < unit_id tests in Equip and
					// SellWeapons treat as unequipped.
					weaponVO.unit_id = 0;
					weaponVO.position = 0;
                    if( callback != null ){
                        callback();
                    }
				});
		}
		
		public void Compose(Jalriren.VO.WeaponVO weaponVO, List<Jalriren.VO.WeaponVO> materialWeaponVOs, System.Action<Jalriren.VO.WeaponVO> callback)
		{
			LitJson.JsonData param = new LitJson.JsonData ();
			param ["weapon_ids"] = new LitJson.JsonData();
			// weapon_ids becomes a JSON array of the material weapon ids, e.g. [12, 15].
			materialWeaponVOs.Select (a => a.id).ForEach (a => param ["weapon_ids"].Add (a));
			
			loader.PostJSON ("/api/weapons/" + weaponVO.id + "/compose.json", param,
				(LitJson.JsonData json) => {
					App.proxy.achievementProxy.UpdateAchievement(json, "updated_achievements");
					
					// The server's resulting weapon is parsed into a new WeaponVO, which replaces
					// the base and all materials in the player's list.
					var newWeapon = UnityEngine.JsonUtility.FromJson<Jalriren.VO.WeaponVO>(json["weapon"].ToJson());
					App.core.playerVO.weapons.Remove (weaponVO);
					materialWeaponVOs.ForEach (a => App.core.playerVO.weapons.Remove (a));
					// If the result is equipped, its unit's status is rebuilt.
					var unitVO = App.core.unitVOs.FirstOrDefault (a => a.id == newWeapon.unit_id);
					if (unitVO != null) {
						unitVO.ResetStatusVO ();
					}
					App.core.playerVO.weapons.Add(newWeapon);

					if( callback != null ){
						callback(newWeapon);
					}
				});
		}
		
		public void Favorite(Jalriren.VO.WeaponVO weaponVO, System.Action callback)
		{
			loader.PostJSON ("/api/weapons/" + weaponVO.id + "/favorite.json", null,
				(LitJson.JsonData json) => {
					weaponVO.favorited = true;
                    if( callback != null ){
                        callback();
                    }
				});
		}
		
		public void UnFavorite(Jalriren.VO.WeaponVO weaponVO, System.Action callback)
		{
			loader.PostJSON ("/api/weapons/" + weaponVO.id + "/unfavorite.json", null,
				(LitJson.JsonData json) => {
					weaponVO.favorited = false;
                    if( callback != null ){
                        callback();
                    }
				});
		}
		
		public void Expand(System.Action callback)
		{
			loader.PostJSON ("/api/weapons/expand.json", null,
				(LitJson.JsonData json) => {
					// Capacity grows by the server-configured step, and the cost is deducted
					// locally from the item whose master kind is POWER.
					App.core.playerVO.max_weapon_count += App.core.gameInfoVO.weapon_count_to_be_expanded;
					
					string code = Jalriren.VO.MasterVO.Instance.item_masters.FirstOrDefault(a=>a.kind == (int)Jalriren.VO.ItemMasterVO.ITEM_KIND.POWER).code;
					App.proxy.inventoryProxy.ReduceItem(code, App.core.gameInfoVO.point_to_expand_weapon_count);

					if( callback != null ){
						callback();
					}
				});
		}
		
		public void SellWeapons(List<int> target_weapon_ids, System.Action callback, AppLoader.ErrorCallback errorCallBack=null)
		{
			LitJson.JsonData param = new LitJson.JsonData();
			
			param["ids"] = target_weapon_ids.ToJsonData();

			// Weapons and their owners are captured before the request because the success path
			// removes the weapons from the list. Example: selling ids [4, 9] with weapon 9 on unit
			// 2 gives unitIds [2].
			var weapons = App.core.playerVO.weapons.Where(a => target_weapon_ids.Contains(a.id)).ToList();
			List<int> unitIds = weapons.Where(a => 0 < a.unit_id).Select(a => a.unit_id).ToList();
			
			loader.PostJSON("/api/weapons/sell.json", param, (json) =>
			{
				App.core.unitVOs.Where(a => unitIds.Contains(a.id)).ForEach(a=>a.ResetStatusVO());
				
				// The payout is the sum of each sold weapon's selling_item_num, e.g. 30 + 50 = 80,
				// credited under SELL_CURRENCY_CODE.
				App.proxy.inventoryProxy.AddItemVO(Jalriren.VO.WeaponVO.SELL_CURRENCY_CODE, weapons.Sum(a=>a.master.selling_item_num));

				App.core.playerVO.weapons.RemoveAll(a => target_weapon_ids.Contains(a.id));

				callback();
			},errorCallBack);
		}
	}
}
