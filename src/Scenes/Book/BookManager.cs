/*
 * Runs the book screen's three tabs: units, enemies and skills. Each tab has a scroll list, an
 * achievement panel and a detail panel. Initialize takes the book achievement list and wires
 * callbacks so that cursor moves, detail arrows and reward buttons all route back here. It also
 * builds the enemy and skill lists from master entries that have matching achievements. Assigning
 * _achievementList recounts the achieved but unclaimed rewards per kind and updates the kind
 * reward buttons. Rewards are claimed through the achievement proxy for one achievement, a group
 * or a whole kind, and AfterComplete reloads the list, shows the items received and refreshes
 * whichever tab is visible.
 */
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.SceneController;
using Jalriren.VO;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Book
{
    public class BookManager : MonoBehaviour
    {
        [SerializeField] private BookUnitListScrollRect _unitScrollRect = null;
        [SerializeField] private BookUnitAchieveInfo _bookUnitAchieveInfo = null;
        [SerializeField] private UnitDetailInfo _bookUnitDetailInfo = null;
        [SerializeField] private BookEnemyListScrollRect _enemyScrollRect = null;
        [SerializeField] private BookEnemyAchieveInfo _bookEnemyAchieveInfo = null;
        [SerializeField] private BookEnemyDetailInfo _bookEnemyDetailInfo = null;
        [SerializeField] private BookSkillListScrollRect _skillScrollRect = null;
        [SerializeField] private BookSkillAchieveInfo _bookSkillAchieveInfo = null;
        [SerializeField] private BookSkillDetailInfo _bookSkillDetailInfo = null;


        [SerializeField] private GameObject _unitRewardButtonGO = null;
        [SerializeField] private Text _unitRewardNumText = null;
        [SerializeField] private GameObject _enemyRewardButtonGO = null;
        [SerializeField] private Text _enemyRewardNumText = null;
        [SerializeField] private GameObject _skillRewardButtonGO = null;
        [SerializeField] private Text _skillRewardNumText = null;

        /// <summary>
        /// This is the backing store for _achievementList. Writes should go through the property so
        /// the reward buttons and counts stay in step.
        /// </summary>
        private List<AchievementMasterVO> v_achievementList = null;


        /// <summary>
        /// This caches IsGrayOut results by kind and code. Only the keys 11 and 12 exist, so
        /// IsGrayOut with any other kind throws KeyNotFoundException. Entries are never removed, so
        /// a result stays fixed for the life of this component.
        /// </summary>
        private Dictionary<int, Dictionary<string, bool>> isGrayOutCashDic = new Dictionary<int, Dictionary<string, bool>>()
        {
            { 11, new Dictionary<string, bool>{} },
            { 12, new Dictionary<string, bool>{} },
        };

        private List<AchievementMasterVO> _achievementList
        {
            get { return v_achievementList; }
            // Each assignment recounts the ACHIEVED entries for each kind. For example, three
            // ACHIEVED enemy entries show the enemy reward button with the text "×3". With zero
            // the button is hidden, although the text still becomes "×0".
            set
            {

                v_achievementList = value;
                int unitCount = value.Count(a => a.kind == AchievementMasterVO.KIND_UNIT_SOUL_RANK && a.status == (int)AchievementVO.STATUS.ACHIEVED);
                _unitRewardButtonGO.SetActive(unitCount != 0);
                _unitRewardNumText.text = "×" + unitCount.ToString();

                int enemyCount = value.Count(a => a.kind == AchievementMasterVO.KIND_ENEMY && a.status == (int)AchievementVO.STATUS.ACHIEVED);
                _enemyRewardButtonGO.SetActive(enemyCount != 0);
                _enemyRewardNumText.text = "×" + enemyCount.ToString();

                int skillCount = value.Count(a => a.kind == AchievementMasterVO.KIND_SEEN_SKILL && a.status == (int)AchievementVO.STATUS.ACHIEVED);
                _skillRewardButtonGO.SetActive(skillCount != 0);
                _skillRewardNumText.text = "×" + skillCount.ToString();
            }
        }

        /// <summary>
        /// Unit entries are matched on unit_code rather than kind_code. They are sorted by
        /// kind_code parsed as an int, so "2" comes before "10", and a kind_code that is not
        /// numeric makes int.Parse throw.
        /// </summary>
        private List<AchievementMasterVO> _selectedUnitAchieveList
        {
            get
            {
                return _achievementList
                    .FindAll(a => a.kind == AchievementMasterVO.KIND_UNIT_SOUL_RANK && a.unit_code == _unitScrollRect.selectedUnitCode)
                    .OrderBy(a => int.Parse(a.kind_code)).ToList();
            }
        }

        private List<AchievementMasterVO> _selectedEnemyAchieveList
        {
            get
            {
                // The entries are matched on kind_code against the selected enemy code. If the
                // list has no selection, the result is an empty list.
                var list = _achievementList
                    .FindAll(a => a.kind == AchievementMasterVO.KIND_ENEMY && a.kind_code == _enemyScrollRect.selectedEnemyCode);
                //amountで数値の低いもの順にソートする
                list = list.OrderBy(a => a.kind_amount).ToList();

                return list;
            }
        }

        private List<AchievementMasterVO> _selectedSkillAchieveList
        {
            get
            {
                // The entries are matched on kind_code against the selected skill code, which is a
                // string here. The detail panel receives the same code parsed to an int.
                var list = _achievementList
                    .FindAll(a => a.kind == AchievementMasterVO.KIND_SEEN_SKILL && a.kind_code == _skillScrollRect.selectedSkillCode);
                //amountで数値の低いもの順にソートする
                list = list.OrderBy(a => a.kind_amount).ToList();

                return list;
            }
        }

        /// <summary>
        /// The list is assigned first, because every lookup, predicate and list build below reads
        /// _achievementList. The scroll rects are initialized before the final SetAchieveData
        /// calls, so that their selected codes exist.
        /// </summary>
        public void Initialize()
        {
            _achievementList = AchievementMasterVO.bookAchievements;
            _bookUnitAchieveInfo.SetEvent((code) => OnClickRewardReceiveButton(code));
            // The enemy achievement panel also receives a gray-out predicate, and that predicate
            // uses cache key 11.
            _bookEnemyAchieveInfo.SetEvent((code) => OnClickRewardReceiveButton(code), (code) => IsGrayOut(11, code));
            _bookSkillAchieveInfo.SetEvent((code) => OnClickRewardReceiveButton(code));
            // After a detail arrow moves the cursor by num, both the achievement panel and the
            // detail panel are refilled for the newly selected unit.
            _bookUnitDetailInfo.Initialize((num) =>
                {
                    _unitScrollRect.MoveUnitCursor(num);
                    _bookUnitAchieveInfo.SetAchieveData(_unitScrollRect.selectedUnitCode, _selectedUnitAchieveList);
                    _bookUnitDetailInfo.SetData(_unitScrollRect.selectedUnitCode);
                });
            _bookEnemyDetailInfo.SetEvent((num) =>
                {
                    _enemyScrollRect.MoveEnemyCursor(num);
                    _bookEnemyAchieveInfo.SetAchieveData(_selectedEnemyAchieveList, _enemyRewardButtonGO.activeSelf);
                    _bookEnemyDetailInfo.SetData(_enemyScrollRect.selectedEnemyCode);
                });
            // The second delegate hides the skill detail panel when it is closed. The arrow
            // delegate parses the selected skill code to an int for SetData.
            _bookSkillDetailInfo.SetEvent((num) =>
                {
                    _skillScrollRect.MoveSkillCursor(num);
                    _bookSkillAchieveInfo.SetAchieveData(_selectedSkillAchieveList, _skillRewardButtonGO.activeSelf);
                    _bookSkillDetailInfo.SetData(int.Parse(_skillScrollRect.selectedSkillCode));
                }, () => _bookSkillDetailInfo.gameObject.SetActive(false));

            _unitScrollRect.Initialize(() =>
            {
                _bookUnitAchieveInfo.SetAchieveData(_unitScrollRect.selectedUnitCode, _selectedUnitAchieveList);
            }, (code) => GetStockRewardNum(AchievementMasterVO.KIND_UNIT_SOUL_RANK, code));


            // An enemy is listed only if it is displayable and at least one enemy achievement has
            // its code as kind_code.
            List<EnemyUnitMasterVO> enemyList = MasterVO.Instance.enemy_unit_masters
                .FindAll(en => en.displayable
                    && _achievementList.Count(ac => ac.kind == AchievementMasterVO.KIND_ENEMY && ac.kind_code == en.code) != 0);

            _enemyScrollRect.Initialize(enemyList,
                () => _bookEnemyAchieveInfo.SetAchieveData(_selectedEnemyAchieveList, _enemyRewardButtonGO.activeSelf),
                (code) => OnClickRewardGroupReceiveButton(AchievementMasterVO.KIND_ENEMY, code),
                (code) => GetCurrentRewardNum(11, code),
                (code) => GetStockRewardNum(AchievementMasterVO.KIND_ENEMY, code),
                (code) => IsGrayOut(11, code));

            // This collects the skill codes that the seen-skill achievements refer to. Duplicates
            // do no harm because the list is only checked with Contains.
            List<string> skillCodeList = _achievementList
                .FindAll(a => a.kind == AchievementMasterVO.KIND_SEEN_SKILL)
                .Select(a => a.kind_code).ToList();
            // Ability codes are compared as strings through ToString to match the string kind_code
            // values.
            List<ActiveAbilityMasterVO> skillMasters = MasterVO.Instance.active_ability_masters
                .FindAll(a => skillCodeList.Contains(a.code.ToString()));

            _skillScrollRect.Initialize(skillMasters,
                () => _bookSkillAchieveInfo.SetAchieveData(_selectedSkillAchieveList, _skillRewardButtonGO.activeSelf),
                (code) => OnClickRewardGroupReceiveButton(AchievementMasterVO.KIND_SEEN_SKILL, code),
                (code) => GetCurrentRewardNum(AchievementMasterVO.KIND_SEEN_SKILL, code),
                (code) => GetStockRewardNum(AchievementMasterVO.KIND_SEEN_SKILL, code),
                (code) => IsGrayOut(12, code));

            // All three panels are filled here, whether or not their tab is visible.
            _bookUnitAchieveInfo.SetAchieveData(_unitScrollRect.selectedUnitCode, _selectedUnitAchieveList);
            _bookEnemyAchieveInfo.SetAchieveData(_selectedEnemyAchieveList, _enemyRewardButtonGO.activeSelf);
            _bookSkillAchieveInfo.SetAchieveData(_selectedSkillAchieveList, _skillRewardButtonGO.activeSelf);
        }

        private void SetUnitList()
        {
            // Cells are refreshed only when the tab comes back from hidden. AfterComplete
            // refreshes only visible tabs, so a hidden tab picks up claimed rewards here.
            if (!_unitScrollRect.gameObject.activeSelf)
            {
                _unitScrollRect.UpdateCells();
                _bookUnitAchieveInfo.SetAchieveData(_unitScrollRect.selectedUnitCode, _selectedUnitAchieveList);
            }
            // Unit list and panel are shown and the other two tabs hidden, so exactly one tab
            // stays visible.
            _unitScrollRect.gameObject.SetActive(true);
            _bookUnitAchieveInfo.gameObject.SetActive(true);

            _enemyScrollRect.gameObject.SetActive(false);
            _bookEnemyAchieveInfo.gameObject.SetActive(false);
            _skillScrollRect.gameObject.SetActive(false);
            _bookSkillAchieveInfo.gameObject.SetActive(false);
        }

        private void SetEnemyList()
        {
            // This is the same rule as the unit tab: a hidden list is refreshed when it is shown.
            if (!_enemyScrollRect.gameObject.activeSelf)
            {
                _enemyScrollRect.UpdateCells();
                _bookEnemyAchieveInfo.SetAchieveData(_selectedEnemyAchieveList, _enemyRewardButtonGO.activeSelf);
            }

            _unitScrollRect.gameObject.SetActive(false);
            _bookUnitAchieveInfo.gameObject.SetActive(false);

            _enemyScrollRect.gameObject.SetActive(true);
            _bookEnemyAchieveInfo.gameObject.SetActive(true);

            _skillScrollRect.gameObject.SetActive(false);
            _bookSkillAchieveInfo.gameObject.SetActive(false);
        }

        private void SetSkillList()
        {
            // The skill tab uses the same show-time refresh.
            if (!_skillScrollRect.gameObject.activeSelf)
            {
                _skillScrollRect.UpdateCells();
                _bookSkillAchieveInfo.SetAchieveData(_selectedSkillAchieveList, _skillRewardButtonGO.activeSelf);
            }

            _unitScrollRect.gameObject.SetActive(false);
            _bookUnitAchieveInfo.gameObject.SetActive(false);

            _enemyScrollRect.gameObject.SetActive(false);
            _bookEnemyAchieveInfo.gameObject.SetActive(false);

            _skillScrollRect.gameObject.SetActive(true);
            _bookSkillAchieveInfo.gameObject.SetActive(true);
        }

        public void OnClickUnitDetailButton()
        {
            _bookUnitDetailInfo.SetData(_unitScrollRect.selectedUnitCode);
        }

        public void OnClickEnemyDetailButton()
        {
            _bookEnemyDetailInfo.SetData(_enemyScrollRect.selectedEnemyCode);
        }

        public void OnClickSkillDetailButton()
        {
            _bookSkillDetailInfo.SetData(int.Parse(_skillScrollRect.selectedSkillCode));
        }

        public void OnClickUnitListButton(Toggle toggle)
        {
            SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
            // The tab switches only when its toggle turns on and its list is not already active.
            // The sound plays on every click.
            if (toggle.isOn && !_unitScrollRect.IsActive())
                SetUnitList();
        }

        public void OnClickEnemyListButton(Toggle toggle)
        {
            SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
            if (toggle.isOn && !_enemyScrollRect.IsActive())
                SetEnemyList();
        }

        public void OnClickSkillListButton(Toggle toggle)
        {
            SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
            // There is no IsActive check here, but SetSkillList's own activeSelf test still keeps
            // it from refreshing a tab that is already visible.
            if (toggle.isOn)
                SetSkillList();
        }

        private void OnClickRewardReceiveButton(string code)
        {
            Complete(code);
        }

        private void OnClickRewardGroupReceiveButton(int kind, string code)
        {
            // The group is found in the full achievement master list, not in the book list. A
            // master with this kind and kind_code must exist, because Find would otherwise return
            // null.
            string groupCode = MasterVO.Instance.achievement_masters.Find(a => a.kind == kind && a.kind_code == code).group_code;
            CompleteGroup(groupCode);
        }

        /// <summary>
        /// This counts claimable entries, meaning those with status ACHIEVED. Units are matched on
        /// unit_code and other kinds on kind_code. For example, two ACHIEVED and one UNACHIEVED
        /// entry for a code return 2.
        /// </summary>
        private int GetStockRewardNum(int kind, string code)
        {
            if (kind == AchievementMasterVO.KIND_UNIT_SOUL_RANK)
            {
                return _achievementList.Count(a => a.kind == kind && a.unit_code == code && a.status == (int)AchievementVO.STATUS.ACHIEVED);
            }
            else
            {
                return _achievementList.Count(a => a.kind == kind && a.kind_code == code && a.status == (int)AchievementVO.STATUS.ACHIEVED);
            }

        }

        /// <summary>
        /// The result is true when no entry of that kind and code has a nonzero
        /// current_kind_amount. It is computed on the first call and then served from the cache.
        /// </summary>
        private bool IsGrayOut(int kind, string code)
        {
            if (!isGrayOutCashDic[kind].ContainsKey(code))
            {
                isGrayOutCashDic[kind].Add(code, _achievementList.Count(a => a.kind == kind && a.kind_code == code && a.current_kind_amount != 0) == 0);
            }
            return isGrayOutCashDic[kind][code];
        }

        private string GetCurrentRewardNum(int kind, string code)
        {
            // This picks the lowest-target entry that is still UNACHIEVED. For example, with
            // targets 10 (achieved) and 50 (unachieved, current 23), it returns "23/50". If every
            // entry is achieved, or none match, it returns an empty string.
            AchievementMasterVO achieve = _achievementList.FindAll(a => a.kind == kind && a.kind_code == code).OrderBy(a => a.kind_amount).FirstOrDefault(a => a.status == (int)AchievementVO.STATUS.UNACHIEVED);
            if (achieve == null)
            {
                return string.Empty;
            }
            return achieve.current_kind_amount + "/" + achieve.kind_amount;
        }

        private void Complete(string code)
        {
            // This looks up the player's achievement record by the achievement code that the panel
            // passed in.
            var targetVO = App.core.playerVO.achievements.Find(a => a.achievement_code == code);
            App.proxy.achievementProxy.Complete(targetVO, (rankWill) =>
            {
                // A single claim is wrapped in a one-entry master list, so AfterComplete handles
                // single, group and kind claims the same way.
                var list = new List<AchievementMasterVO>();
                list.Add(MasterVO.Instance.AchievementMasterDic[targetVO.achievement_code]);
                this.AfterComplete(list, rankWill);
            });
        }

        private void CompleteGroup(string groupCode)
        {
            // For group and kind claims, the proxy hands the completed master list straight to
            // AfterComplete.
            App.proxy.achievementProxy.CompleteGroup(groupCode, AfterComplete);
        }

        private void CompleteKind(int kindCode)
        {
            App.proxy.achievementProxy.CompleteKind(kindCode, AfterComplete);
        }

        public void OnClickUnitKindRewardBox()
        {
            CompleteKind(AchievementMasterVO.KIND_UNIT_SOUL_RANK);
        }

        public void OnClickEnemyKindRewardBox()
        {
            CompleteKind(AchievementMasterVO.KIND_ENEMY);
        }

        public void OnClickSkillKindRewardBox()
        {
            CompleteKind(AchievementMasterVO.KIND_SEEN_SKILL);
        }

        private void AfterComplete(List<AchievementMasterVO> list, int rankWill)
        {
            // Reassigning the list runs the setter again, which recounts the rewards and updates
            // the kind buttons.
            _achievementList = AchievementMasterVO.bookAchievements;
            List<ItemVO> itemList = new List<ItemVO>();
            // Each reward becomes its own ItemVO, and entries with the same item code are not
            // merged. For example, two achievements with one and two rewards yield three items.
            list.ForEach(a => a.reward_item_masters.ForEach(__ =>
            {
                ItemVO g = new ItemVO();
                g.item_code = __.item_code;
                g.num = __.amount;
                itemList.Add(g);
            }));

            GetItemDialog dialog = GetItemDialog.Build(itemList, "図鑑の報酬をうけとりました");
            DialogManager.Open(dialog);
            // Only the visible tab is refreshed here. Hidden tabs refresh when SetUnitList,
            // SetEnemyList or SetSkillList shows them.
            if (_unitScrollRect.gameObject.activeSelf)
            {
                _unitScrollRect.UpdateCells();
                _bookUnitAchieveInfo.SetAchieveData(_unitScrollRect.selectedUnitCode, _selectedUnitAchieveList);
            }

            if (_enemyScrollRect.gameObject.activeSelf)
            {
                _enemyScrollRect.UpdateCells();
                _bookEnemyAchieveInfo.SetAchieveData(_selectedEnemyAchieveList, _enemyRewardButtonGO.activeSelf);
            }

            if (_skillScrollRect.gameObject.activeSelf)
            {
                _skillScrollRect.UpdateCells();
                _bookSkillAchieveInfo.SetAchieveData(_selectedSkillAchieveList, _skillRewardButtonGO.activeSelf);
            }
        }
    }
}
