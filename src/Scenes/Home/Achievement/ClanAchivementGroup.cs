/*
 * Builds a panel of two clan-raid achievement lists: one whose rows show enemy units and one whose
 * rows show active abilities, plus an all-complete button and a deadline label. Init stores three
 * callbacks, and Show must run after it. Show filters the master achievement table by kind 61 and
 * 62 and by availability at one timestamp, then rebuilds both lists, the deadline text and the two
 * reward icons. Each list keeps one row per group_code, preferring a status 2 entry, and every
 * status 2 entry from either list goes into a shared list that enables the all-complete button.
 * Completing one entry or all of them goes through the achievement proxy, whose callback rebuilds
 * the lists, opens a reward dialog, refreshes badges and invokes the onAchieve callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Extensions;
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Home.Achievement
{
    public class OldClanAchievementGroup : MonoBehaviour
    {
        [SerializeField] private OldClanRaidEnemyScrollView _clanRaidEnemyScrollView;
        [SerializeField] private GameObject _nonClanRaidEnemyGO;
        [SerializeField] private ItemIcon _clanRaidEnemyRewardIcon;

        [SerializeField] private OldClanRaidLimitBreakScrollView _clanRaidLimitBreakScrollView;
        [SerializeField] private GameObject _nonClanRaidLimitBreakGO;
        [SerializeField] private ItemIcon _clanRaidLimitBreakRewardIcon;

        [SerializeField] private MyButton _allCompleteButton;
        [SerializeField] private Text _restTimeText;

        /// <summary>
        /// Snapshots taken by Show and read by every private builder below; before Show they are
        /// null, so calling those builders first would throw on Count.
        /// </summary>
        private List<AchievementMasterVO> _raidEnemyAchievementMasterVOs;
        private List<AchievementMasterVO> _limitBreakAchievementMasterVOs;

        private System.Action<string> _onClickRaidEnemyIcon;
        private System.Action<int> _onClickRaidLimitBreakIcon;
        private System.Action _onAchieve;

        /// <summary>
        /// Status 2 entries gathered from both lists. UpdateClanAchievementList clears and refills
        /// it, the all-complete button's enabled state depends on it, and OnCompleteAllButton sums
        /// its rewards.
        /// </summary>
        private readonly List<AchievementMasterVO> _ableToCompleteAchievementList = new List<AchievementMasterVO>();

        /// <summary>
        /// Stores the callbacks only. The enemy icon callback receives kind_code as a string, and
        /// the ability icon callback receives it parsed to int.
        /// </summary>
        public void Init(System.Action<string> onClickRaidEnemyIcon, System.Action<int> onClickRaidLimitBreakIcon,
            System.Action onAchieve)
        {
            _onClickRaidEnemyIcon = onClickRaidEnemyIcon;
            _onClickRaidLimitBreakIcon = onClickRaidLimitBreakIcon;
            _onAchieve = onAchieve;
        }

        public void Show()
        {
            // One timestamp judges both kinds, so the two lists agree on availability.
            var now = App.Now;
            _raidEnemyAchievementMasterVOs =
                MasterVO.Instance.achievement_masters.FindAll(a => a.kind == 61 && a.IsAvailable(now));
            _limitBreakAchievementMasterVOs =
                MasterVO.Instance.achievement_masters.FindAll(a => a.kind == 62 && a.IsAvailable(now));

            UpdateClanAchievementList();

            SetRestTimes();

            SetRewardIcon();
        }

        /// <summary>
        /// The deadline comes from the first enemy-kind entry's endAt. If there are none, the text
        /// keeps its previous value, and ability entries never set it.
        /// </summary>
        private void SetRestTimes()
        {
            if (_raidEnemyAchievementMasterVOs.Count > 0)
            {
                _restTimeText.text = $"期限：{Utils.GetRemainingText(_raidEnemyAchievementMasterVOs[0].endAt)}";
            }
        }

        /// <summary>
        /// Each icon shows the first reward item of the first entry of its kind and assumes that
        /// entry has at least one reward; an empty kind leaves its icon untouched.
        /// </summary>
        private void SetRewardIcon()
        {
            if (_raidEnemyAchievementMasterVOs.Count > 0)
            {
                _clanRaidEnemyRewardIcon.Initialize(_raidEnemyAchievementMasterVOs[0].reward_item_masters[0].item_code,
                    51.2f, 0, false, false);
            }

            if (_limitBreakAchievementMasterVOs.Count > 0)
            {
                _clanRaidLimitBreakRewardIcon.Initialize(_limitBreakAchievementMasterVOs[0].reward_item_masters[0].item_code,
                    51.2f, 0, false, false);
            }
        }

        private void UpdateClanAchievementList()
        {
            // The clear must come first because both Create methods append to the shared list, and
            // the button state is read only after both have run.
            _ableToCompleteAchievementList.Clear();
            CreateRaidEnemyList();
            CreateRaidLimitBreakList();
            _allCompleteButton.interactable = _ableToCompleteAchievementList.Count > 0;
        }

        private void CreateRaidEnemyList()
        {
            // Drops status 3 and above, then moves status 2 entries ahead. Example: entries
            // A1(status 1), A2(2), B3(3), B4(2), where the letter is the group_code, become A2,
            // B4, A1. OrderByDescending is stable, so the original order holds within each half.
            var sortedMasterVOs = _raidEnemyAchievementMasterVOs.Where(v => v.status < 3).OrderByDescending(x => x.status == 2).ToList();
            var filteredMasterVOs = new List<AchievementMasterVO>();

            // Keeps the first entry seen per group_code, so a status 2 entry beats lower statuses
            // of its group; the example above ends as A2 and B4, and A1 is skipped.
            foreach (var achievement in sortedMasterVOs)
            {
                if (filteredMasterVOs.Count( vo => vo.group_code == achievement.group_code ) == 0)
                {
                    filteredMasterVOs.Add( achievement );
                }
            }

            var datas = new List<OldClanRaidEnemyListItemData>();
            // Each row's achieve button calls OnClickCompleteButton, and its icon forwards
            // kind_code to the Init callback.
            filteredMasterVOs.ForEach(a =>
            {
                var data = new OldClanRaidEnemyListItemData
                {
                    achievementMasterVO = a,
                    onClickAchieve = OnClickCompleteButton,
                    onClickIcon = achievementMasterVO => _onClickRaidEnemyIcon.Invoke(achievementMasterVO.kind_code)
                };
                datas.Add(data);
            });
            _clanRaidEnemyScrollView.Init(datas);

            // The empty-state object shows only when no row survived filtering.
            _nonClanRaidEnemyGO.SetActive(datas.Count == 0);
            // Takes status 2 entries from the sorted list, not the deduplicated one, so same-group
            // entries hidden from the view still count toward the all-complete button.
            _ableToCompleteAchievementList.AddRange(sortedMasterVOs.FindAll(a => a.status == 2));
        }

        /// <summary>
        /// Same steps as CreateRaidEnemyList for kind 62. The icon handler parses kind_code with
        /// int.Parse, which throws on a non-numeric code.
        /// </summary>
        private void CreateRaidLimitBreakList()
        {
            var sortedMasterVOs = _limitBreakAchievementMasterVOs.Where(v => v.status < 3).OrderByDescending(x => x.status == 2).ToList();
            var filteredMasterVOs = new List<AchievementMasterVO>();

            foreach (var achievement in sortedMasterVOs)
            {
                if (filteredMasterVOs.Count( vo => vo.group_code == achievement.group_code ) == 0)
                {
                    filteredMasterVOs.Add( achievement );
                }
            }

            var datas = new List<OldClanRaidLimitBreakListItemData>();
            filteredMasterVOs.ForEach(a =>
            {
                var data = new OldClanRaidLimitBreakListItemData
                {
                    achievementMasterVO = a,
                    onClickAchieve = OnClickCompleteButton,
                    onClickIcon = achievementMasterVO => _onClickRaidLimitBreakIcon.Invoke(int.Parse(achievementMasterVO.kind_code))
                };
                datas.Add(data);
            });
            _clanRaidLimitBreakScrollView.Init(datas);

            _nonClanRaidLimitBreakGO.SetActive(datas.Count == 0);
            _ableToCompleteAchievementList.AddRange(sortedMasterVOs.FindAll(a => a.status == 2));
        }

        private void OnClickCompleteButton(AchievementMasterVO achievementMasterVO)
        {
            // The reward list is built before the request so the callback can show it once the
            // proxy answers.
            var rewardlist = new List<ItemVO>();
            achievementMasterVO.reward_item_masters.ForEach( reward => rewardlist.Add( new ItemVO( reward.item_code, reward.amount ) ) );

            // The proxy's completion callback. It rebuilds both lists from the snapshots taken in
            // Show rather than querying the master table again, then opens the reward dialog,
            // refreshes badges and notifies the owner.
            void Achieved(int rankWill)
            {
                UpdateClanAchievementList();
                var dialog = GetItemDialog.Build(rewardlist, "クラン任務報酬", null);
                DialogManager.Open(dialog, false);

                App.core.badgeVO.UpdateAll();
                _onAchieve?.Invoke();
            }

            // The proxy receives the player-side achievement record held by the master entry, not
            // the master entry itself.
            var achievement = achievementMasterVO.achievement;
            App.proxy.achievementProxy.Complete(achievement,
                Achieved);
        }

        /// <summary>
        /// Merges the rewards of every collected status 2 entry by item_code, summing amounts.
        /// Example: entries paying X×10, and X×5 plus Y×1, give X×15 and Y×1.
        /// </summary>
        public void OnCompleteAllButton()
        {
            var rewardlist = new List<ItemVO>();
            _ableToCompleteAchievementList.ForEach( achievement =>
            {
                achievement.reward_item_masters.ForEach( rewardMaster =>
                {
                    var foundVO = rewardlist.FirstOrDefault( a => a.item_code == rewardMaster.item_code );
                    if ( foundVO != null )
                    {
                        foundVO.num += rewardMaster.amount;
                    }
                    else 
                    {
                        rewardlist.Add( new ItemVO( rewardMaster.item_code, rewardMaster.amount ) );
                    }
                } );
            } );

            void Achieved(int rankWill)
            {
                UpdateClanAchievementList();
                var dialog = GetItemDialog.Build(rewardlist, "クラン任務報酬", null);
                DialogManager.Open(dialog, false);

                App.core.badgeVO.UpdateAll();
                _onAchieve?.Invoke();
            }

            // The request passes the fixed value 7 rather than the collected entries; the merged
            // list is used only for the dialog.
            App.proxy.achievementProxy.CompleteAll(7,
                Achieved);
        }
    }

    /// <summary>
    /// Row payload for the enemy list: the master entry plus the two handlers the cell wires to its
    /// buttons.
    /// </summary>
    public class OldClanRaidEnemyListItemData
    {
        public AchievementMasterVO achievementMasterVO;
        public Action<AchievementMasterVO> onClickAchieve;
        public Action<AchievementMasterVO> onClickIcon;
    }

    public class OldClanRaidEnemyListItem : TableViewCell<OldClanRaidEnemyListItemData>
    {
        [SerializeField] private EnemyIcon _enemyIcon;
        [SerializeField] private Text _enemyNameText;
        [SerializeField] private Text _achieveNumText;
        [SerializeField] private Button _achieveButton;
        [SerializeField] private Button _enemyIconButton;

        public override void UpdateContent(OldClanRaidEnemyListItemData data)
        {
            base.UpdateContent(data);

            var achievementMasterVO = data.achievementMasterVO;
            var achievementVO = achievementMasterVO.achievement;
            // The enemy is looked up by kind_code, so every entry shown here needs a key in
            // EnemyUnitMasterDic.
            var enemyUnit = MasterVO.Instance.EnemyUnitMasterDic[achievementMasterVO.kind_code];
            _enemyIcon.Set(enemyUnit, 1);

            // Progress comes from the player-side record, with 0 when there is none. Example: no
            // record and a target of 5 prints 0/5.
            var achieve = achievementVO != null ? achievementVO.kind_amount : 0;
            _achieveNumText.text = achieve + "/" + achievementMasterVO.kind_amount;
            _enemyNameText.text = enemyUnit.name.ToMinistry(8);
            // The achieve button appears only when a player record exists at status 2. Listeners
            // are removed before adding, so repeated UpdateContent calls on the same cell do not
            // stack handlers.
            _achieveButton.gameObject.SetActive(achievementVO != null && achievementVO.status == 2);
            _achieveButton.onClick.RemoveAllListeners();
            _achieveButton.onClick.AddListener(() => { data.onClickAchieve.Invoke(achievementMasterVO); });
            // The icon button is disabled whenever the achieve button is visible.
            _enemyIconButton.interactable = !_achieveButton.gameObject.activeSelf;
            _enemyIconButton.onClick.RemoveAllListeners();
            _enemyIconButton.onClick.AddListener(() => { data.onClickIcon.Invoke(data.achievementMasterVO); });
            
            // The parent refresh is deferred through Utils.NextFrameCall instead of running right
            // after the text change.
            Utils.NextFrameCall(() =>
            {
                _achieveNumText.transform.parent.gameObject.Refresh();
            });
        }
    }

    /// <summary>
    /// Every cell gets the same serialized width and height regardless of index; Init swaps in the
    /// new data and redraws.
    /// </summary>
    public class OldClanRaidEnemyScrollView : TableViewController<OldClanRaidEnemyListItemData>
    {
        [SerializeField] private float _cellWidthAtIndex;
        [SerializeField] private float _cellHeightAtIndex;

        public void Init(List<OldClanRaidEnemyListItemData> vos)
        {
            tableData = vos;
            UpdateContents(false);
        }

        protected override float CellWidthAtIndex(int index)
        {
            return _cellWidthAtIndex;
        }

        protected override float CellHeightAtIndex(int index)
        {
            return _cellHeightAtIndex;
        }
    }

    public class OldClanRaidLimitBreakListItemData
    {
        public AchievementMasterVO achievementMasterVO;
        public Action<AchievementMasterVO> onClickAchieve;
        public Action<AchievementMasterVO> onClickIcon;
    }

    public class OldClanRaidLimitBreakListItem : TableViewCell<OldClanRaidLimitBreakListItemData>
    {
        [SerializeField] private Scenes.Shared.SkillIconCreator _skillIcon;
        [SerializeField] private Text _skillNameText;
        [SerializeField] private Text _achieveNumText;
        [SerializeField] private Button _achieveButton;
        [SerializeField] private Button _skillIconButton;

        public override void UpdateContent(OldClanRaidLimitBreakListItemData data)
        {
            base.UpdateContent(data);

            var achievementMasterVO = data.achievementMasterVO;
            var achievementVO = achievementMasterVO.achievement;
            // kind_code is parsed to int to index ActiveAbilityMasterDic, so entries here need
            // numeric codes present in that table.
            var skill = MasterVO.Instance.ActiveAbilityMasterDic[int.Parse(achievementMasterVO.kind_code)];
            _skillIcon.SetBy(skill);

            var achieve = achievementVO != null ? achievementVO.kind_amount : 0;
            _achieveNumText.text = achieve + "/" + achievementMasterVO.kind_amount;
            _skillNameText.text = skill.name.ToMinistry(8);
            // The visibility, listener reset and icon-disable rules are the same as in the enemy
            // cell.
            _achieveButton.gameObject.SetActive(achievementVO != null && achievementVO.status == 2);
            _achieveButton.onClick.RemoveAllListeners();
            _achieveButton.onClick.AddListener(() => { data.onClickAchieve.Invoke(achievementMasterVO); });
            _skillIconButton.interactable = !_achieveButton.gameObject.activeSelf;
            _skillIconButton.onClick.RemoveAllListeners();
            _skillIconButton.onClick.AddListener(() => { data.onClickIcon.Invoke(data.achievementMasterVO); });
            
            Utils.NextFrameCall(() =>
            {
                _achieveNumText.transform.parent.gameObject.Refresh();
            });
        }
    }

    /// <summary>
    /// Same fixed-size cell layout as the enemy scroll view.
    /// </summary>
    public class OldClanRaidLimitBreakScrollView : TableViewController<OldClanRaidLimitBreakListItemData>
    {
        [SerializeField] private float _cellWidthAtIndex;
        [SerializeField] private float _cellHeightAtIndex;
        [SerializeField] private GameObject _nonAchievementGO;

        public void Init(List<OldClanRaidLimitBreakListItemData> vos)
        {
            tableData = vos;
            UpdateContents(false);
        }

        protected override float CellWidthAtIndex(int index)
        {
            return _cellWidthAtIndex;
        }

        protected override float CellHeightAtIndex(int index)
        {
            return _cellHeightAtIndex;
        }
    }
}
