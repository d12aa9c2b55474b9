/*
 * Shows the ranking rewards of a clan battle in two tabs, clan and personal. In each tab, the
 * reward band that contains the given rank is marked. Lists passed to Init are used as given. A
 * missing list is requested through the ranking proxy when its toggle changes, stored, and then
 * that tab is built. Init shows only the scroll views whose lists were given. It builds the clan
 * tab if its list is present, otherwise the personal tab.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Clan
{
	public class ClanRankingRewardDialog : DialogBase
	{
		[SerializeField] ClanRankingRewardScrollView _clanRankingRewardScrollView;
		[SerializeField] Toggle _clanRankingToggle;
		[SerializeField] ClanRankingRewardScrollView _privateRankingRewardScrollView;
		[SerializeField] Toggle _privateRankingToggle;

		int _clanRank;
		int _personalRank;
		string _clanBattleCode;
		/// <summary>
		/// Null until passed to Init or loaded; once set, toggling rebuilds from the stored list
		/// without another request.
		/// </summary>
		List<RankingRewardMasterVO> _clanRankingRewards;
		List<RankingRewardMasterVO> _personalRankingRewards;

		public void Init(int personalRank, int clanRank, string clanBattleCode, List<RankingRewardMasterVO> clanRankingRewards, List<RankingRewardMasterVO> personalRankingrewards = null)
		{
			_clanRank = clanRank;
			_personalRank = personalRank;
			_clanBattleCode = clanBattleCode;
			_clanRankingRewards = clanRankingRewards;
			_personalRankingRewards = personalRankingrewards;

			// A view whose list was not given starts hidden; only its toggle handler shows it,
			// after loading.
			_clanRankingRewardScrollView.gameObject.SetActive(_clanRankingRewards != null);
			_privateRankingRewardScrollView.gameObject.SetActive(_personalRankingRewards != null);

			if (_clanRankingRewards != null)
			{
				// Passing null skips the visibility change, because the view was already activated
				// above.
				OnChangeClanRankingToggle(null);
			}
			else if (personalRankingrewards != null)
			{
				OnChangePrivateRankingToggle(null);
			}
		}

		public void CreateClanRewards()
		{
			List<ClanRankingRewardListItemData> rankingRewards = new List<ClanRankingRewardListItemData>();

			foreach (RankingRewardMasterVO reward in _clanRankingRewards)
			{
				ClanRankingRewardListItemData data = new ClanRankingRewardListItemData();
				data.rankingReward = reward;
				// A band covers top_rank to worst_rank inclusive, so rank 5 is current for a 4–10
				// band.
				data.isCurrentRank = reward.top_rank <= _clanRank && _clanRank <= reward.worst_rank;
				rankingRewards.Add(data);
			}
			_clanRankingRewardScrollView.Initialize(rankingRewards, true);
		}

		public void CreatePersonalRewards()
		{
			List<ClanRankingRewardListItemData> rankingRewards = new List<ClanRankingRewardListItemData>();

			foreach (RankingRewardMasterVO reward in _personalRankingRewards)
			{
				ClanRankingRewardListItemData data = new ClanRankingRewardListItemData();
				data.rankingReward = reward;
				data.isCurrentRank = reward.top_rank <= _personalRank && _personalRank <= reward.worst_rank;
				rankingRewards.Add(data);
			}
			_privateRankingRewardScrollView.Initialize(rankingRewards, true);
		}

		public void OnChangeClanRankingToggle(Toggle toggle)
		{
			System.Action setupView = () =>
			{
				CreateClanRewards();
				// When called from Init, toggle is null and visibility stays as Init left it. From
				// the UI, the view follows the toggle's isOn.
				if (toggle != null)
				{
					_clanRankingRewardScrollView.gameObject.SetActive(toggle.isOn);
				}
			};

			if (_clanRankingRewards != null)
			{
				setupView();
			}
			else
			{
				var clanBattle = MasterVO.Instance.ClanBattleMasterDic[_clanBattleCode];
				// The battle's ranking category code is stored as a string and parsed to look up
				// the category.
				var rankingCategory = MasterVO.Instance.RankingCategoryMasterDic[int.Parse(clanBattle.ranking_category_code)];
				// Clan rewards are requested with the battle code; the personal request below
				// passes the player's clan code instead.
				App.proxy.rankingProxy.LoadRankingRewards(rankingCategory, _clanBattleCode, (rewards) =>
				{
					// Stored so later toggles build from memory.
					_clanRankingRewards = rewards;
					setupView();
				});
			}
		}

		public void OnChangePrivateRankingToggle(Toggle toggle)
		{
			System.Action setupView = () =>
			{
				CreatePersonalRewards();
				if (toggle != null)
				{
					_privateRankingRewardScrollView.gameObject.SetActive(toggle.isOn);
				}
			};

			if (_personalRankingRewards != null)
			{
				setupView();
			}
			else
			{
				var clanBattle = MasterVO.Instance.ClanBattleMasterDic[_clanBattleCode];
				var rankingCategory = MasterVO.Instance.RankingCategoryMasterDic[int.Parse(clanBattle.ranking_category_code)];
				// The result is stored in _personalRankingRewards, so later toggles skip this
				// request.
				App.proxy.rankingProxy.LoadRankingRewards(rankingCategory, App.core.playerVO.clan_code, (rewards) =>
				{
					_personalRankingRewards = rewards;
					setupView();
				});
			}
		}
	}
}
