/*
 * Shows the unit list in the unit menu, marks the selected unit and reports each selection through
 * a callback. Initialize loads the list through the base class, then selects the given first unit.
 * That immediately refreshes the list and invokes the callback once.
 */
using System.Collections.Generic;
using System;
using Jalriren.VO;
using Scenes.Shared.UnitList;

namespace Scenes.Unit.UnitList
{
  public class MainUnitListWindow : UnitListWindow<MainUnitListItemData>
  {
    [UnityEngine.SerializeField] MainUnitListScrollView _scrollView;

    Action<Jalriren.VO.UnitVO> _onSelectedUnit;
    Jalriren.VO.UnitVO _selectedUnitVO;

    public void Initialize(List<UnitVO> unitVOs, UnitVO firstSelectedUnit, Action<UnitVO> onSelectedUnit)
    {
      Initialize(unitVOs);

      _selectedUnitVO = firstSelectedUnit;
      _onSelectedUnit = onSelectedUnit;
      // Selecting the first unit here invokes onSelectedUnit right away, even if firstSelectedUnit
      // is null.
      OnClickUnitListItem(_selectedUnitVO);
    }

    public override void OnShow()
    {
    }

    protected override void UpdateScrollView(List<MainUnitListItemData> listItemDatas, bool fixPos = false)
    {
      _scrollView.Init(listItemDatas, fixPos);
    }

    public override List<MainUnitListItemData> CreateUnitListItemData()
    {
      List<MainUnitListItemData> listItemDatas = base.CreateUnitListItemData();

      foreach (MainUnitListItemData itemData in listItemDatas)
      {
        itemData.onClick = OnClickUnitListItem;
        // Units are compared by id, so an item is marked even when its VO is a different object
        // with the same id.
        itemData.selected = _selectedUnitVO != null && _selectedUnitVO.id == itemData.unitVO.id;
      }

      return listItemDatas;
    }

    public void OnClickUnitListItem(Jalriren.VO.UnitVO unitVO)
    {
      // The selection is stored before UpdateDatas, because CreateUnitListItemData reads
      // _selectedUnitVO to set each item's selected flag.
      _selectedUnitVO = unitVO;
      UpdateDatas();

      if (_onSelectedUnit != null)
      {
        _onSelectedUnit(unitVO);
      }
    }
  }
}
