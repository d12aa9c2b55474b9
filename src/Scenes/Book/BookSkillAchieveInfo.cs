/*
 * Shows one skill's achievement panel with the skill's name, its icon, the highest seen count and
 * reward rows. Each row's button sends its achievement's code to the handler given to SetEvent.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Scenes.Book
{
	public class BookSkillAchieveInfo : MonoBehaviour
	{
		[SerializeField] private Text _selectedSkillNameText;
		[SerializeField] private Scenes.Shared.SkillIconCreator _skillIcon;
		[SerializeField] private Text _seenNumText;
		[SerializeField] private List<BookAchieveInfoListItem> _infoList;

		private Action<string> _onClickRewardButton;

		public void SetEvent(Action<string> getReward)
		{
			_onClickRewardButton = getReward;
		}

		public void SetAchieveData(List<Jalriren.VO.AchievementMasterVO> achievementVOs, bool isDispButton)
		{
			// The first achievement's kind_code is parsed as an int skill key, so achievementVOs
			// must not be empty and that code must be numeric.
			var skillMaster = Jalriren.VO.MasterVO.Instance.ActiveAbilityMasterDic[int.Parse(achievementVOs[0].kind_code)];
			_selectedSkillNameText.text = skillMaster.name;
			_skillIcon.SetBy(skillMaster);
			_seenNumText.text = achievementVOs.Select(a => a.current_kind_amount).Max() + "回";

			// Each row reads achievementVOs[i], so the list needs at least as many entries as
			// _infoList.
			for (int i = 0; i < _infoList.Count; i++)
			{
				// The code is copied on each pass, because the lambda would otherwise capture the
				// shared loop variable.
				var code = achievementVOs[i].code;
				_infoList[i].SetData(achievementVOs[i], () => _onClickRewardButton(code), "回");
			}
		}
	}
}
