/*
 * Posts unit actions to per-unit endpoints and mirrors the results locally. LevelUpWithMoney and
 * Present both pick a random kind 524 voice for the unit. When that voice has a label, its asset
 * bundle is loaded behind the connection modal before the callback runs. Otherwise the callback
 * gets the voice, possibly null, at once. The favorite calls set the favorited flag after success.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UniLinq;

using Jalriren.Extensions;
using Jalriren.Core;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	public class UnitProxy : BaseProxy
	{
		public UnitProxy ()
		{
		}

		/// <summary>
		/// アイドルのレベルをお金で強化する（育成所、秘階が対象）
		/// </summary>
		public void LevelUpWithMoney (UnitVO unitVO, int money, int afterLevel, Action<UnitVO, VoiceMasterVO> callback)
		{
			JsonData json = new JsonData ();
			json ["money"] = money;
			loader.PostJSON ("/api/units/" + unitVO.id + "/level_up_with_money.json", json, delegate(JsonData _json) {
				// Achievements from updated_achievements are applied first. The money spent, the
				// new level and the exp reset are then written locally from the arguments rather
				// than read from the response.
				App.proxy.achievementProxy.UpdateAchievement (_json, "updated_achievements");

				App.core.playerVO.money -= money;

				unitVO.job_level = afterLevel;
				unitVO.exp = 0;
				unitVO.ResetStatusVO ();

				VoiceMasterVO voice = null;
				// Candidates are kind 524 voice masters whose kind_code equals the unit_code. With
				// none, voice stays null.
				List<VoiceMasterVO> masters = MasterVO.Instance.voice_masters.Where (a => a.kind == 524 && a.kind_code == unitVO.unit_code).ToList ();
				if (masters.Count > 0) {
					voice = masters.Random ();
				}
				if ((voice != null) && (!string.IsNullOrEmpty (voice.label))) {
					// The callback and the modal hide run only once the voice's asset bundle has
					// loaded, so the caller gets the voice after its asset is available.
					SceneLoader.Instance.ShowHTTPConnectionModal ();
					SceneLoader.Instance.LoadAssetBundleAsync (voice.voice_path, delegate(UnityEngine.Object asset) {
						callback (unitVO, voice);
						SceneLoader.Instance.HideHTTPConnectionModal ();
					});
				} else {
					callback (unitVO, voice);
				}
			}, null, false, null, AppLoader.MODAL_TYPE.NORMAL);
		}

		/// <summary>
		/// 昇格させる
		/// </summary>
		public void Present (UnitVO unitVO, List<string> presentItemCodes, Action<VoiceMasterVO> callback)
		{
			// No body is sent. On success each present item code is reduced once, and one kind 20
			// item whose kind_code matches the unit_code is added.
			loader.PostJSON ("/api/units/" + unitVO.id + "/present.json", null, delegate(JsonData _json) {
				// アイテム減らす
				presentItemCodes.ForEach (itemCode => App.proxy.inventoryProxy.ReduceItem (itemCode));
				// ステッカー追加
				string sticker_code = MasterVO.Instance.item_masters.FirstOrDefault(a => a.kind == 20 && a.kind_code.ToString() == unitVO.unit_code).code;
				App.proxy.inventoryProxy.AddItemVO(sticker_code, 1);
				VoiceMasterVO voice = null;
				// Voice selection works the same way as in LevelUpWithMoney.
				List<VoiceMasterVO> masters = MasterVO.Instance.voice_masters.Where (a => a.kind == 524 && a.kind_code == unitVO.unit_code).ToList ();
				if (masters.Count > 0) {
					voice = masters.Random ();
				}
				if ((voice != null) && (!string.IsNullOrEmpty (voice.label))) {
					SceneLoader.Instance.ShowHTTPConnectionModal ();
					SceneLoader.Instance.LoadAssetBundleAsync (voice.voice_path, delegate(UnityEngine.Object asset) {
						callback (voice);
						SceneLoader.Instance.HideHTTPConnectionModal ();
					});
				} else {
					callback (voice);
				}
			}, null, false, null, AppLoader.MODAL_TYPE.NORMAL);
		}

		/// <summary>
		/// お気に入りにする
		/// </summary>
		public void SetFavorite (UnitVO unitVO, Action callback, AppLoader.ErrorCallback errorCallback = null)
		{
			JsonData json = new JsonData ();
			// An empty JSON object is posted. favorited changes only after success, and
			// errorCallback, if given, goes to the loader.
			loader.PostJSON ("/api/units/" + unitVO.id + "/favorite.json", json, (JsonData _json) => {
				unitVO.favorited = true;
				callback ();
			}, errorCallback, false, null, AppLoader.MODAL_TYPE.NORMAL);
		}

		/// <summary>
		/// お気に入り解除する
		/// </summary>
		public void SetUnFavorite (UnitVO unitVO, Action callback, AppLoader.ErrorCallback errorCallback = null)
		{
			JsonData json = new JsonData ();
			// Mirrors SetFavorite, clearing the flag instead.
			loader.PostJSON ("/api/units/" + unitVO.id + "/unfavorite.json", json, (JsonData _json) => {
				unitVO.favorited = false;
				callback ();
			}, errorCallback, false, null, AppLoader.MODAL_TYPE.NORMAL);
		}
	}
}
