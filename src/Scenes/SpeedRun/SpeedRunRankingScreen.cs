/*
 * Ranking screen for speed runs that adds one tab per run to the base RankingScreen view.
 * Initialize hands the base class the first run's code and builds the tabs with the first one
 * selected. Clicking another tab asks the base class to reload for that run's code, and the
 * highlight moves only when the base class invokes the completion callback.
 */
using System.Collections.Generic;
using Scenes.Shared;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.SceneController;
using Jalriren.VO;

namespace Scenes.SpeedRun
{
    public class SpeedRunRankingScreen : RankingScreen
    {
        [SerializeField] Transform _tabListContent;
        [SerializeField] GameObject _tabListItemGO;

        private List<SpeedRunVO> _speedRunVOs;
        List<SpeedRunRankingTab> _createdTabs = new List<SpeedRunRankingTab>();
        private SpeedRunRankingTab _currentTab;

        public override RankingVO.KIND rankingKind
        {
            get { return RankingVO.KIND.SPEED_RUN; }
        }

        public void Initialize(List<SpeedRunVO> speedRunVOs, RankingResultVO rankingResultVO, RankingCategoryMasterVO rankingCategoryMasterVO)
        {
            _speedRunVOs = speedRunVOs;
            int index = 0;
            // Index 0 is used both for the base ranking and for the selected tab, so speedRunVOs
            // must not be empty.
            base.Initialize(rankingResultVO, speedRunVOs[index].code.ToString(), rankingCategoryMasterVO);

            CreateTabList(index);
        }

        void CreateTabList(int selectIndex)
        {
            ClearTabList();

            // Tabs are created in list order, so tab i belongs to run i and the selectIndex passed
            // in refers to both.
            foreach (var vo in _speedRunVOs)
            {
                var tab = GameObject.Instantiate(_tabListItemGO).GetComponent<SpeedRunRankingTab>();
                tab.Initialize(vo, OnClickTab);
                // Parenting with worldPositionStays false makes each clone take the layout of the
                // content.
                tab.transform.SetParent(_tabListContent, false);
                tab.gameObject.SetActive(true);
                _createdTabs.Add(tab);
            }

            UpdateSelectedTab(_createdTabs[selectIndex]);
        }

        void UpdateSelectedTab(SpeedRunRankingTab tab)
        {
            _currentTab = tab;

            foreach (var t in _createdTabs)
            {
                // Exactly one tab, the one passed in, ends up selected.
                t.SetSelected(t == tab);
            }
        }

        void OnClickTab(SpeedRunRankingTab tab)
        {
            // Clicking the tab that is already selected does nothing, which avoids a reload.
            if (_currentTab == tab)
            {
                return;
            }

            UpdateRewardOrRanking(tab.SpeedRunVO.code.ToString(), () =>
            {
                UpdateSelectedTab(tab);
            });
        }

        void ClearTabList()
        {
            _createdTabs.Clear();

			foreach (Transform tr in _tabListContent)
            {
                // The template is skipped if it lives under the content, so clearing does not
                // destroy the object that new tabs are cloned from.
                if (tr.gameObject == _tabListItemGO)
                {
                    continue;
                }
                Destroy(tr.gameObject);
            }

            _currentTab = null;
        }
    }
}
