/*
 * Lists the owned items of kind 110 for one unit and returns the chosen item's code through a
 * callback. Initialize stores the unit and callback in inherited fields, orders the items and
 * preselects the first, then builds one list entry per owned copy. OnClideDecideButton checks that
 * selection against the unit's soul grade and rarity before calling back, so Initialize must run
 * first.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.VO;
using UnityEngine;

namespace Scenes.Unit
{
  public class EnhanceTicketListDialog : TicketListDialogBase
  {

    public void Initialize(UnitVO unitVO, System.Action<string> callback)
    {
      _unitVO = unitVO;
      _callback = callback;

      // Items whose kind_code equals the unit master's rarity sort first, because true orders
      // before false in a descending sort. Within each group, items follow sort_order.
      var itemMasters = MasterVO.Instance.item_masters.FindAll(a => a.have_num != 0 && (a.kind == 110)).OrderByDescending(a => a.kind_code == _unitVO.unitMaster.rarity.ToString()).ThenBy(a => a.sort_order).ToList();

      selectedItemCode = itemMasters.Count == 0 ? null : itemMasters[0].code;
      _decideButton.interactable = !string.IsNullOrEmpty(selectedItemCode);

      _scrollView.Init(CreateInventoryListItemDatas(itemMasters), true);
      _nonTextGO.SetActive(itemMasters.Count == 0);
      SetRightGroupInfo();
    }

    private List<EnhanceTicketListItemData> CreateInventoryListItemDatas(List<ItemMasterVO> itemMasters)
    {
      var listItemData = new List<EnhanceTicketListItemData>();

      int index = 0;
      foreach (var item in itemMasters)
      {
        // Each owned copy gets its own entry. Counts of 3 and 1 give entries with indices 0 to 3.
        for (var i = 0; i < item.have_num; i++)
        {
          var listItem = new EnhanceTicketListItemData();
          listItem.itemMaster = item;
          listItem.index = index;
          listItem.isSelected = () => { return IsSelected(listItem.index); };
          listItem.onClick = () =>
          {
            OnClickItemIcon(listItem.index, item.code);
          };

          // The gray-out flag is set when the unit's soul grade is below GOLD and the item's
          // kind_code matches the unit's rarity.
          listItem.isGrayOut = _unitVO.soulGradeColor < EnhancementGradeMasterVO.SOUL_GRADE_COLOR.GOLD && listItem.itemMaster.kind_code == _unitVO.rarity.ToString();

          listItemData.Add(listItem);

          if (string.IsNullOrEmpty(selectedItemCode))
          {
            selectedItemCode = item.code;
            selectedItemIndex = index;
          }

          index++;
        }
      }

      return listItemData;
    }

    public void OnClideDecideButton()
    {
      // The checks run in order: a selection must exist, the soul grade must still be below GOLD,
      // and the item's kind_code must match the rarity. Only after that does the callback receive
      // the code.
      if (string.IsNullOrEmpty(selectedItemCode))
      {
        Jalriren.SceneController.ShortMessage.Show("ソウル結晶が選択されていません");
      }
      else if ((int)_unitVO.soulGradeColor >= (int)EnhancementGradeMasterVO.SOUL_GRADE_COLOR.GOLD)
      {
        Jalriren.SceneController.ShortMessage.Show("このソウル結晶は使用できません");
      }
      else if (MasterVO.Instance.ItemMasterDic[selectedItemCode].kind_code != _unitVO.unitMaster.rarity.ToString())
      {
        Jalriren.SceneController.ShortMessage.Show("このソウル結晶は使用できません");
      }
      else
      {
        _callback(selectedItemCode);
      }
    }
  }
}
