/*
 * Shows the enemy book as pages of up to 12 icons, tracks which enemy is selected by its code, and
 * moves that selection by cursor steps. Initialize must run first: it sets the list the base class
 * counts for its page dots, builds page data whose callbacks point back into this class, and
 * selects the first enemy. Clicks and cursor steps both go through OnClickEnemyIcon, which redraws
 * the cells and notifies the owner only when the selection really changes.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using Jalriren.VO;

namespace Scenes.Book
{
	public class BookEnemyListScrollRect : BookListScrollRect
	{
		[SerializeField] private BookEnemyPageScrollView _enemyScrollView;

		private Action _onClickEnemyIcon;
		private Action<string> _onClickRewardIcon;
		private Func<string, string> _rewardFillRate;
		private Func<string, int> _rewardNum;
		private List<EnemyUnitMasterVO> _enemyList;
		public string selectedEnemyCode { get; private set; }
		private Func<string, bool> _isGrayOut;

		public override int contentNum { get { return _enemyList.Count; } }

		public override float cellWidth { get { return _enemyScrollView.cellWidth; } }

		public override float cellSpacingWidth { get { return _enemyScrollView.cellSpacingWidth; } }

		public void Initialize(List<EnemyUnitMasterVO> enemyList, Action onClickEnemyIcon, Action<string> onClickRewardIcon, Func<string, string> rewardFillRate, Func<string, int> rewardNum, Func<string, bool> isGrayOut)
		{
			// Set before base.Initialize, which reads contentNum to size the page dots; the list
			// must be non-empty, since element 0 becomes the first selection.
			_enemyList = enemyList;
			base.Initialize();
			_onClickEnemyIcon = onClickEnemyIcon;
			_onClickRewardIcon = onClickRewardIcon;
			_rewardFillRate = rewardFillRate;
			_rewardNum = rewardNum;
			selectedEnemyCode = _enemyList[0].code;
			_isGrayOut = isGrayOut;
			_enemyScrollView.Init(MakeEnemyListItemData(), true);
		}

		private List<BookPageListItemDataWithReward<EnemyUnitMasterVO>> MakeEnemyListItemData()
		{
			var listItemData = new List<BookPageListItemDataWithReward<EnemyUnitMasterVO>>();
			BookPageListItemDataWithReward<EnemyUnitMasterVO> itemData = null;
			for(int i = 0; i < _enemyList.Count; i++)
			{
				// 登録ユニットが12に達したらページを分割する
				// 初期表示時はデータがないため、nullチェックする
				if(itemData == null || itemData.masters.Count == 12)
				{
					if(itemData != null)
					{
						listItemData.Add(itemData);
					}
					itemData = new BookPageListItemDataWithReward<EnemyUnitMasterVO>();
					itemData.onClickIcon = OnClickEnemyIcon;
					itemData.onClickReward = _onClickRewardIcon;
					itemData.isSelected = IsSelectedEnemy;
					itemData.getRewardFillRate = _rewardFillRate;
					itemData.getRewardNum = _rewardNum;
					itemData.isGrayOut = _isGrayOut;
				}
				itemData.masters.Add(_enemyList[i]);
			}
			// The last, possibly partial page is added after the loop; 25 enemies give pages of
			// 12, 12 and 1.
			listItemData.Add(itemData);

			return listItemData;
		}

		private void OnClickEnemyIcon(string code)
		{
			if(selectedEnemyCode != code)
			{
				selectedEnemyCode = code;
				_enemyScrollView.UpdateCells();
				_onClickEnemyIcon();
			}
		}

		public void MoveEnemyCursor(int num)
		{
			var index = _enemyList.IndexOf(_enemyList.Find(a => a.code == selectedEnemyCode));
			if(index == -1)
			{
				return;
			}
			// Wraps around both ends: with 5 enemies, index 0 and num -1 give (0 - 1 + 5) % 5 = 4.
			index = (index + num + _enemyList.Count) % _enemyList.Count;
			if(_isGrayOut(_enemyList[index].code))
			{
				// Retries from the same starting enemy with one more step in the same direction,
				// because the selection has not moved yet; with 5 enemies at index 3 and num 1, a
				// grayed-out index 4 leads to num 2 and index 0.
				MoveEnemyCursor(num + (int)Mathf.Sign(num));
			}
			else
			{
				OnClickEnemyIcon(_enemyList[index].code);
			}
		}

		private bool IsSelectedEnemy(string code)
		{
			return code == selectedEnemyCode;
		}

		public void UpdateCells()
		{
			_enemyScrollView.UpdateCells();
		}
	}
}
