/*
 * Shows one unit's achievement panel with its name, a character chip loaded from an asset bundle,
 * a rank base and reward rows. Each SetAchieveData call removes the old chip, disposes any pending
 * load subscription and starts a new load, and the chip is attached in the load callback. The same
 * disposal runs when Unity destroys the component.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.VO;
using Jalriren.UI;
using Jalriren.Extensions;
using Jalriren.Util;
using Scenes.Shared;

namespace Scenes.Book
{
	public class BookUnitAchieveInfo : MonoBehaviour
	{
		[SerializeField] private Text _selectedUnitNameText;
		[SerializeField] private Transform _charChipParent;
		[SerializeField] private UnderChipRankBase _underChipRankBase;
		[SerializeField] private List<BookAchieveInfoListItem> _infoList;

		private Action<string> _onClickRewardButton;
		private System.IDisposable _loadChipSubscription;

		public void SetEvent(Action<string> onClickRewardButton)
		{
			_onClickRewardButton = onClickRewardButton;
		}

		private void SetSelectedUnitData(string code)
		{
			var unitMasterVO = MasterVO.Instance.UnitMasterDic[code];
			_selectedUnitNameText.text = unitMasterVO.name;

			// Unity defers Destroy to the end of the frame, so removing children inside this loop
			// does not disturb the iteration.
			foreach (Transform oldChip	in _charChipParent)
				Destroy(oldChip.gameObject);

			// Reuses the destroy cleanup to dispose the previous load subscription before another
			// one starts.
			OnDestroy();

			_loadChipSubscription = SceneLoader.Instance.LoadAssetBundleAsync(unitMasterVO.chip_path,
				obj =>
				{
					var chip = Jalriren.Util.ChipController.Create((GameObject)obj, _charChipParent, 1.0f, false, "wait_normal_1");
					chip.SetSortingGroup("Default", 1);
					chip.TurnLeft();
				}
			);

			var unitVO = App.core.unitVOs.Find(a => a.unit_code == code);
			// With no matching entry in App.core.unitVOs, the base shows the white soul grade
			// color.
			if (unitVO != null)
			{
				_underChipRankBase.Set(unitVO);
			}else{
				_underChipRankBase.Set(EnhancementGradeMasterVO.SOUL_GRADE_COLOR.WHITE);
			}
			
		}

		public void SetAchieveData(string unitCode, List<Jalriren.VO.AchievementMasterVO> achievementVOs)
		{
			SetSelectedUnitData(unitCode);

			for (int i = 0; i < _infoList.Count; i++)
			{
				// Rows beyond the number of achievements are hidden, and the rows that are shown
				// get an empty suffix.
				if (achievementVOs.Count > i)
				{
					_infoList[i].gameObject.SetActive(true);
					// The code is copied on each pass so that each lambda keeps its own code
					// instead of the shared loop variable.
					var code = achievementVOs[i].code;
					_infoList[i].SetData(achievementVOs[i], () => _onClickRewardButton(code), string.Empty);
				}
				else{
					_infoList[i].gameObject.SetActive(false);
				}
				
			}
		}

		public void OnDestroy()
		{
			if (_loadChipSubscription != null)
			{
				_loadChipSubscription.Dispose();
				_loadChipSubscription = null;
			}
		}

	}
}
