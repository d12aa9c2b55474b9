/*
 * Serializable master and player records for voting, plus a lookup of the next reward tier. A
 * vote's reward tiers are VoteRewardMasterVO rows with rising total_point thresholds, and each
 * tier owns VoteRewardItemMasterVO rows through vote_reward_code.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using UniLinq;

namespace Jalriren.VO
{
	[Serializable]
	public class VoteMasterVO : TerminableVO
	{
		public string code;
		public string title;
		public string vote_item_code;
		public string gift_item_code;
		public int gift_interval;
	}

	[Serializable]
	public class VoteRewardItemMasterVO
	{
		public string vote_reward_code;
		public string item_code;
		public int amount;
	}

	[Serializable]
	public class VoteRewardMasterVO
	{
		public string code;
		public string vote_code;
		public int total_point;

		List<VoteRewardItemMasterVO> _voteRewardItemMasterVOs;
		public List<VoteRewardItemMasterVO> voteRewardItemMasterVOs
		{
			get
			{
				// The list is filtered on first read and cached, so this instance does not see
				// later changes to the master list.
				return _voteRewardItemMasterVOs ?? (_voteRewardItemMasterVOs = MasterVO.Instance.vote_reward_item_masters.FindAll((VoteRewardItemMasterVO a) => a.vote_reward_code == code));
			}
		}

		public static VoteRewardMasterVO GetNextVoteRewardMaster(string voteCode, int lastReceivePoint)
		{
			// Tiers are sorted by threshold, and the first one strictly above lastReceivePoint is
			// next. With thresholds 100, 300 and 500 and lastReceivePoint 300, the 500 tier is
			// returned. At 500 or more, null is returned.
			var vote_reward_masters = MasterVO.Instance.vote_reward_masters.Where((a) => a.vote_code == voteCode).OrderBy((a) => a.total_point);
			if (vote_reward_masters.Max((a) => a.total_point) <= lastReceivePoint)
			{
				// もう全部貰った
				return null;
			}

			foreach (var vote_reward_master in vote_reward_masters)
			{
				if (vote_reward_master.total_point > lastReceivePoint)
				{
					// 次の報酬
					return vote_reward_master;
				}
			}
			return null;
		}
	}

	[Serializable]
	public class VoteVO
	{
		public int kind;
		public string kind_code;
		public int amount;
		public string vote_code;
		public int last_received_amount;
	}

	/// <summary>
	/// kind sent with a vote: whether kind_code names a unit or an NPC. 0 is taken by the entry
	/// that carries last_received_amount (VoteProxy.Load).
	/// </summary>
	public enum KindVO
	{
		Unit = 1,
		Npc = 2,
	}
}
