/*
 * Describes battle rewards: money, experience and a list of reward items. Each item's kind is
 * passed to RewardItemVO.GetItemVO, and with no reward_item set its item is null, its code is
 * empty and its count is 0.
 */
using System.Collections.Generic;

namespace Jalriren.VO
{
	[System.Serializable]
	public class BattleRewardItemVO {
        public enum KIND {
            OWNER          = 0,
            MEMBER         = 1,
            UNIT_SPECIAL   = 2,
            WEAPON_SPECIAL = 3,
        }

		public int kind                                                   = 0;
		public RewardItemVO reward_item;

		public ItemVO item {
			get { return reward_item == null ? null : reward_item.GetItemVO(kind); }
		}

		public string item_code {
			get { return reward_item == null ? string.Empty : reward_item.item_code; }
		}

		public int num {
			get { return reward_item == null ? 0 : reward_item.num; }
		}
	}

	public class BattleRewardVO {
		public int money;
		public int exp;
		public List<BattleRewardItemVO> battleRewardItemVOs;
	}
}
