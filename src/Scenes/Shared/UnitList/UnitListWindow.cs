/*
 * Base window for a unit list. It links the sort and filter balloons and rebuilds the list as
 * filter, then build item data, then sort, then move disabled units to the end. Subclasses supply
 * the scroll view update and may change item building, position editing, allowed factions and
 * equip handling. Show and Close slide the content with a tween lasting 0.1 seconds, and Close
 * deactivates the object only when its tween finishes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Jalriren.SceneController;
using Scenes.Shared;
using Jalriren.Sound;
using Jalriren.StaticValue;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.UI;

namespace Scenes.Shared.UnitList {
  /// <summary>
  /// ユニット管理画面のユニットリストです
  /// </summary>
  public abstract class UnitListWindow<T> : MonoBehaviour where T : UnitListItemData, new() {
    private const float CLOSE_ANCHORED_Y = -300f; 
    private const float SHOW_ANCHORED_Y = 0f;

    [SerializeField]
    private RectTransform _tweenContentRT;
    [SerializeField]
    private UnitSortBalloonCreator _sortBalloonCreator;

    protected UnitSortBalloon _sortBalloon {
      get { return _sortBalloonCreator.sortBalloon; }
    }
    //フィルターバルーン
    protected UnitFilterBalloon _filterBalloon {
      // Reached through the sort balloon, so the filter balloon exists only while that reference
      // is set.
      get { return _sortBalloonCreator.sortBalloon.unitFilterBalloon; }
    }
    //戦闘に出撃させるユニットのみ表示
    private bool _isEditBattleParty = true;
    /// <summary>
    /// Chooses whether filtering uses position (battle party) or unit kind (support).
    /// </summary>
    public bool IsEditBattleParty { get { return _isEditBattleParty; } }

    private List<UnitVO> _unitVOs;
    protected List<UnitVO> _showUnitVOs;

    public bool isShowWindow {
      get { return gameObject.activeSelf; }
    }

    public virtual bool ableEditPosition { get { return true; } }

    /// <summary>
    /// Read once in Initialize, so a subclass must set it before that call to restrict factions.
    /// </summary>
    protected List<int> ableEditGroupList { get; set; }

    protected virtual bool isNoEquip { get { return false; } }

    public void Initialize(List<UnitVO> unitVOs) {
      _unitVOs = unitVOs;
      // Both balloons refresh the list with fixPos set to true and close the other balloon before
      // opening.
      _sortBalloon.Initialize(() => {
        UpdateDatas(true);
      }, BeforeOpenBalloon, false);
      _filterBalloon.Initialize(() => {
        UpdateDatas(true);
      }, BeforeOpenBalloon,
      ableEditPosition, ableEditGroupList);
    }

    public virtual void Show() {
      gameObject.SetActive(true);
      UpdateDatas();
      //Tween
      DisposeTween();
      if (_tweenContentRT != null) {
        _currentTween = _tweenContentRT.anchoredPositionTo(0.1f, Vector2.up * SHOW_ANCHORED_Y, GoEaseType.Linear, false);
        _currentTween.setOnCompleteHandler((t) => {
          DisposeTween();
        });
        _currentTween.play();
      }
      OnShow();
    }

    public virtual void OnShow() {
      _filterBalloon.isShowParentWindow = true;
    }

    /// <summary>
    /// リスト用の要素を作成する
    /// </summary>
    public virtual List<T> CreateUnitListItemData() {
      List<T> list = new List<T>();
      foreach (var unitVO in _showUnitVOs) {
        // Needs T to have a parameterless constructor. status holds the saved sort type for each
        // item.
        T d = new T();
        d.unitVO = unitVO;
        d.status = SavableSingleton<SortStatus>.Instance.unit_sort_type;
        list.Add(d);
      }
      return list;
    }

    /// <summary>
    /// ユニットの配置データを更新する。
    /// </summary>
    protected void UpdateDatas(bool fixPos = false) {
      //フィルター済みの配列
      _showUnitVOs = _filterBalloon.GetFilteredList(_unitVOs, _isEditBattleParty);
      //リスト表示用の配列
      var listItemDataList = CreateUnitListItemData();
      //ソート
      var list = _sortBalloon.GetSortedList<T>(listItemDataList, isNoEquip);
      //力尽きているユニットは後ろで表示する
      list = list.OrderBy(a => a.enabled ? 0 : 1).ToList();
      //配置
      UpdateScrollView(list, fixPos);
    }

    protected abstract void UpdateScrollView(List<T> listItemDatas, bool fixPos = false);

    /// <summary>
    /// バルーン表示前処理
    /// 他のバルーンを閉じる
    /// </summary>
    protected void BeforeOpenBalloon() {
      //ソートは開いていたら閉じる
      if (_sortBalloon.isShowWindow) {
        _sortBalloon.Hide();
      }
      //フィルターは開いていたら閉じる
      if (_filterBalloon.isShowWindow) {
        _filterBalloon.Hide();
      }
    }

    /// <summary>
    /// ドロップダウンが表示されていたら隠す。なければ戦闘編成タブを非表示にする(EditBattlePartyScreenからの利用)
    /// </summary>
    public virtual void HideOneStep() {
      // Each call closes one layer: the sort balloon first, then the filter balloon, and only then
      // the window.
      if (_sortBalloon.isShowWindow) {
        _sortBalloon.Hide();
      } else if (_filterBalloon.isShowWindow) {
        _filterBalloon.Hide();
      } else {
        Close();
      }
    }

    /// <summary>
    /// ウィンドウを隠す
    /// </summary>
    public virtual void Close() {
      _sortBalloon.Hide();
      _filterBalloon.Hide();
      // Cleared before the tween starts, so the balloon treats its parent as closed right away.
      _filterBalloon.isShowParentWindow = false;
      //Tween
      if (_tweenContentRT != null) {
        DisposeTween();
        _currentTween = _tweenContentRT.anchoredPositionTo(0.1f, Vector2.up * CLOSE_ANCHORED_Y, GoEaseType.Linear, false);
        _currentTween.setOnCompleteHandler((t) => {
          DisposeTween();
          // Deactivation waits for the slide to y = -300 to finish.
          gameObject.SetActive(false);
        });
        _currentTween.play();
      }
      else {
        gameObject.SetActive(false);
      }
    }

    private GoTween _currentTween;
    private void DisposeTween() {
      if (_currentTween != null) {
        _currentTween.destroy();
        _currentTween = null;
      }
    }

    /// <summary>
    /// Only stores the flag. The list changes at the next UpdateDatas.
    /// </summary>
    public void SetIsEditBattleParty(bool isEditBattleParty) {
      _isEditBattleParty = isEditBattleParty;
    }
  }
}
