/*
 * Talks to the gacha API: it loads step rate tables, refreshes the player's gacha list, and
 * performs single, five, ten and selected draws. Every draw posts the gacha code and updates
 * achievements from the response. It then deserializes the result, clears rewards whose codes are
 * not in master data, deducts the draw price from the local inventory and adds the remaining
 * rewards to local player state before calling back. Cleaning must come before adding, because
 * AddGachaResult reads codes that DisposeNotInitDataVO has checked. All lookups go through
 * MasterVO, so master data must be loaded first.
 */
using Jalriren.Core;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using Jalriren.Util;
using Jalriren.VO;
using Jalriren.SceneController;

namespace Jalriren.Proxy
{
	public class GachaProxy : BaseProxy
	{
		/// <summary>
		/// ガチャのステップ提供割合の情報を取得する
		/// </summary>
		/// <param name="gachaCode"></param>
		/// <param name="callback"></param>
		public void LoadGachaStepMasters(int gachaCode, Action<Dictionary<int, GachaStepMasterVO>> callback) 
		{
			// The response is an array of steps, each with a nested gacha_item_masters array that
			// is copied into its own list.
			loader.GetJSON(string.Format("/api/gachas/{0}.json", gachaCode), null, (JsonData json) => {

				Dictionary<int, GachaStepMasterVO> gachaStepMasterVOs = new Dictionary<int, GachaStepMasterVO> ();

				for (int i = 0; i < json.Count; ++i) {
					JsonData stepJson = json [i];
					GachaStepMasterVO stepMasterVO = new GachaStepMasterVO ();
					json2vo (stepMasterVO, stepJson);

					stepMasterVO.gacha_item_masters = new List<GachaItemMasterVO> ();
					for (int j = 0; j < stepJson ["gacha_item_masters"].Count; ++j) {
						GachaItemMasterVO gachaItemMasterVO = new GachaItemMasterVO ();
						json2vo (gachaItemMasterVO, stepJson ["gacha_item_masters"] [j]);
						stepMasterVO.gacha_item_masters.Add (gachaItemMasterVO);
					}
					// Steps are keyed by step_count; Dictionary.Add throws on a repeated key, so
					// step_count must be unique within the response.
					gachaStepMasterVOs.Add (stepMasterVO.step_count, stepMasterVO);

					Debug.Log (stepMasterVO.gacha_code);
				}

				if (callback != null) {
					callback (gachaStepMasterVOs);
				}
			});
		}

		/// <summary>
		/// プレイヤーの保有ガチャのデータ
		/// </summary>
		/// <param name="callback"></param>
		public void UpdateGachaInfos(Action callback) 
		{
			loader.GetJSON("/api/gachas/update_gacha_infos.json", null, (JsonData json) => {

				// The player's gacha list is cleared and rebuilt entirely from the response, in
				// response order.
				App.core.playerVO.gachas.Clear ();
				for (int i = 0; i < json.Count; ++i) {
					GachaVO gachaVO = BuildGachaVO (json [i]);
					App.core.playerVO.gachas.Add (gachaVO);
				}
                
                Debug.Log(App.core.playerVO.gachas.Count);
                
				// Called without a null check, so callback must not be null.
				callback ();
			}, null, null, AppLoader.MODAL_TYPE.TIPS);
		}

		/// <summary>
		/// ガチャを引く
		/// </summary>
		/// <param name="gachaCode"></param>
		/// <param name="callback"></param>
		public void Gacha(int gachaCode, Action<GachaResultVO> callback) 
		{
			var request = new JsonData();
			request["gacha_code"] = gachaCode;
			loader.PostJSON("/api/gachas.json", request, (JsonData json) => {
				App.proxy.achievementProxy.UpdateAchievement(json, "updated_achievements");
				// The result is deserialized from the JSON text with JsonUtility. Stories are then
				// attached from the raw JSON, because they are parsed through the story proxy
				// rather than by JsonUtility.
				GachaResultVO gachaResultVO = JsonUtility.FromJson<GachaResultVO>(json.ToJson());
				ParseStoryVO(json, gachaResultVO);
				DisposeNotInitDataVO(gachaResultVO.items);

				// Deducts the price of one draw locally; the ten and five draws pass 10 and 5.
				ReduceItem(gachaCode, 1);
				AddGachaResult(gachaResultVO.items);

				//ストッパー解除ユニットの解析
				if (gachaResultVO.stopper_items != null) {
					// Each stopper item goes through the same cleaning on its own, wrapped in a
					// one-element list, but is not added to player state here.
					foreach (var value in gachaResultVO.stopper_items) {
						List<GachaResultRewardVO> tmpReward = new List<GachaResultRewardVO>();
						tmpReward.Add(value);
						DisposeNotInitDataVO(tmpReward);
					}
				}

				if (callback != null)
					callback(gachaResultVO);
			}, null, false);
		}

		/// <summary>
		/// 10連ガチャを引く
		/// </summary>
		/// <param name="gachaCode"></param>
		/// <param name="callback"></param>
		public void GachaTenShot(int gachaCode, Action<GachaResultVO> callback) 
		{
			var request = new JsonData();
			request["gacha_code"] = gachaCode;
			loader.PostJSON("/api/gachas/ten_shot.json", request, (JsonData json) => {
				App.proxy.achievementProxy.UpdateAchievement(json, "updated_achievements");
				GachaResultVO gachaResultVO = JsonUtility.FromJson<GachaResultVO>(json.ToJson());
				ParseStoryVO(json, gachaResultVO);
				DisposeNotInitDataVO(gachaResultVO.items);

				// Ten draws cost ten times the price, so a price of 300 takes 3000 of the currency
				// item.
				ReduceItem(gachaCode, 10);
				AddGachaResult(gachaResultVO.items);

				//ストッパー解除ユニットの解析
				if (gachaResultVO.stopper_items != null) {
					foreach (var value in gachaResultVO.stopper_items) {
						List<GachaResultRewardVO> tmpReward = new List<GachaResultRewardVO>();
						tmpReward.Add(value);
						DisposeNotInitDataVO(tmpReward);
					}
				}

				if (callback != null)
					callback(gachaResultVO);
			}, null, false);
		}

        /// <summary>
        /// 遊園地ガチャ用5連ガチャを引く
        /// </summary>
        /// <param name="gachaCode"></param>
        /// <param name="callback"></param>
        public void GachaFiveShot(int gachaCode, Action<GachaResultVO> callback)
        {
            var request = new JsonData();
            request["gacha_code"] = gachaCode;
            loader.PostJSON("/api/gachas/five_shot.json", request, (JsonData json) => {
                App.proxy.achievementProxy.UpdateAchievement(json, "updated_achievements");
                GachaResultVO gachaResultVO = JsonUtility.FromJson<GachaResultVO>(json.ToJson());
                ParseStoryVO(json, gachaResultVO);
                DisposeNotInitDataVO(gachaResultVO.items);

                // Five draws cost five times the price.
                ReduceItem(gachaCode, 5);
                AddGachaResult(gachaResultVO.items);

                //ストッパー解除ユニットの解析
                if (gachaResultVO.stopper_items != null)
                {
                    foreach (var value in gachaResultVO.stopper_items)
                    {
                        List<GachaResultRewardVO> tmpReward = new List<GachaResultRewardVO>();
                        tmpReward.Add(value);
                        DisposeNotInitDataVO(tmpReward);
                    }
                }

                if (callback != null)
                    callback(gachaResultVO);
            }, null, false);
        }

        /// <summary>
        /// ピックアップガチャ用1連〜3連ガチャを引く
		/// </summary>
		/// <param name="gachaCode"></param>　引くガチャのコード
		/// <param name="itemCodes"></param>　特定ユニットおよび欠片の設定（３種類以下）
		/// <param name="callback"></param>
		public void GachaSelect(int gachaCode, List<string> itemCodes, Action<GachaResultVO> callback) 
		{
			var request = new JsonData();
			request["gacha_code"] = gachaCode;
			// The chosen item codes are sent as a JSON array next to the gacha code.
			request["item_codes"] = itemCodes.ToJsonData();
			loader.PostJSON("/api/gachas/select.json", request, (JsonData json) => {
				App.proxy.achievementProxy.UpdateAchievement(json, "updated_achievements");
				GachaResultVO gachaResultVO = JsonUtility.FromJson<GachaResultVO>(json.ToJson());
				DisposeNotInitDataVO(gachaResultVO.items);

				// Charged as a single draw, the same as Gacha.
				ReduceItem(gachaCode, 1);
				AddGachaResult(gachaResultVO.items);

				//ストッパー解除ユニットの解析
				if (gachaResultVO.stopper_items != null) {
					foreach (var value in gachaResultVO.stopper_items) {
						List<GachaResultRewardVO> tmpReward = new List<GachaResultRewardVO>();
						tmpReward.Add(value);
						DisposeNotInitDataVO(tmpReward);
					}
				}

				if (callback != null)
					callback(gachaResultVO);
			}, null, false);
		}

		//不正なデータの処理をする
		private void DisposeNotInitDataVO(List<GachaResultRewardVO> rewardVOs) {
			// Cleans rewards in place: a reward keeps only the parts whose code exists in the
			// matching master table.
			foreach (var reward in rewardVOs) {
				// The item is nulled when it is absent, its code is empty, or the code is missing
				// from ItemMasterDic.
				if (reward.item == null || string.IsNullOrEmpty (reward.item.item_code) || !MasterVO.Instance.ItemMasterDic.ContainsKey (reward.item.item_code)) {
					reward.item = null;
				}
				
				if (reward.unit != null) {
					// A unit is checked only when present; an empty or unknown unit code clears
					// it.
					if (string.IsNullOrEmpty (reward.unit.unit_code) || !MasterVO.Instance.UnitMasterDic.ContainsKey (reward.unit.unit_code)) {
						reward.unit = null;
					}
				}

				if (reward.weapon != null){
					// Weapon codes are strings but the weapon master is keyed by int, so the code
					// is parsed; int.Parse throws on a non-numeric code.
					if (string.IsNullOrEmpty (reward.weapon.weapon_code) || !MasterVO.Instance.WeaponMasterDic.ContainsKey (int.Parse(reward.weapon.weapon_code))) {
						reward.weapon = null;
					}
				}
			}
		}
		
		// アイテムの減少
		private void ReduceItem(int gachaCode, int count)
		{
            // The indexer throws if the gacha code is not in master data.
            GachaMasterVO gacha = MasterVO.Instance.GachaMasterDic[gachaCode];
			// A price of 50 with count 10, for example, needs 500 of currency_item_code.
			int need_count = gacha.price * count;
			string item_code = gacha.currency_item_code;

			//ガチャを引いた時の通貨によっては追跡する
			if (MasterVO.Instance.ItemMasterDic[item_code].kind == (int)ItemMasterVO.ITEM_KIND.POWER ||
			   MasterVO.Instance.ItemMasterDic[item_code].kind == (int)ItemMasterVO.ITEM_KIND.PAID_POWER) 
			{
				// Spending is reported to the tracking manager only when the currency is a POWER
				// or PAID_POWER kind item.
				AppsFlyerManager.Instance.trackSpentingPower(AppsFlyerManager.SpentPowerType.Gacha,need_count);
			}
			// The inventory is reduced whichever currency is used.
			App.proxy.inventoryProxy.ReduceItem(item_code, need_count);
		}

        //　ガチャ結果を保存する
		private void AddGachaResult(List<GachaResultRewardVO> rewardVOs) {
			foreach (var rewardVO in rewardVOs) {
				if (rewardVO.item != null) {
					// Items go to the inventory by code and reward quantity.
					App.proxy.inventoryProxy.AddItemVO (rewardVO.item.item_code, rewardVO.quantity);
				}
				
				if (rewardVO.unit != null) {
					// Ownership is matched on the unit master code, not on the unit instance.
					var unit = App.core.unitVOs.Find(a => a.unitMaster.code == rewardVO.unit.unitMaster.code);
					if(unit == null){
						// A newly owned unit gets its weapon slot count from the grade master for
						// its enhancement level before it is added.
						rewardVO.unit.max_weapon_count = MasterVO.Instance.EnhancementGradeMasterDic[rewardVO.unit.enhancement_level].max_weapon_count;
						App.core.unitVOs.Add (rewardVO.unit);
        				// Each initial active ability code replaces the unit's ability in the same
        				// group; groups the unit lacks are skipped.
        				foreach (var activeAbilityCode in rewardVO.unit.unitMaster.initial_active_ability_codes) {
        					var activeAbilityMasterVO = MasterVO.Instance.ActiveAbilityMasterDic [activeAbilityCode];
        					var groupCode = activeAbilityMasterVO.group_code;
        					var activeAbilityVO = rewardVO.unit.GetActiveAbilityVO (groupCode);
        
        					if (activeAbilityVO != null) {
        						activeAbilityVO.UpdateCode (activeAbilityCode);
        					}
        				}
						
					}else{
						// An owned unit is not added again; only its empty flag is cleared.
						unit.empty_flg = false;
					}
				}

				// Weapons with id 0 are not added to the player's weapons.
				if (rewardVO.weapon != null && rewardVO.weapon.id != 0) {
					App.core.playerVO.weapons.Add (rewardVO.weapon);
				}
			}
		}
		
		private void ParseStoryVO (JsonData json, GachaResultVO gachaResultVO) {
			//ストーリーデータのパース
			List<StoryVO> storyVOs = new List<StoryVO> ();
			
			// Adds one entry per raw JSON item, null where there is no story, so the indexes match
			// gachaResultVO.items.
			foreach (JsonData item in json["items"]) {
				if(item.Keys.Contains("story") && item["story"] != null){
					storyVOs.Add (App.proxy.storyProxy.UpdateStoryScenes (item ["story"]));
				}else{
					storyVOs.Add ((StoryVO)null);
				}
			}
			
			// Assigns by index, so the raw items and the deserialized items must be in the same
			// order.
			for (int i = 0; i < gachaResultVO.items.Count; ++i) {
				gachaResultVO.items[i].story = storyVOs [i];
			}
		}
	}
}
