/*
 * Fills one clan achievement row and handles clicks on it. After the shared achievement row
 * update, it picks an enemy icon, a skill icon or the LB icon and caption from the master's kind,
 * and adds a second reward icon when the master lists two or more rewards. It also switches the
 * dark cover and cleared mark from the achievement's status. OnClick reads the stored row data and
 * the state of those two overlays, so UpdateContent must run before the row can be clicked.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Scenes.Home.Achievement;
using Scenes.Shared;
using Scenes.Shared.Icon;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.UI;

namespace Scenes.Home.ClanAchievement
{
    public class ClanAchievementListItem : MainAchievementItem
    {
        [SerializeField]
        private Transform _itemIconParent2;
        [SerializeField]
        private Text _rewardNumText2;
        [SerializeField]
        private EnemyIcon _enemyIcon;
        [SerializeField]
        private SkillIconCreator _skillIcon;
        [SerializeField]
        private GameObject _blackGO;
        [SerializeField]
        private GameObject _completedGO;
        [SerializeField]
        private GameObject _infiniteLBIconGO;
        [SerializeField]
        private Text _infiniteText;
        /// <summary>
        /// Created on first need in SetRewardItemIcon and then reused on later updates, so each row
        /// ever gets only one second icon and one click listener.
        /// </summary>
        private ItemIcon _rewardItemIcon2;

        /// <summary>
        /// Saved by UpdateContent so that OnClick can read the status, period and callback of the
        /// row last shown.
        /// </summary>
        private AchievementListItemData _achievementListItemData;

        /// <summary>
        /// 各要素の更新
        /// </summary>
        public override void UpdateContent(AchievementListItemData achievementListItemData)
        {
            _achievementListItemData = achievementListItemData;

            // The kind branches below read achievementMasterVO, so the base update runs first.
            base.UpdateContent(achievementListItemData);

            // スキルアイコン or 敵ユニコードアイコン
            if (achievementMasterVO.kind == 61)
            {
                // Kind 61 looks the enemy up by the raw kind_code string, and a code missing from
                // EnemyUnitMasterDic throws KeyNotFoundException. The caption is cleared.
                var em = MasterVO.Instance.EnemyUnitMasterDic[achievementMasterVO.kind_code];
                _enemyIcon.Set(em);
                _enemyIcon.gameObject.SetActive(true);
                _skillIcon.gameObject.SetActive(false);
                _infiniteLBIconGO.SetActive(false);
                _infiniteText.text = string.Empty;
            }
            else if (achievementMasterVO.kind == 62)
            {
                // Kind 62 parses kind_code as an int for the ability dictionary, so a non-numeric
                // code throws FormatException.
                _skillIcon.SetBy(MasterVO.Instance.ActiveAbilityMasterDic[int.Parse(achievementMasterVO.kind_code)]);
                _skillIcon.gameObject.SetActive(true);
                _enemyIcon.gameObject.SetActive(false);
                _infiniteLBIconGO.SetActive(false);
                _infiniteText.text = string.Empty;
            }
            else if (achievementMasterVO.kind == 60)
            {
                // Kind 60 shows neither the enemy nor the skill icon, only the LB icon with a
                // fixed caption.
                _skillIcon.gameObject.SetActive(false);
                _enemyIcon.gameObject.SetActive(false);
                _infiniteLBIconGO.SetActive(true);
                _infiniteText.text = "LBを1回見るごとに達成";
            }
            else if (achievementMasterVO.kind == 63)
            {
                // Kind 63 shows the same enemy icon as kind 61, but with a fixed caption instead
                // of an empty one.
                var em = MasterVO.Instance.EnemyUnitMasterDic[achievementMasterVO.kind_code];
                _enemyIcon.Set(em);
                _skillIcon.gameObject.SetActive(false);
                _enemyIcon.gameObject.SetActive(true);
                _infiniteLBIconGO.SetActive(false);
                _infiniteText.text = "1回倒すごとに達成";
            }

            // 黒幕アイコン
            _blackGO.SetActive(achievementListItemData.achievementVO.status == (int)AchievementVO.STATUS.COMPLETED ||
                              !achievementListItemData.achievementVO.IsAvailable());

            // 獲得済アイコン
            _completedGO.SetActive(achievementListItemData.achievementVO.status == (int)AchievementVO.STATUS.COMPLETED);
        }

        /// <summary>
        /// 報酬アイコン
        /// </summary>
        protected override void SetRewardItemIcon()
        {
            base.SetRewardItemIcon();

            // Index 1 is the second reward entry. With fewer than two rewards, the whole container
            // (the parent of _itemIconParent2) is hidden.
            if (achievementMasterVO.reward_item_masters.Count >= 2)
            {
                if (_rewardItemIcon2 == null)
                {
                    _rewardItemIcon2 = Instantiate(
                        App.prefabs.itemIcon,
                        _itemIconParent2)
                        .GetComponent<ItemIcon>();
                    var btn2 = _rewardItemIcon2.gameObject.AddComponent<MyButton>();
                    // The listener reads achievementMasterVO at click time, not when it is added,
                    // so after the row is reused it opens the current achievement's second reward.
                    btn2.onClick.AddListener(() =>
                    {
                        DialogManager.OpenItemDetailDialog(achievementMasterVO.reward_item_masters[1].item_code);
                    });
                }
                _rewardItemIcon2.Initialize(achievementMasterVO.reward_item_masters[1].item_code);
                // For example, an amount of 5 shows as ×5.
                _rewardNumText2.text = "×" + achievementMasterVO.reward_item_masters[1].amount;

                _itemIconParent2.transform.parent.gameObject.SetActive(true);
            }
            else
            {
                _itemIconParent2.transform.parent.gameObject.SetActive(false);

            }
        }

        public void OnClick()
        {
            // Completed is checked first because a completed row also has the dark cover on. With
            // the checks in the other order, a cleared achievement would fall into the period
            // messages below.
            if (_completedGO.activeSelf)
            {
                ShortMessage.Show("この任務はすでにクリア済みです");
                return;
            }

            if (_blackGO.activeSelf)
            {
                DateTime now = App.Now;
                // Both bounds are inclusive: a click at exactly beginningAt counts as not yet
                // open, and one at exactly endAt counts as expired. If the cover is on for any
                // other reason, neither message appears, but the click still stops here.
                if (now <= _achievementListItemData.achievementVO.beginningAt)
                {
                    ShortMessage.Show("この任務はまだ挑戦することができません");
                }
                else if (_achievementListItemData.achievementVO.endAt <= now)
                {
                    ShortMessage.Show("この任務の挑戦期間は過ぎています");
                }

                return;
            }

            // Only rows with neither overlay reach the callback, and a null onClick is skipped.
            _achievementListItemData.onClick?.Invoke(_achievementListItemData.achievementVO);
        }
    }
}
