/*
 * Wraps the tower endpoints: requests go through the inherited loader, and on success the player's
 * cached state is updated before the caller is notified. Tower responses all pass through the
 * private UpdateTowerVO, which keeps one entry per tower_code. Chest and revive results are
 * applied directly to the player and the given VOs.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UniLinq;
using UnityEngine;

using Jalriren.Extensions;
using Jalriren.Core;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	public class TowerProxy : BaseProxy
	{
		public TowerProxy ()
		{
		}

		public void EnterTower (string code, Action<TowerVO> callback)
		{
			// The cached tower is replaced before the callback runs, so the caller already sees
			// the updated list.
			loader.GetJson<TowerVO> ("/api/towers/" + code + ".json", null, (TowerVO towerVO) => {
				UpdateTowerVO (towerVO);
				callback (towerVO);
			}, null, null, AppLoader.MODAL_TYPE.NORMAL
			);
		}

		public void AttackWall (string step_code, List<int> ids, Action<TowerVO> callback)
		{
			Param param = new Param ();
			param ["step_code"] = step_code;
			param ["unit_ids"] = ids;
			// Sends the step code and chosen unit ids, then swaps in the tower the server returns.
			loader.PostJson<TowerVO> ("/api/towers/attack_wall.json", param, (TowerVO towerVO) => {
				UpdateTowerVO (towerVO);
				callback(towerVO);
			}, null, false, null, AppLoader.MODAL_TYPE.NORMAL
			);
		}

		public void OpenChest (int tower_chest_id, Action<List<ItemVO>> callback)
		{
			JsonData json = new JsonData();
			json ["tower_chest_id"] = tower_chest_id;
			loader.PostJSON ("/api/towers/open_chest.json", json, (JsonData _json) => {
				List<ItemVO> ret = new List<ItemVO>();
				// Every reward in the response array is added to the player, but only rewards
				// yielding a non-null ItemVO are returned, so the list can be shorter than the
				// response.
				for (int i = 0, len = _json.Count; i < len; i ++) {
					RewardItemVO rewardItemVO = JsonUtility.FromJson<RewardItemVO> (_json [i].ToJson ());
					ItemVO itemVO = rewardItemVO.GetItemVO();
					rewardItemVO.AddToPlayer();
					if (itemVO != null) {
						ret.Add ( itemVO );
					}
				}
				callback (ret);
			}, null, false, null, AppLoader.MODAL_TYPE.NORMAL
			);
		}

		public void ReviveUnit (TowerVO towerVO, List<TowerUnitVO> towerUnitVOs, Action callback)
		{
			Param param = new Param ();
			param ["tower_unit_id"] = towerUnitVOs.Select (a => a.id).ToList();
			// The units are revived and lastRevivedAt is set to App.Now only after the server
			// accepts. callback may be null.
			loader.PostJson<Nothing> ("/api/towers/revive_unit.json", param, (Nothing _) => {
				towerVO.lastRevivedAt = App.Now;
				towerUnitVOs.ForEach (towerUnitVO => towerUnitVO.Revive());
				if (callback != null) {
					callback();
				}
			}, null, false, null, AppLoader.MODAL_TYPE.NORMAL
			);
		}

		private void UpdateTowerVO (TowerVO towerVO)
		{
			// Matching is by tower_code. If the cached tower IsLatestThan the incoming one,
			// tutorial 116 is unlocked. The old entry is then removed and the new one appended at
			// the end.
			TowerVO currTowerVO = App.core.playerVO.towers.FirstOrDefault(a => (a.tower_code == towerVO.tower_code));
			if (currTowerVO != null) {
				if (currTowerVO.IsLatestThan(towerVO)) {
					App.core.playerVO.UnlockTutorial(116);
				}
				App.core.playerVO.towers.Remove(currTowerVO);
			}
			App.core.playerVO.towers.Add(towerVO);
		}

		public void UpdateTowerVO (string code)
		{
			loader.GetJson<TowerVO> ("/api/towers/" + code + ".json", null, (TowerVO towerVO) => {
				UpdateTowerVO (towerVO);
			}, null, null, AppLoader.MODAL_TYPE.NORMAL
			);
		}
	}
}
