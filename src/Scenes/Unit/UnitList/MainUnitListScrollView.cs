/*
 * Feeds unit list cells at a fixed 138 by 137 size. Each cell adds a selection mark, a notice
 * badge and a click callback that passes its unit back.
 */
using System;
using System.Collections.Generic;
using Scenes.Shared.UnitList;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;

namespace Scenes.Unit.UnitList {
	public class MainUnitListItemData : UnitListItemData {
		public Action<UnitVO> onClick;
		public bool selected;
	}

	public class MainUnitListItem : UnitListItem<MainUnitListItemData> {
		[SerializeField] GameObject _selectIcon;
		[SerializeField] GameObject _badge;

		public override void UpdateContent(MainUnitListItemData data) {
			base.UpdateContent(data);

			_selectIcon.SetActive(data.selected);
			// && binds tighter than ||, so the badge shows when the unit can be enhanced, or has
			// max grade exp while not grade-limited, or has any unlockable position.
			_badge.SetActive(data.unitVO.ableToEnhance || data.unitVO.max_grade_exp && !data.unitVO.limit_grade || data.unitVO.able_unlock_pos.Count > 0);
		}

		public void OnClick() {
			if (_data.onClick != null) {
				_data.onClick(_data.unitVO);
			}
		}
	}
	
	public class MainUnitListScrollView : TableViewController<MainUnitListItemData> {
		/// <summary>
		/// Replaces the table data and redraws it, passing fixPos through to UpdateContents.
		/// </summary>
		public void Init(List<MainUnitListItemData> vos, bool fixPos) {
			tableData = vos;
			UpdateContents(fixPos);
		}
		
		protected override float CellWidthAtIndex(int index) {
			return 138;
		}

		protected override float CellHeightAtIndex(int index) {
			return 137;
		}
	}
}
