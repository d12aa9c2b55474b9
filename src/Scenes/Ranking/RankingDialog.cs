/*
 * Shows a ranking for one code that can be paged by term and switched by category. Create loads
 * the first page, then builds, fills and opens the dialog inside the load callback, so the dialog
 * never appears without data. The term and category buttons change _count or
 * _rankingCategoryMasterVO, reload through the ranking proxy, redraw the player's own row and the
 * list, and only then update the matching label.
 */
namespace Scenes.Ranking {
  using Jalriren.Core;
  using Jalriren.SceneController;
  using Jalriren.VO;
  using System.Collections.Generic;
  using System.Linq;
  using UnityEngine;
  using UnityEngine.UI;

  public class RankingDialog : DialogBase {
    [SerializeField]
    private RankingScrollView _scrollView = default;

    [SerializeField]
    private RankingItem _ownRankingItem = default;

    [SerializeField]
    private Text _termText = default;

    [SerializeField]
    private GameObject _prevTermButton = default;

    [SerializeField]
    private GameObject _nextTermButton = default;

    [SerializeField]
    private Text _categoryText = default;

    private RankingCategoryMasterVO _rankingCategoryMasterVO;
    private string _code;
    private RankingResultVO _rankingResultVO;
    private int _category;
    private int _count;
    private int _maxCount;

    public static void Create(GameObject prefab, TowerMasterVO towerMasterVO) {
      Create(prefab, RankingVO.KIND.TOWER, towerMasterVO.code);
    }
    /// <summary>
    /// If there is no default category for this kind and player, a short message is shown and
    /// nothing is loaded or opened. The first request asks for term 0, and the count in its result
    /// becomes both the starting term and the maximum term in Initialize.
    /// </summary>
    private static void Create(GameObject prefab, RankingVO.KIND kind, string code) {
      var rankingCategoryMasterVO = RankingCategoryMasterVO.DefaultCategoryFor(kind, App.core.playerVO);
      if (rankingCategoryMasterVO == null) {
        ShortMessage.Show("存在しないランキングです");
        return;
      }
      App.proxy.rankingProxy.LoadRanking(rankingCategoryMasterVO, code, 0, rankingResultVO => {
        var rankingDialog = Instantiate(prefab).GetComponent<RankingDialog>();
        rankingDialog.Initialize(rankingCategoryMasterVO, code, rankingResultVO);
        DialogManager.Open(rankingDialog);
      });
    }

    /// <summary>
    /// Moves forward one term and wraps past the maximum back to 1; with _maxCount 3, a _count of 3
    /// becomes 1.
    /// </summary>
    public void OnClickRightButton() {
      _count++;
      if (_count > _maxCount) {
        _count = 1;
      }
      LoadRanking(SetTerm);
    }

    /// <summary>
    /// Moves back one term and wraps below 1 to the maximum; with _maxCount 3, a _count of 1
    /// becomes 3.
    /// </summary>
    public void OnClickLeftButton() {
      _count--;
      if (_count <= 0) {
        _count = _maxCount;
      }
      LoadRanking(SetTerm);
    }

    /// <summary>
    /// Moves to the next entry after the current category among the masters for which
    /// IsOtherCategory returns true, wrapping from the last entry to the first. If the current
    /// category is not in that list, the first entry is used.
    /// </summary>
    public void OnClickCategoryButton() {
      var validCategoryMasters = MasterVO.Instance.ranking_category_masters
      .Where(a => _rankingCategoryMasterVO.IsOtherCategory(a))
      .ToArray();

      var numCategories = validCategoryMasters.Count();

      var nextCategoryIndex = 0;

      for (var i = 0; i < numCategories; i++) {
        var categoryMasterVO = validCategoryMasters[i];
        if (_rankingCategoryMasterVO == categoryMasterVO) {
          nextCategoryIndex = i + 1;
          break;
        }
      }
      if (nextCategoryIndex >= numCategories) {
        nextCategoryIndex = 0;
      }
      _rankingCategoryMasterVO = validCategoryMasters[nextCategoryIndex];
      LoadRanking(SetCategory);
    }

    public void Initialize(RankingCategoryMasterVO rankingCategoryMasterVO, string code, RankingResultVO rankingResultVO) {
      _rankingCategoryMasterVO = rankingCategoryMasterVO;
      _code = code;
      _rankingResultVO = rankingResultVO;
      _count = rankingResultVO.count;
      _maxCount = rankingResultVO.count;
      SetOwnRankingItem();
      SetTerm();
      SetCategory();
      UpdateData();
    }

    /// <summary>
    /// Stores the new result, redraws the own row and the list, and then runs the callback, so each
    /// label is updated after the data it describes.
    /// </summary>
    private void LoadRanking(System.Action callback) {
      App.proxy.rankingProxy.LoadRanking(_rankingCategoryMasterVO, _code, _count, rankingResultVO => {
        this._rankingResultVO = rankingResultVO;
        SetOwnRankingItem();
        UpdateData();
        callback();
      });
    }

    private void UpdateData() {
      var itemDataList = BuildItemData();
      _scrollView.Initialize(itemDataList);
    }

    private List<RankingItemData> BuildItemData() {
      var list = new List<RankingItemData>();
      foreach (var rankingVO in _rankingResultVO.rankings) {
        list.Add(new RankingItemData {
          rankingVO = rankingVO
        });
      } 
      return list;
    }

    private void SetOwnRankingItem() {
      _ownRankingItem.UpdateContent(new RankingItemData {
        rankingVO = _rankingResultVO.self_ranking
      });
    }

    /// <summary>
    /// The previous-term button shows only while _count is at or above _maxCount, and the next-term
    /// button only while it is below; with _maxCount 3, term 3 shows only the previous button and
    /// term 2 only the next button.
    /// </summary>
    private void SetTerm() {
      _termText.text = _rankingResultVO.termLabel;
      _prevTermButton.SetActive(_count > _maxCount - 1);
      _nextTermButton.SetActive(_count < _maxCount);
    }

    private void SetCategory() {
      _categoryText.text = _rankingCategoryMasterVO.categoryLabel;
    }
  }
}
