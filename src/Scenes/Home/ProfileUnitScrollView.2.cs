/*
 * Lists the player's units for the profile and tracks one selected unit. Each item gets click and
 * selection closures; a click stores the unit, reports it to the caller and redraws the list, so
 * the highlight follows the new choice.
 */
using System;
using System.Collections.Generic;
using Scenes.Shared.UnitList;
using UnityEngine;
using Jalriren.UI;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.SceneController;

namespace Scenes.Home
{
	public class ProfileUnitScrollView : UnitListWindow<ProfileUnitItemData>
	{
		[SerializeField] ProfileUnitTableViewController _scrollView;
		
		System.Action<ProfileUnitItemData> _onClickUnitItem;
		UnitVO _selectedUnitVO;

		List<UnitVO> _unitVOs
		{
			get { return App.core.unitVOs; }
		}
		public void Initialize(UnitVO selectedUnitVO, System.Action<ProfileUnitItemData> onClickUnitItem){
			_selectedUnitVO = selectedUnitVO;
			_onClickUnitItem = onClickUnitItem;
			Initialize (_unitVOs);
		}

		public override List<ProfileUnitItemData> CreateUnitListItemData ()
		{
			List<ProfileUnitItemData> unitListItemDatas = base.CreateUnitListItemData ();
			List<ProfileUnitItemData> newList = new List<ProfileUnitItemData>();
			foreach(var data in unitListItemDatas)
			{
				var d = data;
				d.onClick = ()=>{ OnClickUnitItem(d); };
				// isSelected is a function, not a stored flag, so each redraw compares against
				// whatever _selectedUnitVO holds at that moment.
				d.isSelected = ()=>{ return IsSelectedUnit(d); };
				newList.Add(data);
			}
			return newList;
		}

		protected override void UpdateScrollView (List<ProfileUnitItemData> data, bool fixPos = false)
		{
			_scrollView.Initialize (data, fixPos);
		}

		void OnClickUnitItem(ProfileUnitItemData data){
			_selectedUnitVO = data.unitVO;
			_onClickUnitItem(data);
			// Redraws the list so the highlight moves to the new selection.
			UpdateDatas(false);
		}

		bool IsSelectedUnit(ProfileUnitItemData data){
			return _selectedUnitVO == data.unitVO;
		}
	}
}
