/*
 * Fills one reusable table row of a ranking from a RankingListItemVO: the rank, name, player rank,
 * power and score texts, plus a marker for the viewer's own entry. UpdateContent stores the item
 * and then runs the section updaters, which read all data through the rankingVO property, so it
 * must run before any of them. Pending face icon loads are kept in a list and disposed together.
 */
namespace Scenes.Shared
{
    using System;
    using System.Collections.Generic;
    using Jalriren.Core;
    using Jalriren.UI;
    using Jalriren.VO;
    using UnityEngine;
    using UnityEngine.UI;

    public class RankingListItem : TableViewCell<RankingListItemVO>
    {
        public override void UpdateContent(RankingListItemVO rankingListItemVO)
        {
            // Stored first because every updater below reads the row data through rankingVO, which
            // returns null until this is set.
            this._rankingListItemVO = rankingListItemVO;
            // The normal layout is forced on every update; the high-rank group is hidden, and
            // UpdateHighRankPlayerInfo does nothing while it stays hidden.
            this._highRankPlayerInfoGO.SetActive(false);
            this._normalPlayerInfoGO.SetActive(true);
            this._selfGroupGO.SetActive(rankingListItemVO.is_own);
            this.UpdateNormalPlayerInfo();
            this.UpdateCommonInfo();
        }

        private RankingVO rankingVO
        {
            get
            {
                if (this._rankingListItemVO != null)
                {
                    return this._rankingListItemVO.rankingVO;
                }
                return null;
            }
        }

        private void UpdateHighRankPlayerInfo()
        {
            if (!this._highRankPlayerInfoGO.activeSelf)
            {
                return;
            }
            // Only the child named Rank plus the rank number stays active; for example rank 2
            // shows Rank2 and hides its siblings.
            foreach (Transform current in this._rankGroupGO.transform)
            {
                current.gameObject.SetActive(current.name == "Rank" + this.rankingVO.rank);
            }
            this._highRankPlayerInfoGO.FindDeep("Name", false).FindDeep("Text", false).GetComponent<Text>().text = this.rankingVO.ranker_name;
            this.SetUnitFaceIcon(this.rankingVO.ranker_appearance_code);
        }

        private void UpdateNormalPlayerInfo()
        {
            if (!this._normalPlayerInfoGO.activeSelf)
            {
                return;
            }
            this._normalPlayerInfoGO.FindDeep("Rank", false).GetComponent<Text>().text = this.rankingVO.rank_text;
            this._normalPlayerInfoGO.FindDeep("Name", false).GetComponent<Text>().text = this.rankingVO.ranker_name;
            this._normalPlayerInfoGO.FindDeep("SelfGroup", true).SetActive(this._rankingListItemVO.is_own);
        }

        private void UpdateCommonInfo()
        {
            this._playerRank.text = this.rankingVO.ranker_rank_text;
            this._totalPower.text = this.rankingVO.ranker_power_text;
            this._score.text = this.rankingVO.score;
        }

        public void SetUnitFaceIcon(string appearance_code)
        {
            // Pending loads are disposed and the image hidden; nothing happens when no image is
            // assigned.
            if (this._unitFaceIconRawImage != null)
            {
                this.DisposeLoadSubscription();
                this._unitFaceIconRawImage.enabled = false;
            }
        }
        private void DisposeLoadSubscription()
        {
            if (this._loadSubs != null)
            {
                // Null entries are skipped, and the list itself is released afterwards, so
                // whatever adds loads next must create a new one.
                foreach (IDisposable current in this._loadSubs)
                {
                    if (current != null)
                    {
                        current.Dispose();
                    }
                }
                this._loadSubs.Clear();
                this._loadSubs = null;
            }
        }

        [SerializeField] private GameObject _highRankPlayerInfoGO;

        [SerializeField] private RawImage _unitFaceIconRawImage;

        [SerializeField] private GameObject _rankGroupGO;

        [SerializeField] private GameObject _normalPlayerInfoGO;

        [SerializeField] private GameObject _selfGroupGO;

        [SerializeField] private GameObject _barGO;

        [SerializeField] private Text _playerRank;

        [SerializeField] private Text _totalPower;

        [SerializeField] private Text _score;

        private RankingListItemVO _rankingListItemVO;

        private List<IDisposable> _loadSubs;
    }

    public class RankingListItemVO
    {
        public bool is_own;

        public bool isHighRanker
        {
            get
            {
                // Ranks 1 to 3 count as high rankers; because the test is <= 3, a rank of zero or
                // below counts too.
                return this.rankingVO.rank <= 3;
            }
        }

        /// <summary>
        /// Initialized so rankingVO is not null for a freshly built item.
        /// </summary>
        public RankingVO rankingVO = new RankingVO();
    }
}
