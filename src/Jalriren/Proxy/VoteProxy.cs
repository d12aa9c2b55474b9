/*
 * Reads vote state and sends votes and reward claims for a vote code. Load splits the response
 * array: an entry with kind "0" supplies the last received amount, and every other entry becomes a
 * VoteVO. The posting methods update the local inventory or player only after the server succeeds.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

using Jalriren.Core;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	public class VoteProxy : BaseProxy
	{
		public VoteProxy ()
		{
		}

		public void Load (string voteCode, Action<List<VoteVO>, int> callback)
		{
			Param param = new Param ();
			param ["vote_code"] = voteCode;
			loader.GetJSON ("/api/votes.json", param, delegate(JsonData json) {
				int lastReceivedAmount = 0;
				List<VoteVO> voteVOs = new List<VoteVO> ();
				for (int i = 0, len = json.Count; i < len; i ++) {
					// kind is compared as a string. If several entries have kind "0", the last one
					// wins, and with none the amount stays 0. For example, entries of kind 0
					// (amount 5) and kind 1 yield one VoteVO and 5.
					if(json [i] ["kind"].ToString () == "0"){
						lastReceivedAmount = (int)json [i] ["last_received_amount"];
					} else {
						VoteVO voteVO = new VoteVO();
						json2vo (voteVO, json [i]);
						voteVOs.Add (voteVO);
					}
				}
				callback (voteVOs, lastReceivedAmount);
			}, null, null, AppLoader.MODAL_TYPE.TIPS);
		}

		public void Vote (string voteCode, int kind, string kindCode, int amount, Action callback)
		{
			JsonData param = new JsonData ();
			param ["vote_code"] = voteCode;
			param ["kind"] = kind;
			param ["kind_code"] = kindCode;
			param ["amount"] = amount;

			loader.PostJSON ("/api/votes/vote.json", param, (JsonData json) => {
				// amount units of the vote master's vote_item_code are removed locally. The
				// dictionary indexer throws KeyNotFoundException when voteCode has no master.
				VoteMasterVO voteMaster = MasterVO.Instance.VoteMasterDic [(voteCode)];
				App.proxy.inventoryProxy.ReduceItem (voteMaster.vote_item_code, amount);

				if (callback != null) {
					callback ();
				}
			}, null, false, null, AppLoader.MODAL_TYPE.NORMAL);
		}

		public void ReceiveGifts (string voteCode, int kind, string kindCode, Action<RewardItemVO> callback)
		{
			Param param = new Param ();
			param ["vote_code"] = voteCode;
			param ["kind"] = kind;
			param ["kind_code"] = kindCode;
			loader.PostJson <RewardItemVO> ("/api/votes/receive_gifts.json", param, delegate(RewardItemVO rewardItem) {
				// The single reward is added to the player before the optional callback runs.
				rewardItem.AddToPlayer ();
				if (callback != null) {
					callback (rewardItem);
				}
			}, null, false, null, AppLoader.MODAL_TYPE.NORMAL);
		}

		public void ReceiveRewards (VoteRewardMasterVO voteRewardMaster, Action<List<RewardItemVO>> callback)
		{
			JsonData param = new JsonData ();
			param ["vote_reward_code"] = voteRewardMaster.code;
			loader.PostJSON ("/api/votes/receive_rewards.json", param, delegate(JsonData rewardJson) {
				List<RewardItemVO> reward = new List<RewardItemVO> ();
				// All rewards are parsed first and only then added to the player, so a parse
				// exception adds none of them.
				for (int i = 0, len = rewardJson.Count; i < len; i ++) {
					RewardItemVO rewardItem = JsonUtility.FromJson<RewardItemVO> (rewardJson [i].ToJson ());
					reward.Add (rewardItem);
				}
				reward.ForEach (a => a.AddToPlayer ());
				if (callback != null) {
					callback (reward);
				}
			}, null, false, null, AppLoader.MODAL_TYPE.NORMAL);
		}
	}
}
