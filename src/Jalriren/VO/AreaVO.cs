/*
 * Tracks the player's progress in one area and decides whether another area reward can be claimed.
 */
using System;
using UniLinq;
using UnityEngine;
using Jalriren.Core;

namespace Jalriren.VO
{
	[Serializable()]
	public class AreaVO
	{
		public string area_code;

		public int reward_received_count;

		private AreaMasterVO _master;
		public AreaMasterVO master
		{
			get
			{
				return _master ?? (_master = MasterVO.Instance.AreaMasterDic[area_code]);
			}
		}

		public int clearedSoloQuestNum
		{
			get
			{
				// Counts the player's quests in this area whose reward has been received, using
				// the same kind and weekly filter as AreaMasterVO.containSoloQuestNum.
				return App.core.playerVO.quests.FindAll(a => (a.is_received_reward &&
					                                   a.master.area_code == area_code &&
				                                       (a.master.kind == (int)QuestMasterVO.KIND.FREE ||
														 a.master.kind == (int)QuestMasterVO.KIND.MAIN) &&
					                                       !a.master.isWeeklyQuest()
				                                 )).Count;
			}
		}

		public bool CanReceiveReward()
		{
			var InvestigatedClearedQuestNum = clearedSoloQuestNum;
			// Uses integer division: with 5 quests per reward and 12 cleared, 2 rewards are
			// earned, so this returns true while reward_received_count is below 2.
			return (InvestigatedClearedQuestNum / App.core.gameInfoVO.receive_area_reward_per_quests) > reward_received_count;
		}
	}
}
