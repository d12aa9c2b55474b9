/*
 * Screen showing either a paged ranking list with the player's own row, or the reward list for the
 * same ranking round. Initialize sets the category and takes the round count from the first
 * result, then UpdateData fills the ranking group and the term header. The left and right buttons
 * cycle _count through 1.._countMax, and the toggle switches between ranking and rewards. Each of
 * these goes through UpdateRewardOrRanking, which loads asynchronously through the ranking proxy
 * and runs its callback before redrawing. UI objects are looked up by name under the screen on
 * first use and cached. RankingScrollView is the fixed-cell table used for the ranking rows.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.VO;
using Jalriren.Util;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared {
    public class RankingScreen : ScreenBase {
        [SerializeField]
        GameObject _rewardListItemPrefab;
        [SerializeField]
        GameObject _rankingFilterWindowPrefab;

        protected Text _title;
        protected GameObject _termGroup;
        protected GameObject _rankingGroup;
        protected GameObject _rewardGroup;
        protected GameObject _selfInfo;
        protected RawImage _unitIconRowImage;
        protected RankingScrollView _rankingScrollView;
        protected Transform _rewardListContent;
        protected Text _rewardButtonLabel;
        protected GameObject _nothingText;
        protected GameObject _rewardNothingText;
        protected Text _categoryFilterButtonText;

        /// <summary>
        /// Last loaded result; in reward mode only its rewards list is replaced, while in ranking
        /// mode the whole object is replaced.
        /// </summary>
        protected RankingResultVO _rankingResultVO;
        protected RankingCategoryMasterVO _categoryMaster;

        protected bool _isReward = false;
        /// <summary>
        /// _count is the round being viewed, starting at 1, and _countMax is the highest round,
        /// both taken from the result given to Initialize.
        /// </summary>
        protected int _count;
        protected int _countMax;
        protected string _code;

        List<IDisposable> _loadSubs;

        public virtual RankingVO.KIND rankingKind {
            get { return RankingVO.KIND.TOWER; }
        }

        /// <summary>
        /// Each accessor below finds its object by name on first use and caches it, so these
        /// hierarchy names must match the screen prefab.
        /// </summary>
        protected Text title {
            get {
                if (_title == null) {
                    _title = transform.FindDeep("TitleBg").FindDeep("Title").GetComponent<Text>();
                }
                return _title;
            }
        }

        protected GameObject termGroup {
            get {
                if (_termGroup == null) { _termGroup = transform.FindDeep("TermGroup"); }
                return _termGroup;
            }
        }

        protected GameObject rankingGroup {
            get {
                if (_rankingGroup == null) { _rankingGroup = transform.FindDeep("RankingGroup"); }
                return _rankingGroup;
            }
        }

        protected GameObject rewardGroup {
            get {
                if (_rewardGroup == null) { _rewardGroup = transform.FindDeep("RewardGroup"); }
                return _rewardGroup;
            }
        }

        protected GameObject selfInfo {
            get {
                // Searched under rankingGroup rather than the whole screen, so SelfInfo must sit
                // inside RankingGroup.
                if (_selfInfo == null) { _selfInfo = rankingGroup.FindDeep("SelfInfo"); }
                return _selfInfo;
            }
        }

        protected RawImage unitIconRowImage {
            get {
                if (_unitIconRowImage == null) { _unitIconRowImage = selfInfo.FindDeep("UnitIcon").GetComponent<RawImage>(); }
                return _unitIconRowImage;
            }
        }

        protected RankingScrollView rankingScrollView {
            get {
                if (_rankingScrollView == null) { _rankingScrollView = rankingGroup.FindDeep("RankingScrollView").GetComponent<RankingScrollView>(); }
                return _rankingScrollView;
            }
        }

        protected Transform rewardListContent {
            get {
                if (_rewardListContent == null) { _rewardListContent = rewardGroup.FindDeep("RewardScrollView").FindDeep("Content").transform; }
                return _rewardListContent;
            }
        }

        protected Text rewardButtonLabel {
            get {
                if (_rewardButtonLabel == null) { _rewardButtonLabel = transform.FindDeep("RewardButton").FindDeep("Text").GetComponent<Text>(); }
                return _rewardButtonLabel;
            }
        }

        protected GameObject nothingText {
            get {
                if (_nothingText == null) { _nothingText = transform.FindDeep("NothingText"); }
                return _nothingText;
            }
        }
        protected GameObject rewardNothingText {
            get {
                if (_rewardNothingText == null) { _rewardNothingText = transform.FindDeep("RewardNothingText"); }
                return _rewardNothingText;
            }
        }

        protected Text categoryFilterButtonText {
            get {
                if (_categoryFilterButtonText == null) { _categoryFilterButtonText = transform.FindDeep("CategoryFilterButton").FindDeep("Text", false).GetComponent<Text>(); }
                return _categoryFilterButtonText;
            }
        }

        /// <summary>
        /// Write-only; setting it also relabels the filter button, for example a categoryLabel of
        /// "1-10" shows as "RANK1-10".
        /// </summary>
        RankingCategoryMasterVO categoryMaster {
            set {
                categoryFilterButtonText.text = "RANK" + value.categoryLabel;
                _categoryMaster = value;
            }
        }

        /// <summary>
        /// The screen opens on the round given by rankingResultVO.count, which is also the highest
        /// round the arrows can reach, and always in ranking view.
        /// </summary>
        public virtual void Initialize(RankingResultVO rankingResultVO, string code, RankingCategoryMasterVO categoryMaster) {
            this.categoryMaster = categoryMaster;
            _isReward = false;
            _countMax = _count = rankingResultVO.count;
            UpdateData(rankingResultVO, code);
        }

        /// <summary>
        /// Replaces the shown result and code but keeps the round counters and view mode as they
        /// are.
        /// </summary>
        public void UpdateData(RankingResultVO rankingResultVO, string code) {
            _rankingResultVO = rankingResultVO;
            _code = code;
            UpdateRankingGroup();
            UpdateTerm();
        }

        void UpdateRankingGroup() {
            // Skipped while the reward view is shown; toggling back reloads the ranking and
            // redraws it.
            if (!rankingGroup.activeSelf) return;
            UpdateSelfInfo();
            UpdateScrollView();
        }

        void UpdateScrollView() {
            var rankingItemList = new List<RankingListItemVO>();
            foreach (var rankingVO in _rankingResultVO.rankings) {
                var rankingListItemVO = new RankingListItemVO();
                rankingListItemVO.rankingVO = rankingVO;
                // Marks the player's own row by matching ranker ids; with no self ranking, no row
                // is marked.
                rankingListItemVO.is_own = _rankingResultVO.self_ranking != null && rankingVO.ranker_id == _rankingResultVO.self_ranking.ranker_id;
                rankingItemList.Add(rankingListItemVO);
            }
            rankingScrollView.Init(rankingItemList, true);
        }

        void UpdateSelfInfo() {
            // Without a self ranking, the placeholder text is shown instead of the player's row.
            if (_rankingResultVO.self_ranking != null) {
                nothingText.SetActive(false);
                selfInfo.SetActive(true);

                var rankingVO = _rankingResultVO.self_ranking;
                selfInfo.FindDeep("Rank", false).FindDeep("Text", false).GetComponent<Text>().text = rankingVO.rank_text;
                selfInfo.FindDeep("Name", false).FindDeep("Text", false).GetComponent<Text>().text = rankingVO.ranker_name;
                selfInfo.FindDeep("RankerRank", false).FindDeep("Text", false).GetComponent<Text>().text = rankingVO.ranker_rank_text;
                selfInfo.FindDeep("RankerPower", false).FindDeep("Text", false).GetComponent<Text>().text = rankingVO.ranker_power_text;
                selfInfo.FindDeep("Score", false).FindDeep("Text", false).GetComponent<Text>().text = rankingVO.score;
                // Relies on _categoryMaster, which Initialize sets through the categoryMaster
                // setter before any update.
                selfInfo.FindDeep("CategoryText", false).GetComponent<Text>().text = "対象RANK\n" + _categoryMaster.categoryLabel + "中";

                SetUnitFaceIcon(rankingVO.ranker_appearance_code);
            }
            else {
                nothingText.SetActive(true);
                selfInfo.SetActive(false);
            }
        }

        void UpdateRewardGroup() {
            if (!rewardGroup.activeSelf) return;
            // Old items are destroyed first so repeated loads do not stack rows.
            ClearRewardList();
            // The empty-list text shows only when there are no rewards; each reward then gets an
            // item with a running index starting at 0.
            rewardNothingText.SetActive(_rankingResultVO.rewards.Count == 0);
            var idx = 0;
            foreach (var rewardVO in _rankingResultVO.rewards) {
                var item = Instantiate<GameObject>(_rewardListItemPrefab, rewardListContent, false).GetComponent<RankingRewardListItem>();
                item.Initialize(rewardVO, idx++);
            }
        }

        /// <summary>
        /// Steps to the next round and wraps past _countMax back to 1; for example, with _countMax
        /// 3, round 3 goes to 1. The term header is refreshed in the load callback, before the list
        /// redraws.
        /// </summary>
        public void OnClickRightButton() {
            ++_count;
            if (_count > (_countMax)) {
                _count = 1;
            }
            UpdateRewardOrRanking(null, UpdateTerm);
        }

        /// <summary>
        /// Steps to the previous round and wraps below 1 to _countMax; for example, with _countMax
        /// 3, round 1 goes to 3.
        /// </summary>
        public void OnClickLeftButton() {
            --_count;
            if (_count <= 0) {
                _count = _countMax;
            }
            UpdateRewardOrRanking(null, UpdateTerm);
        }

        public void OnClickToggleButton()
        {
            // The mode is flipped before loading so that UpdateRewardOrRanking sends the matching
            // request.
            _isReward = !_isReward;
            // The group visibility changes in the callback, which runs before UpdateRewardGroup or
            // UpdateRankingGroup checks activeSelf, so the group just made visible gets drawn.
            UpdateRewardOrRanking(null, () =>
            {
                rankingGroup.SetActive(!_isReward);
                rewardGroup.SetActive(_isReward);
            });
        }

        /// <summary>
        /// A non-null code replaces the stored code for this load and later ones. The button label
        /// and title change at once, while the data and callback wait for the load.
        /// </summary>
        protected void UpdateRewardOrRanking(string code = null, Action callback = null) {
            if (code != null) {
                _code = code;
            }

            if (_isReward)
            {
                rewardButtonLabel.text = "ランキング";
                title.text = "報酬";
                // Reward loads ignore _count and only overwrite the rewards of the current result,
                // so the term and ranking data stay as they were.
                App.proxy.rankingProxy.LoadRankingRewards(_categoryMaster, _code, (vos) => {
                    _rankingResultVO.rewards = vos;
                    if (callback != null) {
                        callback();
                    }
                    UpdateRewardGroup();
                });
            }
            else
            {
                rewardButtonLabel.text = "ランキング報酬";
                title.text = "ランキング";
                // Ranking loads fetch round _count and replace the whole result, including its
                // term dates.
                App.proxy.rankingProxy.LoadRanking(_categoryMaster, _code, _count, (VO) => {
                    _rankingResultVO = VO;
                    if (callback != null) {
                        callback();
                    }
                    UpdateRankingGroup();
                });
            }
        }

        /// <summary>
        /// Builds the header from the result's start and end dates. The end year is left out when
        /// it equals the start year, so a term within one year prints its year once and a term
        /// crossing a year boundary prints both years.
        /// </summary>
        void UpdateTerm() {
            var begDate = _rankingResultVO.beginning_at;
            var endDate = _rankingResultVO.end_at;
            var text = " (" + begDate.Year + "年" + begDate.Month + "月" + begDate.Day + "日〜";
            if (begDate.Year != endDate.Year) {
                text += endDate.Year + "年";
            }
            text += endDate.Month + "月" + endDate.Day + "日)";
            termGroup.FindDeep("Text", true).GetComponent<Text>().text = "第" + _count + "回目" + text;
            // The left arrow is hidden on round 1 and the right arrow on the last round.
            termGroup.FindDeep("Left", true).SetActive(_count > 1);
            termGroup.FindDeep("Right", true).SetActive(_count < _countMax);
        }

        /// <summary>
        /// Hides the icon image and disposes any pending load subscriptions.
        /// </summary>
        public void SetUnitFaceIcon(string appearance_code) {
            if (unitIconRowImage != null) {
                DisposeLoadSubscription();
                unitIconRowImage.enabled = false;
            }
        }

        /// <summary>
        /// Disposes each non-null subscription and then drops the list, so a second call does
        /// nothing.
        /// </summary>
        private void DisposeLoadSubscription() {
            if (_loadSubs != null) {
                foreach (var sub in _loadSubs) {
                    if (sub != null) {
                        sub.Dispose();
                    }
                }
                _loadSubs.Clear();
                _loadSubs = null;
            }
        }

        void ClearRewardList() {
            foreach (Transform tr in rewardListContent) {
                Destroy(tr.gameObject);
            }
            // Scrolls the content back to the top and stops any fling, so a new reward list starts
            // at its first item.
            rewardListContent.localPosition = new Vector3(rewardListContent.localPosition.x, 0f, rewardListContent.localPosition.z);
            rewardGroup.FindDeep("RewardScrollView", true).GetComponent<ScrollRect>().velocity = Vector2.zero;
        }

        /// <summary>
        /// Pending loads are released before the base screen disposal runs.
        /// </summary>
        protected override void Dispose() {
            DisposeLoadSubscription();
            base.Dispose();
        }
    }

    /// <summary>
    /// Table of ranking rows in which every cell has the same width and height set in the
    /// inspector, whatever the index.
    /// </summary>
    public class RankingScrollView : TableViewController<RankingListItemVO> {
        [SerializeField]
        float _cellWidthAtIndex = 880f;
        [SerializeField]
        float _cellHeightAtIndex = 40f;

        /// <summary>
        /// Replaces the table data and redraws; fixPos is passed straight to UpdateContents.
        /// </summary>
        public void Init(List<RankingListItemVO> vos, bool fixPos = true) {
            tableData = vos;
            UpdateContents(fixPos);
        }

        protected override float CellWidthAtIndex(int index) {
            return _cellWidthAtIndex;
        }
        protected override float CellHeightAtIndex(int index) {
            return _cellHeightAtIndex;
        }
    }
}
