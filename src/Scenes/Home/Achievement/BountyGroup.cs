/*
 * Shows one bounty: its target entries, its reward item, whether the reward can be received, and
 * the time left until reset. Initialize stores the owner's callbacks and Set fills the panel. Each
 * BountyListItem gets its index and OnClickBountyItem, which routes a tap by the bounty's category
 * to the enemy quest dialog, the raid callback or the skill callback. The enemy path can reload
 * achievements and hand the new bounty list back through _onUseSpeedTicket, and OnComplete sends
 * the reward claim and reports the finished bounty.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.VO;
using LitJson;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;
using UniLinq;
using Scenes.World;
using Jalriren.SceneController;
using Jalriren.Util;

namespace Scenes.Home.Achievement
{
    /// <summary>
    /// 実績の報酬、討伐目標を表示する用のパネル
    /// </summary>
    public class BountyGroup : MonoBehaviour
    {
        // 完了が押された時の処理
        private Action<BountyVO> _onCompleteBounty;
        // 討伐目標アイコンタップ時の処理
        private Action<string> _onClickRaidEnemyIcon;
        // 奥義アイコンタップ時の処理
        private Action<int> _onClickLimitBreakIcon;
        // 討伐情報を再読み込みした時の処理
        private Action<List<BountyVO>> _onUseSpeedTicket;
        // 討伐目標アイテム
        [SerializeField]
        private BountyListItem[] _bountyListItems;
        // 表示中の討伐情報
        private BountyVO _bountyVO;
        // 報酬アイテムのicon
        [SerializeField]
        private GameObject _itemIconPrefab;
        // 討伐目標or調査報酬，itemIconのParent
        [SerializeField]
        private Transform _itemIconParent;
        // 報酬アイテムのicon
        private ItemIcon _rewardItemIcon;
        // 討伐or調査
        [SerializeField]
        private Text _titleText;
        // 報酬アイテムの名前
        [SerializeField]
        private Text _rewardNameText;
        // 報酬アイテムの個数
        [SerializeField]
        private Text _rewardNumText;
        // 期限テキスト
        [SerializeField]
        private Text _remainingTimeText;
        // 報酬受け取りボタン
        [SerializeField]
        private Button _receiveButton;
        // チェックマーク
        [SerializeField]
        private GameObject _checkGO;
        // 討伐対象用の討伐クエスト候補一覧ダイアログ
        [SerializeField]
        private GameObject _questListDialogPrefab;
        // 討伐対象用の討伐クエスト候補一覧
        [SerializeField]
        private QuestInfoScreenContainer _questInfoScreenContainer;
        // 奥義用のダイアログPrefab
        [SerializeField]
        private GameObject _normalSkillDialog;
 
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="onCompleteBounty">該当の実績を達成した時に呼ぶ処理</param>
        public void Initialize(
            Action<BountyVO> onCompleteBounty,
            Action<string> onClickRaidEnemyIcon,
            Action<int> onClickLimitBreakIcon,
            Action<List<BountyVO>> onUseSpeedTicket)
        {
            // These callbacks must be set before any tap or reload, since the raid and reload
            // callbacks are invoked without null checks.
            _onCompleteBounty = onCompleteBounty;
            _onClickRaidEnemyIcon = onClickRaidEnemyIcon;
            _onClickLimitBreakIcon = onClickLimitBreakIcon;
            _onUseSpeedTicket = onUseSpeedTicket;
        }

        /// <summary>
        /// 討伐対象・調査対象設定
        /// </summary>
        /// <param name="bountyVO"></param>
        public void Set(BountyVO bountyVO)
        {
            _bountyVO = bountyVO;

            // Every list item slot receives the same bounty with its own index, which selects the
            // matching entry of bountyKindDatas and counts.
            for(int i = 0; i < _bountyListItems.Length; i++)
            {
                _bountyListItems[i].Set(i, bountyVO, OnClickBountyItem);
            }

            // Category value 3 gets the first title, and every other category gets the second.
            _titleText.text = bountyVO.master.category == 3 ? "調査対象" : "討伐対象";
            ItemMasterVO itemMaster = MasterVO.Instance.ItemMasterDic[bountyVO.master.reward_item_code];
            _rewardNameText.text = itemMaster.name + "×" + bountyVO.master.reward_item_count;
            // The reward icon is created once and reused on later Set calls, so refreshing the
            // panel does not add more icons.
            if (_rewardItemIcon == null)
            {
                _rewardItemIcon = Instantiate(_itemIconPrefab, _itemIconParent).GetComponent<ItemIcon>();
            }
            _rewardItemIcon.Initialize(itemMaster.code, 78.27549f, 0, false, false);
            _rewardNumText.text = "×" + bountyVO.master.reward_item_count;
            _receiveButton.interactable = bountyVO.status == 2; // 報酬受け取りボタンは達成済み未受取(status == 2)の時のみ押せる

            _checkGO.SetActive(bountyVO.status == 3); // 報酬受け取り済みの時だけチェックをつける
            // A received reward (status 3) is greyed and any other status restores white. The
            // reset matters because the same icon is reused across bounties.
            if (bountyVO.status == 3)
            {
                _rewardItemIcon.SetColor(Color.gray);
            }
            else
            {
                _rewardItemIcon.SetColor(Color.white);
            }

            SetRemainingTime(bountyVO);
        }


        /// <summary>
        /// BountyListItemがクリックされた場合
        /// </summary>
        /// <param name="index"></param>
        /// <param name="bountyVO"></param>
        /// <param name="isRaid"></param>
        private void OnClickBountyItem(int index, BountyVO bountyVO, bool isRaid)
        {
            switch (bountyVO.master.category)
            {
                case ((int)BountyMasterVO.CATEGORY.ENEMY):
                    OnClickEnemyBounty(index, bountyVO);
                    break;
                case ((int)BountyMasterVO.CATEGORY.RAID):
                    var bountyKindData_raid = bountyVO.master.bountyKindDatas[index];
                    _onClickRaidEnemyIcon(bountyKindData_raid.code);
                    break;
                case ((int)BountyMasterVO.CATEGORY.SHOW_SKILL):
                    onClickShowSkill(index, bountyVO);
                    break;
            }
        }

        private void onClickShowSkill(int index, BountyVO bountyVO)
        {
            // A skill entry stores the ability code as text. It is parsed to an int to look up the
            // ability master, and the master's code is what the callback receives.
            var activeAbilityVO = MasterVO.Instance.ActiveAbilityMasterDic[int.Parse(bountyVO.master.bountyKindDatas[index].code)];
            if (_onClickLimitBreakIcon != null)
            {
                _onClickLimitBreakIcon(activeAbilityVO.code);
            }
        }
        /// <summary>
        /// index番目の討伐クエリストアイテムのクリック時処理
        /// </summary>
        /// <param name="index"></param>
        /// <param name="bountyVO"></param>
        private void OnClickEnemyBounty(int index, BountyVO bountyVO)
        {
            // A new dialog is created per tap. Choosing a quest in it hides the dialog children
            // and opens the quest info screen with two callbacks. The first only restores the
            // dialogs. The second reloads achievements, passes the fresh displayable list to the
            // owner, refreshes this dialog's kill count, restores the dialogs and returns a
            // screen.
            var dialog = Instantiate(_questListDialogPrefab).GetComponent<BountyInfoDialog>();
            dialog.Initialize(index, bountyVO, questCode =>
            {
                DialogManager.SetChildObjectsActive(false);
                _questInfoScreenContainer.Open(
                    questCode,
                    () =>
                    {
                        DialogManager.SetChildObjectsActive(true);
                    },
                    () =>
                    {
                        App.proxy.achievementProxy.LoadAchievements(() =>
                        {
                            var displayableBoundVOs = App.core.playerVO.displayable_bounties;
                            _onUseSpeedTicket(displayableBoundVOs);
                            // If the bounty is gone from the reloaded list, newBoundVO is null and
                            // the kill count update is skipped.
                            var newBoundVO = displayableBoundVOs.FirstOrDefault(a => a.bounty_code == bountyVO.bounty_code);
                            if (newBoundVO != null)
                            {
                                dialog.UpdateKillCount(index, newBoundVO);
                            }
                            DialogManager.SetChildObjectsActive(true);
                            ScreenManager.Return();
                        });
                    });
                // The global return button is redirected so that it restores the hidden dialogs
                // before returning; leaving the quest screen that way does not leave them hidden.
                SceneLoader.Instance.globalMenu.SetOnClickReturnButton(() =>
                {
                    DialogManager.SetChildObjectsActive(true);
                    ScreenManager.Return();
                });
            });
            DialogManager.Open(dialog, true, false);
        }

        /// <summary>
        /// リセットまでの残り時間を表示
        /// </summary>
        /// <param name="bountyVO"></param>
        private void SetRemainingTime(BountyVO bountyVO)
        {
            DateTime serverTime = App.Now;
            DateTime resetTime = DateTime.Parse(MasterVO.Instance.application_config.date_time_string_to_reset_day);
            switch ((BountyMasterVO.CATEGORY)bountyVO.master.category)
            {
                case (BountyMasterVO.CATEGORY.ENEMY):
                case (BountyMasterVO.CATEGORY.RAID):
                    // For daily categories, once the server hour has reached the reset hour, the
                    // parsed reset time moves forward one day. With a reset hour of 5, a server
                    // time of 14:00 adds a day, while 03:00 adds none. Only hours are compared.
                    if (serverTime.Hour >= resetTime.Hour)
                    {
                        resetTime = resetTime.AddDays(1);
                    }
                    _remainingTimeText.text = Utils.GetRemainingText(resetTime);
                    break;

                case (BountyMasterVO.CATEGORY.SHOW_SKILL):
                    // For the weekly category, the target starts from today at the reset hour,
                    // with minutes and seconds zero.
                    var resetDateTime = new DateTime(serverTime.Year, serverTime.Month, serverTime.Day, resetTime.Hour, 0, 0);
                    if (!serverTime.DayOfWeek.Equals((DayOfWeek)MasterVO.Instance.application_config.day_of_week_to_reset_week)
                        || serverTime.Hour >= resetTime.Hour)
                    {
                        // The configured day is read as a DayOfWeek with Sunday as 0; for days 0
                        // to 6, diffDays is 1 to 7. Example: reset day 1 (Monday) and today
                        // Wednesday (3) give (6+1-3)%7+1 = 5. On Monday at or after the reset hour
                        // the result is (6+1-1)%7+1 = 7, the next Monday. Before the reset hour
                        // this branch is skipped and today's reset is used.
                        int diffDays = (6 + MasterVO.Instance.application_config.day_of_week_to_reset_week - (int)serverTime.DayOfWeek) % 7 + 1;
                        resetDateTime = resetDateTime.AddDays(diffDays);
                    }
                    _remainingTimeText.text = Utils.GetRemainingText(resetDateTime);
                    break;
            }
        }

        #region ボタンアクション

        /// <summary>
        /// 報酬受け取りボタン押下時
        /// </summary>
        public void OnComplete()
        {
            // When Complete calls back, the owner is told about the bounty last passed to Set, if
            // a callback was given.
            App.proxy.bountyProxy.Complete(_bountyVO, () =>
            {
                if (_onCompleteBounty != null)
                {
                    _onCompleteBounty(_bountyVO);
                }
            });
        }

        #endregion ボタンアクション
    }
}
