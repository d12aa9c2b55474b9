/*
 * Renders one row of a general achievement list and handles its two clicks. UpdateContent stores
 * the row data, then sets the name, a progress bar shown only when kind_amount exceeds 1, a
 * remaining-time label and a reward icon that is created once and reused. The remaining time
 * depends on category: daily and weekly entries count down to the next 04:00 reset (weekly on
 * Sunday), totals show none, and event and clan entries use the entry's own end. The complete
 * button hands the entry to the row's callback. Tapping the row itself, only for status 1 entries
 * outside a few excluded kinds, opens the scene or dialog tied to the entry's kind.
 */
using System;
using Jalriren.Core;
using Jalriren.Extensions;
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.Util;
using System.Linq;
using Jalriren.VO;
using Scenes.Home.BlackSmith;
using Scenes.Shared;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Home.Achievement
{
    /// <summary>
    /// achievementVO holds an AchievementMasterVO; the complete button passes it to onClick.
    /// </summary>
    public class AchievementListItemData
    {
        public AchievementMasterVO achievementVO;
        public Action<AchievementMasterVO> onClick;
    }
    
    public class MainAchievementItem : TableViewCell<AchievementListItemData>
    {
        [SerializeField] private Text _mainText;
        [SerializeField] private Text _receiveButtonText;
        [SerializeField] private Text _remainingTimeText;
        [SerializeField] private Text _requireText;
        [SerializeField] private Image _requireImage;
        [SerializeField] private GameObject _requireGO;
        [SerializeField] private Button _mainButton;
        [SerializeField] private Transform _itemIconParent;
        [SerializeField] private Text _rewardNumText;
        /// <summary>
        /// Created on the first SetRewardItemIcon call and reused by later updates of this cell.
        /// </summary>
        private ItemIcon _rewardItemIcon;
        [SerializeField] private GameObject _blackSmithDialogPrefab;

        private AchievementListItemData _achievementListItemVO;

        /// <summary>
        /// Reads through the stored row data, so it is valid only after UpdateContent has run.
        /// </summary>
        public AchievementMasterVO achievementMasterVO => _achievementListItemVO.achievementVO;

        public override void UpdateContent(AchievementListItemData achievementListItemData)
        {
            _achievementListItemVO = achievementListItemData;

            // _mainButton may be unassigned; when present, it is enabled only at status 2.
            if (_mainButton != null)
            {
                _mainButton.interactable = achievementMasterVO.status == 2;
            }

            _mainText.text = achievementMasterVO.name;

            // A target of 1 or less hides the progress group. Example: 3 of 10 prints 3/10 and
            // fills 0.3, and the float cast keeps the division from truncating to 0.
            if (achievementMasterVO.kind_amount <= 1)
            {
                _requireGO.SetActive(false);
            }
            else
            {
                _requireGO.SetActive(true);
                _requireText.text = achievementMasterVO.current_kind_amount + "/" +
                                    achievementMasterVO.kind_amount;
                _requireImage.fillAmount = (float)achievementMasterVO.current_kind_amount /
                                           achievementMasterVO.kind_amount;
            }

            SetRemainingTime(achievementMasterVO);
            SetRewardItemIcon();
        }

        /// <summary>
        /// Virtual, so subclasses may override how the reward is shown.
        /// </summary>
        protected virtual void SetRewardItemIcon()
        {
            const float defaultItemIconWidth = 78.27549f;

            // The click handler reads achievementMasterVO when clicked, so it follows whichever
            // entry the cell holds at that time.
            if (_rewardItemIcon == null)
            {
                _rewardItemIcon = Instantiate(App.prefabs.itemIcon, _itemIconParent).GetComponent<ItemIcon>();
                var myButton = _rewardItemIcon.gameObject.AddComponent<MyButton>();

                myButton.onClick.AddListener(() =>
                {
                    DialogManager.OpenItemDetailDialog(achievementMasterVO.reward_item_masters[0].item_code);
                });
            }

            // Only the first reward item is shown, and its count prints with a leading ×, e.g.
            // ×50.
            _rewardItemIcon.Initialize(achievementMasterVO.reward_item_masters[0].item_code, defaultItemIconWidth, 0,
                false, false);

            _rewardNumText.text = "×" + achievementMasterVO.reward_item_masters[0].amount;
        }

        private void SetRemainingTime(AchievementMasterVO achievementVO)
        {
            var now = App.Now;
            // A non-empty end_time clears the text and skips the categories below, except for event
            // and clan missions, which show their deadline.
            var category = (AchievementMasterVO.CATEGORY)achievementVO.category;
            if (!string.IsNullOrEmpty(achievementVO.end_time)
                && category != AchievementMasterVO.CATEGORY.EVENT
                && category != AchievementMasterVO.CATEGORY.CLAN)
            {
                _remainingTimeText.text = string.Empty;
                return;
            }

            switch ((AchievementMasterVO.CATEGORY)achievementVO.category)
            {
                case AchievementMasterVO.CATEGORY.DAILY:
                {
                    // The next 04:00: at 03:00 it is today's 04:00, and at 05:00 it is tomorrow's.
                    var endAt = new DateTime(now.Year, now.Month, now.Day, 4, 0, 0);
                    if (now.Hour >= 4) endAt = endAt.AddDays(1);
                    _remainingTimeText.text = Utils.GetRemainingText(endAt);
                    break;
                }
                case AchievementMasterVO.CATEGORY.WEEKLY:
                {
                    var endAt = new DateTime(now.Year, now.Month, now.Day, 4, 0, 0);
                    // Targets Sunday 04:00. (6 - day) % 7 + 1 counts the days ahead: Wednesday (3)
                    // gives 4, Saturday gives 1, and Sunday after 04:00 gives 7. Before 04:00 on
                    // Sunday, today's 04:00 is kept.
                    if (!now.DayOfWeek.Equals(DayOfWeek.Sunday) || now.Hour >= 4)
                    {
                        var diffDay = (6 - (int)now.DayOfWeek) % 7 + 1;
                        endAt = endAt.AddDays(diffDay);
                    }

                    _remainingTimeText.text = Utils.GetRemainingText(endAt);
                    break;
                }
                case AchievementMasterVO.CATEGORY.TOTAL:
                {
                    _remainingTimeText.text = string.Empty;
                    break;
                }
                case AchievementMasterVO.CATEGORY.EVENT:
                case AchievementMasterVO.CATEGORY.CLAN:
                    // end_at equal to DateTime.MaxValue leaves the text empty. Otherwise endAt is
                    // compared and printed: the remaining time until it passes, then the fixed
                    // expired label.
                    if (achievementVO.end_at.Equals(DateTime.MaxValue))
                    {
                        _remainingTimeText.text = string.Empty;
                    }
                    else if (App.Now <= achievementVO.endAt)
                    {
                        _remainingTimeText.text = Utils.GetRemainingText(achievementVO.endAt);
                    }
                    else
                    {
                        _remainingTimeText.text = "期限切れ";
                    }

                    break;
                default:
                    _remainingTimeText.text = string.Empty;
                    break;
            }
        }

        public void OnClickCompleteButton()
        {
            // onClick must have been set in the row data, or Invoke throws.
            _achievementListItemVO.onClick.Invoke(_achievementListItemVO.achievementVO);
        }

        public void OnClickAchievementItem()
        {
            // Child dialogs are destroyed only after the gate passes, but then they are destroyed
            // for every kind, including kinds with no case below.
            if (!CanClickAchievementItem()) return;

            DialogManager.DestroyChildObjects();

            var kind = achievementMasterVO.kind;
            switch (kind)
            {
                case 21:
                    UnitSceneController.Load(string.Empty, 2);
                    break;
                case 20:
                case 51:
                    GachaSceneController.Load(-1);
                    break;
                case 22:
                    UnitSceneController.Load(string.Empty, 3);
                    break;
                case 23:
                    UnitSceneController.Load(string.Empty, 1);
                    break;
                case 50:
                    // The dialog is opened before Initialize is called on it.
                    var dialog = Instantiate(_blackSmithDialogPrefab).GetComponent<BlackSmithDialog>();
                    DialogManager.Open(dialog, true);
                    dialog.Initialize();
                    break;
                case 10:
                    UnitSceneController.Load(string.Empty, 2);
                    break;
                case 31:
                    SceneLoader.Instance.globalMenu.OnClickRaidHelpButton();
                    break;
                case 40:
                    // kind_code indexes the quest master. Quest kind 1 loads the story scene;
                    // other quests open the world scene when reachable.
                    var questMaster = MasterVO.Instance.QuestMasterDic[achievementMasterVO.kind_code];

                    if (questMaster.kind == 1)
                    {
                        WorldStorySceneController.Load();
                    }
                    else
                    {
                        // A quest is reachable when an owned area matches the quest's area and
                        // that area's copy of the quest has ableToEnter. First throws if the area
                        // lacks the quest code.
                        var reachable = App.core.playerVO.areas.Any(a =>
                            a.area_code == questMaster.area_code &&
                            a.master.questMasterVOs.First(__ => __.code == questMaster.code).ableToEnter);

                        if (reachable)
                        {
                            // The last argument tells the loader whether the World scene is
                            // already the current scene.
                            WorldSceneController.LoadWithOpenQuest(null, achievementMasterVO.kind_code, false,
                                SceneLoader.Instance.currentSceneName == "World");
                        }
                        else
                        {
                            // When the quest is not reachable, a confirmation lists what unlocks
                            // it: each required quest as area/quest or, if there are none, the
                            // quest in the same area whose release_area_code equals this quest's
                            // area.
                            var label = "以下のクエストをクリア後に解放されます。\n\n";
                            if (questMaster.required_quest_codes.Count > 0)
                            {
                                questMaster.required_quest_codes.ForEach(a =>
                                {
                                    label += "・" + MasterVO.Instance.QuestMasterDic[a].areaMaster.name + "/" +
                                             MasterVO.Instance.QuestMasterDic[a].name + "\n";
                                });
                            }
                            else
                            {
                                var areaMasterVO = questMaster.areaMaster;
                                label += $"・{areaMasterVO.name}/{areaMasterVO.questMasterVOs.First(a => a.release_area_code == questMaster.area_code).name}\n";
                            }
                            
                            var confirmDialog = ConfirmDialog.Build("確認", label, null, "決定");
                            DialogManager.Open(confirmDialog, true);
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// Only status 1 entries whose kind is not 1, 2, 11, 12 or 30 react to a row tap.
        /// </summary>
        private bool CanClickAchievementItem()
        {
            return achievementMasterVO.status == 1
                   && achievementMasterVO.kind != 1
                   && achievementMasterVO.kind != 2
                   && achievementMasterVO.kind != 30
                   && achievementMasterVO.kind != 12
                   && achievementMasterVO.kind != 11;
        }
    }
}
