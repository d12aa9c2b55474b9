/*
 * Wraps the clan endpoints: the ranking list, a player's personal ranking, joining a clan and
 * receiving clan rewards. Each request goes through loader, and most success handlers update
 * fields on App.core.playerVO before the caller's callback runs, so the callback sees the updated
 * player state.
 */
using UnityEngine;
using LitJson;
using Jalriren.Core;
using System;
using Jalriren.Extensions;
using System.Collections.Generic;
using Jalriren.VO;
using System.Linq;

namespace Jalriren.Proxy
{
	public class ClanProxy: BaseProxy
	{
		public ClanProxy ()
		{
		}

		//ランキングの取得
		public void GetRanking(Action<int, List<ClanRankingVO>> callback, AppLoader.MODAL_TYPE modalType = AppLoader.MODAL_TYPE.TIPS, Action errorAction = null)
		{
			// The error handler is built only when errorAction is given; otherwise null goes to
			// the loader. The handler shows the Base64-decoded App-Message header if it is
			// present, else a fixed failure text, and then runs errorAction.
			AppLoader.ErrorCallback error = null;
			if(errorAction != null)
			{
				error = delegate (WWW www) {

					//ヘッダーにエラーメッセージが入っているか判定.
					var message = www.responseHeaders.ContainsKey("App-Message") ? Base64Decode(www.responseHeaders["App-Message"]) : "ランキングの取得に失敗しました";

					//ショートメッセージで表示.
					Jalriren.SceneController.ShortMessage.Show(message);

					errorAction.Invoke();
				};
			}

			loader.GetJSON("/api/clans.json", null,
				delegate (JsonData json)
				{
					JsonData j = json["rankings"];
					List<ClanRankingVO> vo = new List<ClanRankingVO>();

					for (int i = 0; i < j.Count; ++i)
					{
						// Each entry is turned back into JSON text and parsed with JsonUtility, so
						// only the fields JsonUtility can map onto ClanRankingVO are filled.
						ClanRankingVO clanRankingVO = JsonUtility.FromJson<ClanRankingVO> (j [i].ToJson ());
						vo.Add (clanRankingVO);
					}

					// The personal ranking stays 0 when personal_rankings is null.
					int personalRanking = 0;
					if ( (json["personal_rankings"] != null) ) {
						personalRanking = (int)json ["personal_rankings"];
					}

					if ( (json["clan_buff_ratio"] != null) ) {
						// The buff ratio is stored on the player before the callback, so it is
						// current when the caller reacts.
						App.core.playerVO.clan_buff_ratio = (int)json ["clan_buff_ratio"];
					}

					if ( callback != null ) { callback(personalRanking, vo); }

				}, error ,null, modalType
			);
		}

		public void GetPersonalRanking(string kindCode, Action<ClanRankingResultVO> callback) 
		{
			//クランバトルマスタを取得
			ClanBattleMasterVO clanBattleMasterVO = ClanBattleMasterVO.GetShowClanMaster();
			// personal_ranking_category_code is a string, parsed to int to key the category
			// dictionary. A non-numeric code makes int.Parse throw before any request is sent.
			RankingCategoryMasterVO rankingCategoryMasterVO = MasterVO.Instance.RankingCategoryMasterDic[int.Parse (clanBattleMasterVO.personal_ranking_category_code)];
			Param param = new Param ();
			param ["kind"] = rankingCategoryMasterVO.kind;
			param ["kind_code"] = kindCode;
			param ["category"] = rankingCategoryMasterVO.code;
			loader.GetJson<ClanRankingResultVO> ("/api/clans/rankings.json", param, 
				delegate(ClanRankingResultVO clanRankingVO) {
					if(callback != null) { callback(clanRankingVO); }
					         
			}, null);
		}


		//クランに参加.
		public void Join (string selectCode,Action<string> callback)
		{
			JsonData param = new JsonData();
			param ["clan_code"] = selectCode;
			loader.PostJSON("/api/clans/join.json", param,
				delegate(JsonData json)
				{

					string code = string.Empty;
					// Both the key and a non-null value are required. If either is missing, the
					// player is left unchanged and the callback is not called.
					if (json.Keys.Contains ("clan_code") && json ["clan_code"] != null) {
						code = json ["clan_code"].ToString ();
						App.core.playerVO.clan_code = code;
						if (callback != null) { callback (code); }
					}
				}
			);
		}

		//報酬の受け取り
		public void ReceiveReward (string clan_reward_code, Action<List<RewardItemVO>> callback)
		{
			JsonData param = new JsonData();
			param ["clan_reward_code"] = clan_reward_code;
			loader.PostJSON("/api/clans/receive_reward.json", param,
				delegate(JsonData json)
				{
					// The cast needs clan_last_received_point to be a JSON integer.
					App.core.playerVO.clan_last_received_point = (int)json ["clan_last_received_point"];

					//獲得した報酬を追加
					List<RewardItemVO> rewards = new List<RewardItemVO> ();
					for (int i = 0; i < json ["rewards"].Count; ++i) {

						RewardItemVO rewardItemVO = JsonUtility.FromJson<RewardItemVO> (json ["rewards"] [i].ToJson ());
						//VOリストに追加する		
						rewards.Add (rewardItemVO);
						// Each reward is added to the list and applied to the player in the same
						// pass, so the callback receives rewards that are already granted locally.
						rewardItemVO.AddToPlayer ();
					}

					if (callback != null) { callback (rewards); }
				}
			);
		}
	}
}
