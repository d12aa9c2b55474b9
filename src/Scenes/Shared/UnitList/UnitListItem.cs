/*
 * Shows one unit as a cell in a table view. UnitListItemData carries the unit, its status value,
 * an enabled flag and optional HP/MP overrides. UnitListItem builds its icon on first use, redraws
 * it on each UpdateContent, and on long press opens an info dialog for the unit it last showed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Jalriren.VO;
using Jalriren.StaticValue;
using Jalriren.SceneController;
using Scenes.Shared.Icon;
using Jalriren.Core;
using Jalriren.UI;

namespace Scenes.Shared.UnitList {
  /// <summary>
  /// ユニット状態表示領域です
  /// </summary>
  public class UnitListItemData {
    public UnitVO unitVO;
    public int status;
    public bool enabled = true;
    /// <summary>
    /// -1 means not set, so the getter falls back to the unit's own stats. Setting 30 returns 30,
    /// while leaving it unset returns statusVO.hp.
    /// </summary>
    private int _hp = -1;
    public int hp {
      set { _hp = value; }
      get { return _hp == -1 ? unitVO.statusVO.hp : _hp; }
    }
    private int _mp = -1;
    public int mp {
      set { _mp = value; }
      get { return _mp == -1 ? unitVO.statusVO.mp : _mp; }
    }
  }

  /// <summary>
  /// ユニット一覧の要素です
  /// </summary>
  public class UnitListItem<T> : TableViewCell<T> where T : UnitListItemData {
    [SerializeField]
    Transform unitIconParent;

    protected T _data;

    private UnitIcon x_unitIcon;
    /// <summary>
    /// Created on first access and reused afterwards. It is placed under unitIconParent at anchored
    /// position zero without keeping world position.
    /// </summary>
    protected UnitIcon unitIcon {
      get {
        if (x_unitIcon == null) {
          x_unitIcon = Instantiate(App.prefabs.unitIcon).GetComponent<UnitIcon>();
          x_unitIcon.transform.SetParent(unitIconParent, false);
          x_unitIcon.GetRectTransform().anchoredPosition = Vector2.zero;
        }
        return x_unitIcon;
      }
    }

    public override void UpdateContent(T data) {
      // Stored so OnLongClick can show the unit this cell currently holds.
      _data = data;
      base.UpdateContent(data);

      unitIcon.Initialize(data.unitVO, data.status, data.hp, data.mp, false);
      unitIcon.transform.localScale = Vector3.one * 0.9f;
      // Disabled units are tinted gray.
      unitIcon.SetIconColor(data.enabled ? Color.white : Color.gray);
    }

    protected virtual bool ableOnLongClick {
      get { return true; }
    }

    public virtual void OnLongClick() {
      if (ableOnLongClick) {
        // Uses _data, so UpdateContent must have run before a long press.
        var dialog = Instantiate(DialogManager.unitInfoDialogPrefab).GetComponent<UnitInfoDialog>();
        dialog.Initialize(_data.unitVO, false);
        DialogManager.Open(dialog, true, false);
      }
    }
  }
}
