/*
 * Holds one quest's result: the quest state, its area, the main reward and one reward for each of
 * the three missions. The quest master entry is looked up once and then kept.
 */
using System;

namespace Jalriren.VO
{
	[Serializable]
	public class QuestResultVO
	{
		public QuestVO quest;
		public AreaVO area;
		public RewardItemVO reward;
		public RewardItemVO first_mission_reward;
		public RewardItemVO second_mission_reward;
		public RewardItemVO third_mission_reward;

		private QuestMasterVO _questMaster;
		public QuestMasterVO questMaster
		{
			// The quest_code lookup runs only on the first read. The result is cached in
			// _questMaster, so replacing quest later still returns the old master.
			get {
				return _questMaster = _questMaster ?? MasterVO.Instance.QuestMasterDic[quest.quest_code];
			}
		}
	}
}
