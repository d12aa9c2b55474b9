using System;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using UnityEngine;
using Jalriren.Core;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	/// <summary>
	/// The player's achievements (missions and book entries): loading them, claiming their rewards,
	/// and the achievement records that other replies carry.
	/// </summary>
	public class AchievementProxy : BaseProxy
	{
		public AchievementProxy()
		{
		}

		/// <summary>
		/// Loads all of the player's achievements, replacing the list, and the bounties that can be
		/// shown.
		/// </summary>
		public void LoadAchievements(Action callback)
		{
			loader.GetJSON("/api/achievements.json", null, delegate(JsonData json) {
				var achievements = new List<AchievementVO>();
				for (int i = 0; i < json["achievements"].Count; i++) {
					achievements.Add(BuildAchievementVO(json["achievements"][i]));
				}
				App.core.playerVO.achievements = achievements;
				// The masters cache the player's record they found, which the new list replaces.
				AchievementMasterVO.CachesReset();

				var bounties = new List<BountyVO>();
				for (int i = 0; i < json["displayable_bounties"].Count; i++) {
					bounties.Add(JsonUtility.FromJson<BountyVO>(json["displayable_bounties"][i].ToJson()));
				}
				App.core.playerVO.displayable_bounties = bounties;

				if (callback != null) { callback(); }
			});
		}

		/// <summary>
		/// Loads the player's book achievements into the achievement list.
		/// </summary>
		public void LoadBookAchievements(Action callback)
		{
			loader.GetJSON("/api/achievements/book.json", null, delegate(JsonData json) {
				UpdateAchievement(json, "achievements");
				if (callback != null) { callback(); }
			});
		}

		/// <summary>
		/// Claims the reward of one achieved achievement. The callback gets the rank the player's
		/// exp reaches afterwards.
		/// </summary>
		public void Complete(AchievementVO achievementVO, Action<int> callback)
		{
			loader.PostJSON("/api/achievements/" + achievementVO.id + "/complete.json", null, delegate(JsonData json) {
				AddCompletedRewards(json);
				if (callback != null) { callback(App.core.playerVO.GetWillRank); }
			});
		}

		/// <summary>
		/// Claims the rewards of every achieved achievement of a category.
		/// </summary>
		public void CompleteAll(int category, Action<int> callback)
		{
			JsonData param = new JsonData();
			param["category"] = category;
			loader.PostJSON("/api/achievements/complete_all.json", param, delegate(JsonData json) {
				AddCompletedRewards(json);
				if (callback != null) { callback(App.core.playerVO.GetWillRank); }
			});
		}

		/// <summary>
		/// Claims the rewards of every achieved book achievement of a group. The callback gets the
		/// masters of the claimed achievements and the rank the player's exp reaches.
		/// </summary>
		public void CompleteGroup(string groupCode, Action<List<AchievementMasterVO>, int> callback)
		{
			JsonData param = new JsonData();
			param["group_code"] = groupCode;
			loader.PostJSON("/api/achievements/complete_group.json", param, delegate(JsonData json) {
				var completed = AddCompletedRewards(json);
				if (callback != null) { callback(completed.Select(a => a.master).ToList(), App.core.playerVO.GetWillRank); }
			});
		}

		/// <summary>
		/// Claims the rewards of every achieved book achievement of a kind.
		/// </summary>
		public void CompleteKind(int kind, Action<List<AchievementMasterVO>, int> callback)
		{
			JsonData param = new JsonData();
			param["kind"] = kind;
			loader.PostJSON("/api/achievements/complete_kind.json", param, delegate(JsonData json) {
				var completed = AddCompletedRewards(json);
				if (callback != null) { callback(completed.Select(a => a.master).ToList(), App.core.playerVO.GetWillRank); }
			});
		}

		/// <summary>
		/// Applies a claim's reply: the claimed achievements ("completed_achievements") and, at the
		/// same index, the reward items each gave ("achievement_reward_items"), which are added to
		/// the player. Returns the claimed achievements.
		/// </summary>
		List<AchievementVO> AddCompletedRewards(JsonData json)
		{
			var completed = UpdateAchievement(json, "completed_achievements");
			for (int i = 0; i < json["achievement_reward_items"].Count; i++) {
				AddAchievementNoKeyRewards(json["achievement_reward_items"][i]);
			}
			return completed;
		}

		/// <summary>
		/// Takes the achievement records under key in a reply into the player's list: a record
		/// updates the player's one of the same achievement_code in place, or is added. Returns the
		/// player's records that were taken, in the reply's order; none when the reply has no such
		/// key.
		/// </summary>
		public List<AchievementVO> UpdateAchievement(JsonData json, string key)
		{
			var updated = new List<AchievementVO>();
			if (json == null || !json.IsObject || !json.Keys.Contains(key) || json[key] == null) {
				return updated;
			}

			var achievements = App.core.playerVO.achievements;
			for (int i = 0; i < json[key].Count; i++) {
				AchievementVO achievementVO = BuildAchievementVO(json[key][i]);
				AchievementVO current = achievements.Find(a => a.achievement_code == achievementVO.achievement_code);
				if (current != null) {
					json2vo(current, json[key][i]);
					achievementVO = current;
				} else {
					achievements.Add(achievementVO);
				}
				updated.Add(achievementVO);
			}
			return updated;
		}

		/// <summary>
		/// Adds one achievement's reward items (a JSON array of reward items) to the player and
		/// returns them.
		/// </summary>
		public List<RewardItemVO> AddAchievementNoKeyRewards(JsonData json)
		{
			var rewards = new List<RewardItemVO>();
			for (int i = 0; i < json.Count; i++) {
				RewardItemVO rewardItemVO = JsonUtility.FromJson<RewardItemVO>(json[i].ToJson());
				rewardItemVO.AddToPlayer();
				rewards.Add(rewardItemVO);
			}
			return rewards;
		}

		public AchievementVO BuildAchievementVO(JsonData json)
		{
			return BuildVO<AchievementVO>(json);
		}
	}
}
