/*
 * One reward item and its amount for the clan reward named by clan_reward_code.
 */
using System;
using LitJson;

namespace Jalriren.VO
{
	[Serializable]
	public class ClanRewardItemMasterVO
	{
		public string clan_reward_code;	// クラン報酬コード
		public string item_code;		// アイテムコード
		public int amount;				// 報酬数

	}
}
