/*
 * Draws one weapon cell with a bookmark mark. For a selected weapon it also shows a marker and its
 * selection number. Clicks are forwarded to the data's onClick handler.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared {
  public class MultiSelectWeaponListItem<T> : WeaponList.WeaponListItem<T> where T : MultiSelectWeaponListItemData {
    [SerializeField] GameObject _selectedGO = null;
    [SerializeField] Text _selctedIndexText = null;
    [SerializeField] GameObject _bookmarkGO = null;
    public override void UpdateContent(T data) {
      base.UpdateContent(data);
      _bookmarkGO.SetActive(data.weaponVO.favorited);
      
      // An index of 0 means not selected. The number label's parent is toggled together with the
      // marker.
      if (data.selectedIndex > 0) {
        _selectedGO.SetActive(true);
        _selctedIndexText.text = data.selectedIndex.ToString();
        _selctedIndexText.transform.parent.gameObject.SetActive(true);
      } else {
        _selectedGO.SetActive(false);
        _selctedIndexText.transform.parent.gameObject.SetActive(false);
      }
    }

    /// <summary>
    /// 弓詳細画面から戻ってきた時に呼ぶ(再draw防止)
    /// </summary>
    public void UpdateSelectedIndex() {
      // Uses the same selection logic as UpdateContent but skips the base content redraw.
      if (data.selectedIndex > 0) {
        _selectedGO.SetActive(true);
        _selctedIndexText.text = data.selectedIndex.ToString();
        _selctedIndexText.transform.parent.gameObject.SetActive(true);
      } else {
        _selectedGO.SetActive(false);
        _selctedIndexText.transform.parent.gameObject.SetActive(false);
      }
    }

    public void OnClick() {
      // A cell with no handler ignores the click.
      if (_data.onClick != null) _data.onClick(_data.weaponVO);
    }
  }
}
