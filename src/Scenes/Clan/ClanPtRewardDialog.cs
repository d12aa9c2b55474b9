/*
 * Lists the point rewards of one clan battle, sorted by repeat point and then by total point, both
 * descending, and scrolls the list to its end. A one-time reward is marked as received when the
 * player's last received point has reached its total.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.VO;
using System.Collections.Generic;
using UniLinq;

namespace Scenes.Clan
{
	public class ClanPtRewardDialog : DialogBase
	{
		[UnityEngine.SerializeField] ClanPtRewardScrollView _scrollView;

		public void Initialize(string clanBattleCode)
		{
			var clanRewardList = MasterVO.Instance.clan_reward_masters.Where(a => a.clan_battle_code == clanBattleCode).OrderByDescending(a => a.repeat_point).ThenByDescending(a => a.total_point);
			List<ClanPtRewardListItemData> datas = new List<ClanPtRewardListItemData>();

			foreach (ClanRewardMasterVO clanReward in clanRewardList)
			{
				var data = new ClanPtRewardListItemData();
				data.clanRewardMaster = clanReward;
				// Only rewards with repeat_point 0 can be marked received. For example, a last
				// received value of 500 marks a one-time 400-point reward.
				data.received = clanReward.repeat_point == 0 && App.core.playerVO.clan_last_received_point >= clanReward.total_point;
				datas.Add(data);
			}

			_scrollView.Initialize(datas, false);
			_scrollView.FixContentToEnd();
		}
	}
}
