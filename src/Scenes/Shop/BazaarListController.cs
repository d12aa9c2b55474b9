/*
 * Displays bazaar items in a scroll list ordered by BazaarSortManager, and each row's callbacks
 * report the item master code. Initialize registers ReLoadList with the sort manager, so a sort
 * change re-sorts and rebuilds the rows from the same bazaarItems. The mode flags choose the UI:
 * isBuy shows the reload button in place of the description, and the filter button appears only
 * when isWeapon is 2.
 */
using Jalriren.VO;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shop
{
  public class BazaarListController : MonoBehaviour
  {
    [SerializeField] private Animator _animator = null;
    [SerializeField] private BazaarListScrollView _scrollView = null;
    [SerializeField] private GameObject _descriptionGO = null;
    [SerializeField] private GameObject _reLoadButton = null;
    [SerializeField] private GameObject _filterButton = null;
    [SerializeField] private BazaarSortManager _bazaarSortmanager = null;

    public Animator animator {
      get {
        return _animator;
      }
    }

    public void Initialize(List<BazaarItem> bazaarItems, Func<BazaarItem, bool> isActive, Action<string> onClick, Action<string> onClickDetail, bool isBuy, int isWeapon = 0) {
      // isWeapon goes to the sort manager unchanged; callers that omit it pass 0.
      _bazaarSortmanager.Initialize(isWeapon, () => ReLoadList(bazaarItems, isActive, onClick, onClickDetail));
      _scrollView.Init(CreateBazaarListItemData(_bazaarSortmanager.GetSortedList(bazaarItems), isActive, onClick, onClickDetail));
      _descriptionGO.SetActive(!isBuy);
      _reLoadButton.SetActive(isBuy);
      _filterButton.SetActive(isWeapon == 2);
    }

    private void ReLoadList(List<BazaarItem> bazaarItems, Func<BazaarItem, bool> isActive, Action<string> onClick, Action<string> onClickDetail) {
      _scrollView.Init(CreateBazaarListItemData(_bazaarSortmanager.GetSortedList(bazaarItems), isActive, onClick, onClickDetail));
    }

    private List<BazaarListItemData> CreateBazaarListItemData(List<BazaarItem> bazaarItems, Func<BazaarItem, bool> isActive, Action<string> onClick, Action<string> onClickDetail) {
      var datas = new List<BazaarListItemData>();
      foreach (var item in bazaarItems) {
        var data = new BazaarListItemData();
        data.item = item;
        // isActive is wrapped rather than called, so a row's state is evaluated each time the row
        // asks, not fixed when the list is built.
        data.isActive = () => isActive(item);
        data.onClick = () => onClick(item.itemMaster.code);
        data.onClickDetailButton = () => onClickDetail(item.itemMaster.code);
        datas.Add(data);
      }
      return datas;
    }
  }
}
