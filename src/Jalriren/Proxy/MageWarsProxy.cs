/*
 * Wraps the guardian and ranking requests for the mage wars mode. Most responses are turned back
 * into JSON text with ToJson and then deserialized into VOs with Unity's JsonUtility. SetUnits and
 * ReloadMageRanking write their results into App.core.playerVO. Surrender chains into
 * ReloadMageRanking so that the player's ranking and guardian state are refreshed after giving up.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.VO;
using Jalriren.Util;
using LitJson;
using Scenes.MageWars;
using UnityEngine;

namespace Jalriren.Proxy
{
	public class MageWarsProxy : BaseProxy
	{
		public void SetUnits(GuardianBaseVO guardianBase, Action callback) {
			JsonData param = new JsonData();
			param["offense_unit_id"] = guardianBase.offense_unit_id;
			param["defense_unit_id"] = guardianBase.defense_unit_id;
			param["magic_offense_unit_id"] = guardianBase.magic_offense_unit_id;
			param["magic_defense_unit_id"] = guardianBase.magic_defense_unit_id;
			param["attr1_resistance_unit_id"] = guardianBase.attr1_resistance_unit_id;
			param["attr10_resistance_unit_id"] = guardianBase.attr10_resistance_unit_id;
			param["attr11_resistance_unit_id"] = guardianBase.attr11_resistance_unit_id;
			param["attr12_resistance_unit_id"] = guardianBase.attr12_resistance_unit_id;
			param["attr20_resistance_unit_id"] = guardianBase.attr20_resistance_unit_id;
			param["attr21_resistance_unit_id"] = guardianBase.attr21_resistance_unit_id;
			// hp_unit_ids is a collection, so it is converted with ToJsonData. The other unit
			// fields are sent as single values.
			param["hp_unit_ids"] = guardianBase.hp_unit_ids.ToJsonData();
			loader.PostJSON("/api/guardians/set_units.json", param, (json) => {
				// The same guardianBase object passed in is stored on the player, but only after
				// the server accepts it.
				App.core.playerVO.guardian_base = guardianBase;
				callback();
			});
		}

		public void SampleTargets(Action<List<RankingVO>> callback)
		{
			loader.GetJSON("/api/guardians/sample_targets.json", null, (jsons) => {
				List<RankingVO> rankingVOs = new List<RankingVO>();
				foreach (JsonData json in jsons) {
					// MageWarsManager.isMonthly is read when the response arrives, not when the
					// request is sent, and it picks the "monthly" or "weekly" sub-object of each
					// element.
					JsonData target_json = (MageWarsManager.isMonthly) ? json["monthly"] : json["weekly"];
					RankingVO temp = JsonUtility.FromJson<RankingVO>(target_json.ToJson());
					rankingVOs.Add(temp);
				}
				callback(rankingVOs);
			});
		}

		public void History(bool isOffence, Action<List<GuardianBattleLogVO>> callback)
		{
			Param param = new Param();
			// kind is 1 for offence history and 2 otherwise.
			param["kind"] = (isOffence) ? 1 : 2;
			loader.GetJSON("/api/guardians/history.json", param, (jsons) => {
				List<GuardianBattleLogVO> apiResultVOs = new List<GuardianBattleLogVO>();
				foreach (JsonData json in jsons) {
					GuardianBattleLogVO temp = JsonUtility.FromJson<GuardianBattleLogVO>(json.ToJson());
					apiResultVOs.Add(temp);
				}
				callback(apiResultVOs);
			});
		}
		
		public void LoadMageWarsRanking(int force, bool isMonthly, int category, Action<List<RankingVO>> callback = null)
		{
			Param param = new Param();
			// kind is 2 for monthly rankings and 1 otherwise. force is sent as kind_code.
			param["kind"] = (isMonthly) ? 2 : 1;
			param["kind_code"] = force;
			param["category"] = category; // top-or-target
			loader.GetJSON("/api/rankings.json", param, (jsons) => {
				List<RankingVO> rankingVOs = new List<RankingVO>();
				// The ranking list is read from the "rankings" key, not from the root array.
				foreach (JsonData json in jsons["rankings"]) {
					rankingVOs.Add(JsonUtility.FromJson<RankingVO>(json.ToJson()));
				}
				if (callback != null) {
					callback(rankingVOs);
				}
			});
		}

		public void ReloadMageRanking(Action callback = null, AppLoader.MODAL_TYPE modal_type = AppLoader.MODAL_TYPE.NORMAL)
		{
			loader.GetJSON("/api/players/mage_ranking.json", null, (json) => {
				// mage_ranking is left unchanged when the key is null or absent.
				if (json["mage_battle_ranking_result"] != null) {
					App.core.playerVO.mage_ranking = JsonUtility.FromJson<MageBattleRankingsResultVO>(json["mage_battle_ranking_result"].ToJson());
				}
				if (json["battling_guardian"] != null) {
					App.core.playerVO.battling_guardian = JsonUtility.FromJson<GuardianVO>(json["battling_guardian"].ToJson());
				} else {
					App.core.playerVO.battling_guardian = new GuardianVO();
				}
				if (json["battle_possible_at"] != null) {
					App.core.playerVO.guardian_battle_possible_at = json["battle_possible_at"].ToString();
					// The raw time string is kept, and the date-time form is set to
					// DateTime.MaxValue.
					App.core.playerVO.guardian_battle_possible_at_as_date_time = DateTime.MaxValue;
				}
				if (callback != null) {
					callback();
				}
			}, null, throbber: modal_type);
		}

		public void Surrender(Action callback)
		{
			loader.GetJSON("/api/guardians/surrender.json", null, (json) => {
				// The caller's callback is forwarded to ReloadMageRanking, so it runs only after
				// the ranking reload finishes, with the default NORMAL modal type.
				ReloadMageRanking(callback);
			});
		}
	}
}
