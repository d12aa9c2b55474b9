/*
 * Pages skill masters in the same way as the enemy list, but skill codes are integers. The
 * selected code is held as a string, so it is written with ToString and parsed back with int.Parse
 * when the cursor moves. Initialize sets the list before the base class counts it, builds pages of
 * up to 12 skills and selects the first one.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;

namespace Scenes.Book
{
	public class BookSkillListScrollRect : BookListScrollRect
	{
		[SerializeField] private BookSkillPageScrollView _SkillScrollView;

		private Action _onClickSkillIcon;
		private Action<string> _onClickRewardIcon;
		private Func<string, string> _rewardFillRate;
		private Func<string, int> _rewardNum;
		private List<Jalriren.VO.ActiveAbilityMasterVO> _skillList;
		public string selectedSkillCode { get; private set; }
		private Func<string, bool> _isGrayOut;

		public override int contentNum { get { return _skillList.Count; } }

		public override float cellWidth { get { return _SkillScrollView.cellWidth; } }

		public override float cellSpacingWidth { get { return _SkillScrollView.cellSpacingWidth; } }

		public void Initialize(List<Jalriren.VO.ActiveAbilityMasterVO> skillList, Action onClickSkillIcon, Action<string> onClickRewardIcon, Func<string, string> rewardFillRate, Func<string, int> rewardNum, Func<string, bool> isGrayOut)
		{
			// Must precede base.Initialize, which sizes the page dots from contentNum.
			_skillList = skillList;
			base.Initialize();
			_onClickSkillIcon = onClickSkillIcon;
			_onClickRewardIcon = onClickRewardIcon;
			_rewardFillRate = rewardFillRate;
			_rewardNum = rewardNum;
			selectedSkillCode = _skillList[0].code.ToString();
			_isGrayOut = isGrayOut;
			_SkillScrollView.Init(MakeSkillListItemData(), true);
		}

		private List<BookPageListItemDataWithReward<Jalriren.VO.ActiveAbilityMasterVO>> MakeSkillListItemData()
		{
			var listItemData = new List<BookPageListItemDataWithReward<Jalriren.VO.ActiveAbilityMasterVO>>();
			BookPageListItemDataWithReward<Jalriren.VO.ActiveAbilityMasterVO> itemData = null;
			for(var i = 0; i < _skillList.Count; i++)
			{
				// スキルが12に達したらページを分割する
				// 初期表示時はデータがないため、nullチェックする
				if(itemData == null || itemData.masters.Count == 12)
				{
					if(itemData != null)
					{
						listItemData.Add(itemData);
					}
					itemData = new BookPageListItemDataWithReward<Jalriren.VO.ActiveAbilityMasterVO>();
					itemData.onClickIcon = OnClickSkillIcon;
					itemData.onClickReward = _onClickRewardIcon;
					itemData.isSelected = IsSelectedSkill;
					itemData.getRewardFillRate = _rewardFillRate;
					itemData.getRewardNum = _rewardNum;
					itemData.isGrayOut = _isGrayOut;
				}
				itemData.masters.Add(_skillList[i]);
			}
			// Adds the last partial page; 13 skills give pages of 12 and 1.
			listItemData.Add(itemData);

			return listItemData;
		}

		private void OnClickSkillIcon(string code)
		{
			// Clicking the skill that is already selected does nothing, so cells are redrawn and
			// the owner is told only on a real change.
			if(selectedSkillCode != code)
			{
				selectedSkillCode = code;
				_SkillScrollView.UpdateCells();
				_onClickSkillIcon();
			}
		}

		public void MoveSkillCursor(int num)
		{
			var index = _skillList.IndexOf(_skillList.Find(a => a.code == int.Parse(selectedSkillCode)));
			// Wraps around: with 4 skills, index 3 and num 1 give (3 + 1 + 4) % 4 = 0. Unlike the
			// enemy cursor, this one does not skip grayed-out entries.
			index = (index + num + _skillList.Count) % _skillList.Count;
			OnClickSkillIcon(_skillList[index].code.ToString());
		}

		private bool IsSelectedSkill(string code)
		{
			return code == selectedSkillCode;
		}

		public void UpdateCells()
		{
			_SkillScrollView.UpdateCells();
		}
	}
}
