/*
 * Base weapon list that allows several weapons to be selected. The selection order is kept in
 * _selectedWeaponVOs and shown as a 1-based number on each item. InitListData resets the selection
 * before building the list. A click toggles a weapon in or out, and each change calls UpdateDatas.
 * CreateWeaponListItemData stamps every item with its selection index, and UpdateScrollView keeps
 * the latest list for SelectedWeaponCodes.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.SceneController;
using Jalriren.UI;
using Scenes.Shared.WeaponList;
using UnityEngine;
using Jalriren.VO;

namespace Scenes.Shared {
  public abstract class MultiSelectWeaponListGroup<T> : WeaponListGroup<T> where T : MultiSelectWeaponListItemData, new() {
    [SerializeField] GameObject _notHaveGO = null;
    protected List<WeaponVO> _selectedWeaponVOs = new List<WeaponVO>();
    protected List<T> _currentDatas = null;

    /// <summary>
    /// When true, clicking an unselected weapon only shows a message. Deselecting still works.
    /// </summary>
    protected bool isWeaponLevelMax = false;

    protected void InitListData(List<WeaponVO> listWeaponVOs) {
      _selectedWeaponVOs.Clear();
      Initialize(listWeaponVOs);
      UpdateDatas();
      _notHaveGO.SetActive(listWeaponVOs.Count == 0);
    }

    protected override void UpdateScrollView(List<T> listItemDatas) {
      _currentDatas = listItemDatas;
    }

    public override List<T> CreateWeaponListItemData() {
      var list = base.CreateWeaponListItemData();

      foreach (var data in list) {
        data.onClick = OnClickWeaponListItem;

        var alreadySelect = _selectedWeaponVOs.FirstOrDefault(a => a.id == data.weaponVO.id);
        // IndexOf(null) is -1, so an unselected weapon gets 0. The first selected weapon gets 1,
        // the second 2, and so on.
        data.selectedIndex = _selectedWeaponVOs.IndexOf(alreadySelect) + 1;
      }
      return list;
    }

    public virtual void OnClickWeaponListItem(WeaponVO weaponVO) {
      // Weapons are matched by id, not by reference.
      var alreadySelect = _selectedWeaponVOs.FirstOrDefault(a => a.id == weaponVO.id);
      if (alreadySelect != null) _selectedWeaponVOs.Remove(alreadySelect);
      else {
        if(isWeaponLevelMax) {
          ShortMessage.Show("これ以上強化できません");
          return;
        }
        _selectedWeaponVOs.Add(weaponVO);
      }
      UpdateDatas();
    }

    /// <summary>
    /// 選択された弓のリストを取得
    /// </summary>
    /// <returns>弓のリスト</returns>
    public List<WeaponVO> SelectedWeaponCodes() {
      // Reads the last list given to UpdateScrollView and returns weapons in list order, not
      // selection order. The list is null before any UpdateScrollView call.
      return _currentDatas.Where(a => a.selectedIndex > 0).Select(a => a.weaponVO).ToList();
    }
    
    public void OnClickAutoSelectButton(List<WeaponVO> weapons) {
      // Stores the caller's list itself, so later clicks add to and remove from that same list.
      _selectedWeaponVOs = weapons;
      UpdateDatas();
    }
  }
}
