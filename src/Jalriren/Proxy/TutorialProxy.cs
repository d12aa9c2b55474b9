/*
 * Fetches tutorial data and applies its side effects to the player. The first Show overload
 * unlocks the kind locally and requests it with no modal. The second, on success, clears isFirst
 * for kind 202, unlocks the kind and grants the bundled items. It then builds a TutorialVO from
 * the tutorial_masters array.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

using Jalriren.Core;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	public class TutorialProxy : BaseProxy
	{
		public TutorialProxy ()
		{
		}

		/// <summary>
		/// 指定チュートリアルを取得するだけ
		/// </summary>
		public void Show (int kind, Action callBack = null)
		{
			// The unlock happens before the request, so it stands even if the request fails. The
			// response body is ignored.
			App.core.playerVO.UnlockTutorial(kind);
			loader.GetJSON ("/api/tutorials/" + kind + ".json", null, (json) => {
				if (callBack != null) {
					callBack ();
				}
			}, null, null, AppLoader.MODAL_TYPE.NONE);
		}

		/// <summary>
		/// チュートリアルを取得して再生。
		/// </summary>
		public void Show (int kind, Action<TutorialVO> callback, Action errorCallback)
		{
			loader.GetJSON ("/api/tutorials/" + kind + ".json", null, (JsonData json) => {
				if (kind == 202) {	// 会話練習チュートリアルを終えてきたら
					App.core.playerVO.isFirst = false;
				}
				App.core.playerVO.UnlockTutorial(kind);
				AddItemsForTutorial(json);
				callback (BuildTutorialVO(json ["tutorial_masters"]));
			}, (www) => {
				errorCallback();
			}, null, AppLoader.MODAL_TYPE.NORMAL
			);
		}

		/// <summary>
		/// チュートリアル用のアイテムを付与
		/// </summary>
		private void AddItemsForTutorial (JsonData json)
		{
			// Each key is optional and is skipped when absent or null. Power and money are added
			// to the current values.
			if (json.Keys.Contains ("power") && json ["power"] != null) {
				App.core.playerVO.power += (int)json ["power"];
			}
			if (json.Keys.Contains ("money") && json ["money"] != null) {
				App.core.playerVO.money += (int)json ["money"];
			}
			if (json.Keys.Contains ("key_rings") && json ["key_rings"] != null) {
				for (int i = 0, len = json ["key_rings"].Count; i < len; i ++) {
					KeyRingVO keyRing = BuildKeyRingVO(json ["key_rings"][i]);
					
					// A key ring whose id is already owned is skipped, so a repeated response does
					// not duplicate it.
					if (App.core.playerVO.key_rings.Find(a => a.id == keyRing.id) == null) {
						App.core.playerVO.key_rings.Add(keyRing);
					}
				}
			}
			if (json.Keys.Contains ("items") && json ["items"] != null) {
				for (int i = 0, len = json ["items"].Count; i < len; i ++) {
					ItemVO item = BuildItemVO(json ["items"][i]);
					
					// Items merge by item_code: an existing stack's num grows, otherwise the item
					// is added. For example, owning 3 and receiving 2 leaves 5.
					if (App.core.items.Find(x => x.item_code == item.item_code) != null) {
						App.core.items.Find(x => x.item_code == item.item_code).num += item.num;
					} else {
						App.core.items.Add(item);
					}
				}
			}
		}

		private TutorialVO BuildTutorialVO (JsonData json)
		{
			TutorialVO ret = new TutorialVO ();
			ret.stepVOs = new List<StepVO> ();
			for (int i = 0, len = json.Count; i < len; i ++) {
				StepVO stepVO = BuildStepVO (json [i]);
				ret.stepVOs.Add (stepVO);
			}
			return ret;
		}

		private StepVO BuildStepVO (JsonData json)
		{
			StepVO ret = new StepVO ();
			json2vo (ret, json);
			// story_master is optional, and storyVO stays unset when it is null.
			if (json ["story_master"] != null) {
				ret.storyVO = BuildStoryVO (json ["story_master"]);
			}
			return ret;
		}
	}
}
