/*
 * Drives a filter popup for a unit list, keeping one faction and one position filter in the saved
 * FilterStatus singleton, where 0 means no filter. Initialize must run first: it stores the
 * callbacks, marks which faction buttons are off-limits, clears a saved faction that is not
 * allowed, and builds the toggles from the saved values. A toggle change only counts while the
 * window is open. It writes the new value, calls the change callback, redraws the summary icons
 * and saves. GetFilteredList reads the same saved values to narrow a unit list.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.StaticValue;
using Jalriren.VO;
using Scenes.MageWars;
using Scenes.Shared.Icon;
using System;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared.UnitList {
  /// <summary>
  /// ユニット一覧のフィルター用バルーンウィンドウです。
  /// </summary>
  public class UnitFilterBalloon : MonoBehaviour {
    [SerializeField]
    private GameObject _windowGO;
    [SerializeField]
    private Transform _groupFilterToggleParent;
    [SerializeField]
    private Transform _positionFilterToggleParent;
    [SerializeField]
    private Text _filterGroupText;
    [SerializeField]
    private ForceIcon _filterGroupIcon;
    [SerializeField]
    private Text _filterPositionText;
    [SerializeField]
    private PositionIcon _filterPositionIcon;
    [SerializeField]
    private ForceIcon _doubleFilterGroupIcon;
    [SerializeField]
    private PositionIcon _doubleFilterPositionIcon;
    [SerializeField]
    private GameObject _allIcon;
    [SerializeField]
    private CanvasGroup _positionFilterCanvasGroup;
    [SerializeField]
    private Text _positionFilterText;
    [SerializeField]
    private GameObject _disablePositionFilterButtonGO;
    [SerializeField]
    private List<GameObject> _groupDisableButtonGO;

    /// <summary>
    /// Called at the start of every Show, so Show throws if Initialize has not supplied it.
    /// </summary>
    private Action _beforeShow;
    /// <summary>
    /// Null-checked before each call, so passing null only skips the list refresh.
    /// </summary>
    private Action _onChangeFilter;
    //フィルター可能なグループ
    private List<int> _groupFilterList;

    /// <summary>
    /// Toggle children under _positionFilterToggleParent are matched to this list by order, so the
    /// first child stands for FRONT.
    /// </summary>
    public static List<UnitMasterVO.POSITION_TYPE> PositionList = new List<UnitMasterVO.POSITION_TYPE>() {
      UnitMasterVO.POSITION_TYPE.FRONT,
      UnitMasterVO.POSITION_TYPE.MIDDLE,
      UnitMasterVO.POSITION_TYPE.REAR
    };

    //グループのリスト
    public static List<UnitMasterVO.GROUP> GroupList = new List<UnitMasterVO.GROUP>() {
      UnitMasterVO.GROUP.SATURNAEL,
      UnitMasterVO.GROUP.BEELZEBUB,
      UnitMasterVO.GROUP.AZAZEL,
      UnitMasterVO.GROUP.SAMAEL,
    };

    public bool isShowWindow {
      get { return _windowGO.activeSelf; }
    }
    public bool isShowParentWindow { get; set; }

    public void Initialize(Action onChangeFilter, Action beforeShow, bool isAblePositionFilter = true, List<int> groupFilterList = null) {
      _onChangeFilter = onChangeFilter;
      _beforeShow = beforeShow;
      _groupFilterList = groupFilterList;
      //すべてのボタンを無効化しておく
      _groupDisableButtonGO.ForEach(a => a.SetActive(false));
      // A null or empty list means no restriction, and every disable button stays hidden.
      if (groupFilterList != null && groupFilterList.Count != 0) {
        //クエスト指定のグループのみフィルター可能
        for (var i = 0; i < _groupDisableButtonGO.Count; i++) {
          // Button i stands for faction code i + 1. With an allowed list {2, 4}, the disable
          // overlays for codes 1 and 3 are shown.
          _groupDisableButtonGO[i].SetActive(!groupFilterList.Contains(i + 1)); //間違えてボタンを隠さないように、要素数の分回す
        }
        //フィルタリングしたくないグループをフィルタしていた場合解除する
        if (!groupFilterList.Contains(SavableSingleton<FilterStatus>.Instance.unit_group)) {
          // Resetting to 0 removes the faction filter rather than keeping a filter the player
          // could not clear.
          SavableSingleton<FilterStatus>.Instance.unit_group = 0;
        }
      }
      //武器種フィルター無効
      _positionFilterCanvasGroup.blocksRaycasts = isAblePositionFilter;
      // Only the alpha changes: it drops to 0.5 when the position filter is disabled and otherwise
      // keeps its current value.
      _positionFilterText.color = new Color(_positionFilterText.color.r, _positionFilterText.color.g, _positionFilterText.color.b, !isAblePositionFilter ? 0.5f : _positionFilterText.color.a);
      _disablePositionFilterButtonGO.SetActive(!isAblePositionFilter);
      // Runs before the toggles are built so the summary already matches any faction reset made
      // above.
      UpdateFilterIcons();
      InitializeGroupToggleGroup();
      InitializePositionToggleGroup();
    }
    /// <summary>
    /// Closes any open balloon through the callback first, so only one balloon is visible at a
    /// time.
    /// </summary>
    public void Show() {
      _beforeShow();
      if (!isShowWindow) {
        _windowGO.SetActive(true);
      }
    }
    public void Hide() {
      if (isShowWindow) {
        _windowGO.SetActive(false);
      }
    }

    /// <summary>
    /// Throws if there are more children than PositionList entries. isOn is set before the listener
    /// is attached, so restoring the saved state triggers no update or sound.
    /// </summary>
    private void InitializePositionToggleGroup() {
      int index = 0;
      foreach (Transform child in _positionFilterToggleParent) {
        var pos = PositionList[index];
        var toggle = child.GetComponent<Toggle>();
        // Positions are stored as their integer enum values, so a saved 0 leaves every toggle off.
        toggle.isOn = (SavableSingleton<FilterStatus>.Instance.unit_position == (int)pos);
        SetToggleText(toggle);
        toggle.onValueChanged.AddListener((isOn) => {
          SetToggleText(toggle);
          if (isOn) {
            // Turning a toggle off stores 0, which clears the position filter instead of keeping
            // the last value.
            UpdateCurrentPosition((int)pos);
          } else {
            UpdateCurrentPosition(0);
          }
          SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
        });
        index++;
      }
    }

    /// <summary>
    /// Follows the same pattern as the position toggles, with children matched to GroupList by
    /// order, so the first child is SATURNAEL.
    /// </summary>
    private void InitializeGroupToggleGroup() {
      int index = 0;
      foreach (Transform child in _groupFilterToggleParent) {
        // Copied into a local so each listener closure keeps its own faction code rather than the
        // loop counter.
        var cacheGroupType = (int)GroupList[index];
        var toggle = child.GetComponent<Toggle>();
        toggle.isOn = (SavableSingleton<FilterStatus>.Instance.unit_group == cacheGroupType);
        SetToggleText(toggle);
        toggle.onValueChanged.AddListener((isOn) => {
          SetToggleText(toggle);
          if (isOn) {
            UpdateCurrentGroup(cacheGroupType);
          } else {
            UpdateCurrentGroup(0);
          }
          SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
        });
        index++;
      }
    }

    /// <summary>
    /// Returns early while the window is hidden, so toggle changes made then are neither saved nor
    /// reported.
    /// </summary>
    private void UpdateCurrentPosition(int position) {
      //表示されていない場合更新しない
      if (!isShowWindow) {
        return;
      }
      SavableSingleton<FilterStatus>.Instance.unit_position = position;
      if (_onChangeFilter != null) {
        _onChangeFilter();
      }
      UpdateFilterIcons();
      // Saves after the callback and the icon redraw, so the new filter persists across sessions.
      SavableSingleton<FilterStatus>.Instance.Save();
    }

    private void UpdateCurrentGroup(int group) {
      //表示されていない場合更新しない
      if (!isShowWindow) {
        return;
      }
      SavableSingleton<FilterStatus>.Instance.unit_group = group;
      if (_onChangeFilter != null) {
        _onChangeFilter();
      }
      UpdateFilterIcons();
      SavableSingleton<FilterStatus>.Instance.Save();
    }

    private void SetToggleText(Toggle toggle) {
      // Each toggle needs a descendant named "Label" with a Text component.
      var t = toggle.FindDeep("Label", true).GetComponent<Text>();
      t.color = !toggle.isOn ? UIStaticValues.DISABLE_TOGGLE_TEXT_COLOR : UIStaticValues.ENABLE_TOGGLE_TEXT_COLOR;
    }

    /// <summary>
    /// 選択しているUnitファイルのフィルターアイコンを更新する
    /// </summary>
    private void UpdateFilterIcons() {
      //ユニットアイコン
      _filterGroupIcon.transform.parent.gameObject.SetActive(false);
      // Every summary element is hidden first, so only the branch chosen below is left visible.
      _filterPositionIcon.transform.parent.gameObject.SetActive(false);
      _doubleFilterGroupIcon.transform.parent.gameObject.SetActive(false);
      _allIcon.SetActive(false);
      var group = SavableSingleton<FilterStatus>.Instance.unit_group;
      var position = SavableSingleton<FilterStatus>.Instance.unit_position;
      //武器種と勢力が設定されてる
      if (group != 0 && position != 0) {
        _doubleFilterGroupIcon.transform.parent.gameObject.SetActive(true);
        _doubleFilterGroupIcon.SetIcon(group);
        _doubleFilterPositionIcon.SetIcon(position);
      }
      //勢力のみ
      else if (group != 0) {
        _filterGroupIcon.transform.parent.gameObject.SetActive(true);
        _filterGroupIcon.SetIcon(group);
        _filterGroupText.text = MageWarsForceSelectScreen.unitGroupDic[group];
      }
      //武器種のみ
      else if (position != 0) {
        _filterPositionIcon.transform.parent.gameObject.SetActive(true);
        _filterPositionIcon.SetIcon(position);
        _filterPositionText.text = UnitMasterVO.GetPositionLabel(position);
      }
      //指定無し
      else {
        _allIcon.SetActive(true);
      }
    }


    /// <summary>
    /// フィルターを加えたリストを生成します。
    /// </summary>
    public List<UnitVO> GetFilteredList(List<UnitVO> unitVOs, bool isEditBattleParty) {
      // Each filter value of 0 turns that filter into a pass-through.
      int group = SavableSingleton<FilterStatus>.Instance.unit_group;
      bool notFilterGroup = (group == 0);
      int position = SavableSingleton<FilterStatus>.Instance.unit_position;
      bool notFilterPosition = (position == 0);
      //勢力フィルター
      var newList = unitVOs.Where(a => { return (notFilterGroup || (group == a.unitMaster.group)); }).ToList();
      //グループ限定フィルター(クエスト)
      if (_groupFilterList != null && _groupFilterList.Count != 0) {
        // This quest restriction applies on top of the player's own faction choice, even when that
        // choice is 0.
        newList = newList.Where(a => {
          return _groupFilterList.Contains(a.unitMaster.group);
        }).ToList();
      }
      //戦闘編成の場合
      if (isEditBattleParty) {
        //武器種フィルター
        newList = newList.Where(a => { return (notFilterPosition || (a.unitMaster.ableToSetPosList.Contains((UnitMasterVO.POSITION_TYPE)position))); }).ToList();
      }
      //支援編成
      else {
        // A null unit_kind means no kind filter. Otherwise only units of that exact kind are kept.
        var kind = SavableSingleton<FilterStatus>.Instance.unit_kind;
        //ユニットタイプフィルター
        newList = newList.Where(a => { return kind == null || kind == a.unitMaster.kind; }).ToList();
      }
      return newList;
    }

    public void DisablePositionFilter() {
      // The message names the currently saved position label.
      ShortMessage.Show("この位置には武器種が" + UnitMasterVO.GetPositionLabel(SavableSingleton<FilterStatus>.Instance.unit_position) + "のユニットのみ配置可能です");
    }

    public void DisableGroupFilter(int groupCode) {
      // groupCode must be a key of groupLabelDic.
      ShortMessage.Show(UnitMasterVO.groupLabelDic[groupCode] + "勢力は使用が制限されています");
    }
  }
}
