/*
 * Drives the unit picker for one guardian slot. It builds list item data tagged with the guardian
 * base and the chosen unit, keeps the current choice in _unitVO, and reports each change through
 * the callback given to Initialize. Initialize has to run before Show. Show sets the slot context
 * and overwrites the saved sort type, and Close restores the sort type read in Initialize. Every
 * click or detach ends with UpdateDatas, so the list redraws with the new selection.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.VO;
using Scenes.Shared.UnitList;
using UnityEngine;

namespace Scenes.Garden.GardianDeploy.UnitList
{
    public class GuardianUnitWindow : UnitListWindow<GuardianUnitListItemData>
    {
        [SerializeField]
        private GuardianUnitScrollView _scrollView;
        private Action<UnitVO> _onClickUnit;
        private GuardianBaseVO _guardianBaseVO;
        private UnitVO _unitVO;
        /// <summary>
        /// Sort type read from the saved sort status in Initialize and written back in Close, so
        /// the temporary sort set by Show does not persist.
        /// </summary>
        private int _sortType;

        public void Initialize(List<UnitVO> unitVOs, GardenVO gardenVO, Action<UnitVO> onClickUnit)
		{
            _sortType = SavableSingleton<SortStatus>.Instance.unit_sort_type;
            this.Initialize(unitVOs);
            _sortBalloon.Initialize(() => UpdateDatas(true), BeforeOpenBalloon, true);
            _onClickUnit = onClickUnit;
        }

        public void Show(UnitVO unitVO, GuardianBaseVO guardianBaseVO, UnitSortBalloon.TYPE sortType)
        {
            // Writes the caller's sort type into the shared saved setting before base.Show, then
            // refreshes the balloon's label to match.
            SavableSingleton<SortStatus>.Instance.unit_sort_type = (int)sortType;
            _sortBalloon.UpdateSortTypeLabel();
            _unitVO = unitVO;
            _guardianBaseVO = guardianBaseVO;
            base.Show();
        }

        public override List<GuardianUnitListItemData> CreateUnitListItemData()
        {
            var datas = base.CreateUnitListItemData();
            foreach (var data in datas)
            {
                data.onClick = OnClickUnitListItem;
                data.guardianBaseVO = _guardianBaseVO;
                // Only the item whose id equals the current choice is selected; with no choice,
                // every item is unselected.
                data.selected = _unitVO != null &&  _unitVO.id == data.unitVO.id;
            }
            return datas;
        }

        protected override void UpdateScrollView(List<GuardianUnitListItemData> datas, bool fixPos = false)
        {
            _scrollView.Init(datas, fixPos);
        }

        public void OnClickUnitListItem(UnitVO unitVO)
        {
            // Compares by id, so a different UnitVO object with the same id counts as the same
            // selection.
            if (_unitVO != null && unitVO != null && _unitVO.id == unitVO.id)
            {
                // Clicking the unit that is already chosen clears the choice, so the callback
                // receives null.
                _unitVO = null;
            }
            else
            {
                _unitVO = unitVO;
            }

            if (_onClickUnit != null)
            {
                _onClickUnit(_unitVO);
            }
            UpdateDatas();
        }

        public void OnClickDetachButton()
        {
            // Detach always clears the choice and reports null, whatever was chosen before.
            _unitVO = null;
            
            if (_onClickUnit != null)
            {
                _onClickUnit(_unitVO);
            }
            UpdateDatas();
        }

        public override void Close()
        {
            SavableSingleton<SortStatus>.Instance.unit_sort_type = _sortType;
            base.Close();
        }

        /// <summary>
        /// Only closes the sort balloon when it is showing; the window itself stays open.
        /// </summary>
        public override void HideOneStep()
        {
            if (_sortBalloon.isShowWindow)
            {
                _sortBalloon.Hide();
            }
        }
    }
}
