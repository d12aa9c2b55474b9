/*
 * Builds the reward list for one vote by taking the rewards for the given vote code, highest total
 * point first. Each reward is marked received once the player's last received point has reached
 * it. The list is then shown with its content fixed to the end.
 */
using System.Collections.Generic;
using Jalriren;
using Jalriren.SceneController;
using Jalriren.VO;
using UnityEngine;
using Scenes.Shared;
using Scenes.Clan;
using UnityEngine.UI;
using UniLinq;

namespace Scenes.Event
{
    public class VoteRewardDialog : DialogBase
    {
        [SerializeField]
        VoteRewardScrollView _scrollView;

        public void Initialize(string voteCode, int lastReceivedPoint)
        {
            var rewardMasters = MasterVO.Instance.vote_reward_masters
                                   .Where(a => a.vote_code == voteCode)
                                   .OrderByDescending(a => a.total_point);

            var voteRewardPagerDatas = new List<VoteRewardListItemData>();
            foreach (var rew in rewardMasters) {
                var data = new VoteRewardListItemData {
                    voteRewardMaster = rew,
                    received = (lastReceivedPoint >= rew.total_point)
                };
                voteRewardPagerDatas.Add(data);
            }
            _scrollView.Initialize(voteRewardPagerDatas, false);
            _scrollView.FixContentToEnd();
        }
    }
}
