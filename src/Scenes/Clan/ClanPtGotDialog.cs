/*
 * Clan reward dialog that first shows the list of earned achievements. Once the list reports that
 * it is done, the dialog replaces it with a totals view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.SceneController;
using Jalriren.VO;
using UnityEngine;

namespace Scenes.Clan
{
	public class ClanPtGotDialog : DialogBase
	{
		[SerializeField] private ClanPtGotList _clanPtGotList;
		[SerializeField] private ClanPtGotTotal _clanPtGotTotal;

		public override Action onClickModal
		{
			get
			{
				// Returns an empty action, so modal taps do nothing here.
				return () =>
				{
				};
			}
		}

		public void Initialize(List<ClanAchievement> clanAchievements)
		{
			_clanPtGotList.gameObject.SetActive(true);
			_clanPtGotTotal.gameObject.SetActive(false);

			_clanPtGotList.Iniailize(clanAchievements, () =>
			{
				// Totals are summed by item kind over every achievement's reward items, so two
				// CLAN_POINT items of 3 and 2 give 5. The buff ratio is taken from the first
				// achievement, so the list must not be empty.
				var rewardItemVOs = clanAchievements.SelectMany(a => a.reward_items).ToList();
				//トータル報酬ではメダルとクランポイントならトラッキングしている
				var earnMedals = rewardItemVOs.Where(a => a.GetItemVO().master.kind == (int)ItemMasterVO.ITEM_KIND.CLAN_REWARD_POINT)
					.Sum(a => a.num);
				var earnClanPoint = rewardItemVOs.Where(a => a.GetItemVO().master.kind == (int)ItemMasterVO.ITEM_KIND.CLAN_POINT)
					.Sum(a => a.num);
				_clanPtGotList.gameObject.SetActive(false);
				_clanPtGotTotal.gameObject.SetActive(true);
				_clanPtGotTotal.Initialize(earnMedals, earnClanPoint, clanAchievements[0].clan_buff_ratio, Close);
			});
		}
	}
}
