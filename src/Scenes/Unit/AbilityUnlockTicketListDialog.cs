/*
 * Lists the ability-unlock tickets the player owns for one unit and passes the chosen ticket's
 * code back through a callback. Initialize stores the unit and callback in inherited fields,
 * filters and orders the ticket masters, preselects the first one, and fills the scroll view.
 * OnClideDecideButton reads that shared state, so Initialize has to run before the decide button
 * can be used.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.VO;
using UnityEngine;

namespace Scenes.Unit
{
  public class AbilityUnlockTicketListDialog : TicketListDialogBase
  {
    public void Initialize(UnitVO unitVO, System.Action<string> callback)
    {
      _unitVO = unitVO;
      _callback = callback;

      // Ordering by a bool in descending order puts true first. With rarity 4, a ticket with
      // kind_code "4" and sort_order 9 comes before one with kind_code "3" and sort_order 1.
      // Masters with a zero count are dropped.
      var itemMasters = MasterVO.Instance.item_masters.FindAll(a => a.have_num != 0 && a.kind == (int)ItemMasterVO.ITEM_KIND.ABILITY_UNLOCK_TICKET).OrderByDescending(a => a.kind_code == _unitVO.unitMaster.rarity.ToString()).ThenBy(a => a.sort_order).ToList();

      // An empty list leaves nothing selected and disables the decide button.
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
        // Each owned copy becomes its own entry, numbered across all masters. Counts of 2 and 1
        // give indices 0, 1 and 2.
        for (var i = 0; i < item.have_num; i++)
        {
          var listItem = new EnhanceTicketListItemData();
          listItem.itemMaster = item;
          listItem.index = index;
          // listItem is declared inside the loop, so each lambda reads the index of its own entry.
          listItem.isSelected = () => { return IsSelected(listItem.index); };
          listItem.onClick = () =>
          {
            OnClickItemIcon(listItem.index, item.code);
          };
          listItem.isGrayOut = _unitVO.unlocked_active_ability_positions.Count < _unitVO.unitMaster.max_active_ability_count && listItem.itemMaster.kind_code == _unitVO.rarity.ToString();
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
      // The checks run in order and stop at the first failure: no ticket selected, every ability
      // position already unlocked, or a kind_code that differs from the unit master's rarity. The
      // callback runs only when all three checks pass.
      if (string.IsNullOrEmpty(selectedItemCode))
      {
        Jalriren.SceneController.ShortMessage.Show("スキルアンロックの鍵が選択されていません");
      }
      else if (_unitVO.unlocked_active_ability_positions.Count >= _unitVO.unitMaster.max_active_ability_count)
      {
        Jalriren.SceneController.ShortMessage.Show("このスキルアンロックの鍵は使用できません");
      }
      else if (MasterVO.Instance.ItemMasterDic[selectedItemCode].kind_code != _unitVO.unitMaster.rarity.ToString())
      {
        Jalriren.SceneController.ShortMessage.Show("このスキルアンロックの鍵は使用できません");
      }
      else
      {
        _callback(selectedItemCode);
      }
    }
  }
}
