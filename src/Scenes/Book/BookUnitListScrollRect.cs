/*
 * Unit version of the paged book list, with no reward clicks or gray-out; its pages carry only a
 * reward count lookup. The unit list is not passed in. It is built on first use from every
 * displayable unit master sorted by name and then cached, so base.Initialize can read contentNum
 * before anything else is set. Selection and cursor moves work by unit code, as in the other
 * lists.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using Jalriren.VO;
using Jalriren.Core;

namespace Scenes.Book
{
	public class BookUnitListScrollRect : BookListScrollRect
	{
		[SerializeField] private BookUnitPageScrollView _unitScrollView;

		private Action _onClickUnitIcon;
		private Func<string, int> _rewardNum;
		private List<UnitMasterVO> x_unitList;
		public string selectedUnitCode { get; private set; }

		private List<UnitMasterVO> unitList
		{
			get
			{
				if(x_unitList == null)
				{
					x_unitList =
						MasterVO.Instance.unit_masters.Where(a => a.displayable).OrderBy(a => a.name).ToList();
				}
				return x_unitList;
			}
		}

		public override int contentNum { get { return unitList.Count; } }

		public override float cellWidth
		{
			get { return _unitScrollView.cellWidth; }
		}

		public override float cellSpacingWidth
		{
			get { return _unitScrollView.cellSpacingWidth; }
		}

		public void Initialize(Action onClickUnitIcon, Func<string, int> rewardNum)
		{
			base.Initialize();
			_onClickUnitIcon = onClickUnitIcon;
			_rewardNum = rewardNum;
			selectedUnitCode = unitList[0].code;
			_unitScrollView.Init(MakeUnitListItemData(), true);
		}

		private List<BookPageListItemData<UnitMasterVO>> MakeUnitListItemData()
		{
			var listItemData = new List<BookPageListItemData<UnitMasterVO>>();
			// The first page is created before the loop, so it exists even with no units, and a
			// new page starts each time 12 units are filled.
			var itemData = new BookPageListItemData<UnitMasterVO>();
			itemData.onClickIcon = OnClickUnitIcon;
			itemData.isSelected = IsSelectedUnit;
			itemData.getRewardNum = _rewardNum;
			for(int i = 0; i < unitList.Count; i++)
			{
				// 登録ユニットが12に達したらページを分割する
				if(itemData.masters.Count == 12)
				{
					listItemData.Add(itemData);
					itemData = new BookPageListItemData<UnitMasterVO>();
					itemData.onClickIcon = OnClickUnitIcon;
					itemData.isSelected = IsSelectedUnit;
					itemData.getRewardNum = _rewardNum;
				}
				itemData.masters.Add(unitList[i]);
			}
			listItemData.Add(itemData);

			return listItemData;
		}

		private void OnClickUnitIcon(string code)
		{
			if(selectedUnitCode != code)
			{
				selectedUnitCode = code;
				_unitScrollView.UpdateCells();
				_onClickUnitIcon();
			}
		}

		public void MoveUnitCursor(int num)
		{
			// Finds the selected master through the code dictionary, then its position in the
			// sorted list, and wraps the same way as the other cursors.
			var index = unitList.IndexOf(MasterVO.Instance.UnitMasterDic[selectedUnitCode]);
			index = (index + num + unitList.Count) % unitList.Count;
			OnClickUnitIcon(unitList[index].code);
		}

		private bool IsSelectedUnit(string code)
		{
			return code == selectedUnitCode;
		}

		public void UpdateCells()
		{
			_unitScrollView.UpdateCells();
		}
	}
}
