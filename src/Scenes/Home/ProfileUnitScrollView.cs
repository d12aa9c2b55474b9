/*
 * Builds the unit list for the profile icon screen from owned units. Each item's click is wired to
 * record the selection and notify the screen.
 */
using System;
using Jalriren.Core;
using Jalriren.VO;
using Jalriren.Util;
using Scenes.Shared.UnitList;
using UnityEngine;

namespace Scenes.Home
{
    public class ProfileUnitScrollView : UnitListController<ProfileUnitItemData>
    {
        private Action<ProfileUnitItemData> _onClickItem;
        public void Initialize(UnitVO selectedUnitVO, Action<ProfileUnitItemData> onClickItem)
        {
            // Keeps only units with have_num above zero, sorted by rarity descending and then by
            // ID ascending.
            var unitVOs = App.core.unitVOs.FindAll(a => a.have_num > 0);
            unitVOs.Sort(UnitVO.SortByRareDescThenIdAsc);

            for (int i = 0; i < unitVOs.Count; ++i)
            {
                var selectedUnitItemData = new ProfileUnitItemData();
                var unitVO = unitVOs[i];
                selectedUnitItemData.unitVO = unitVO;
                // Compares against the latest click, which every item's onClick stores in
                // selectedUnitVO, so the cursor follows the chosen unit.
                selectedUnitItemData.isSelected = () => selectedUnitVO != null && unitVO.unit_code == selectedUnitVO.unit_code;
                // The indexer throws if a unit has no UnitRelationshipMasterDic entry.
                selectedUnitItemData.unitRelationship = MasterVO.Instance.UnitRelationshipMasterDic[unitVO.unit_code];
                selectedUnitItemData.onClick = () => { selectedUnitVO = unitVO; onClickItem(selectedUnitItemData); };

                // Items are appended to tableData, not swapped in for existing rows.
                tableData.Add(selectedUnitItemData);
            }

            _onClickItem = onClickItem;
        }
    }
}
