/*
 * Shows a guide panel for the first daily achievement, by position, that is not completed. It
 * displays the achievement's progress and reward icon, plus either a challenge or a receive
 * button. Receiving completes the achievement through the achievement proxy, shows the reward
 * dialog and refreshes all badges. Challenging sends the player to the scene that matches the
 * achievement's kind. Initialize is called again after a reward dialog closes and after the smith
 * dialog, so the panel moves on to the next achievement.
 */
using System.Collections.Generic;
using System.Linq;
using Scenes.Home.BlackSmith;
using Scenes.Shared.Icon;
using Scenes.World;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.SceneController;
namespace Scenes.Home {
  public class BeginnerMissionGuideModule : MonoBehaviour {
    [SerializeField] Text _titleText = null;
    [SerializeField] Text _amountText = null;
    [SerializeField] ItemIcon _itemIcon = null;
    [SerializeField] GameObject _challengeButtonGO = null;
    [SerializeField] GameObject _receiveButtonGO = null;
    [SerializeField] QuestInfoScreenContainer _questInfoScreenContainer = null;
    [SerializeField] GameObject _blackSmithDialogPrefab = null;
    /// <summary>
    /// Size passed to the reward item icon.
    /// </summary>
    const float ITEM_ICON_SIZE = 78.275f;
    AchievementMasterVO _achievementMaster = null;

    public void Initialize() {
      // Filters to the daily category, sorts by position and takes the first entry not marked
      // COMPLETED. If there is none, the panel is hidden.
      _achievementMaster = AchievementMasterVO.notBookAchievements
        .FindAll(a => a.category == (int)AchievementMasterVO.CATEGORY.DAILY)
        .OrderBy(a => a.position)
        .FirstOrDefault(a => a.status != (int)AchievementVO.STATUS.COMPLETED);
      if (_achievementMaster != null) {
        gameObject.SetActive(true);
        // A status other than UNACHIEVED or ACHIEVED shows neither button.
        _challengeButtonGO.SetActive(_achievementMaster.status == (int)AchievementVO.STATUS.UNACHIEVED);
        _receiveButtonGO.SetActive(_achievementMaster.status == (int)AchievementVO.STATUS.ACHIEVED);
        _titleText.text = _achievementMaster.name;
        _amountText.text = _achievementMaster.current_kind_amount + "/" + _achievementMaster.kind_amount;
        // Only the first reward is shown, and the achievement needs at least one reward item here.
        var rewardItem = _achievementMaster.reward_item_masters[0];
        _itemIcon.Initialize(rewardItem.item_code, ITEM_ICON_SIZE, rewardItem.amount, false, false);
      } else {
        gameObject.SetActive(false);
      }
    }

    public void OnClickGetRewardButton() {
      // The player's achievement record is matched to the master by code.
      App.proxy.achievementProxy.Complete(App.core.playerVO.achievements.Find(a => a.achievement_code == _achievementMaster.code), (rankWill) => {
        var getItems = new List<ItemVO>();
        foreach (var item in _achievementMaster.reward_item_masters) getItems.Add(new ItemVO(item.item_code, item.amount));

        // Builds the reward list from the master's rewards. Closing the dialog calls Initialize,
        // which picks the next achievement.
        var dialog = GetItemDialog.Build(getItems, "任務報酬", () => {
          Initialize();
        }, isAfterBattle: false);
        DialogManager.Open(dialog, false);

        // Refreshes every badge after completion so the home badges reflect the claimed reward.
        App.core.badgeVO.UpdateAll();
      });
    }

    public void OnClickCloseButton() {
      gameObject.SetActive(false);
    }

    public void OnClickChallengeButton() {
      // Dispatches on the kind constant. The speed-run kind does nothing, and kinds not listed
      // here do nothing either.
      switch (_achievementMaster.kind) {
        //購入
        case AchievementMasterVO.KIND_GACHA_NUM: GachaSceneController.Load(); break;
        //強化
        case AchievementMasterVO.KIND_UNIT_SOUL_HAVE_NUM: UnitSceneController.Load(sortType: UnitController.SortType.DATE); break;
        //進化
        case AchievementMasterVO.KIND_UNIT_GRADE_HAVE_NUM: UnitSceneController.Load(sortType: UnitController.SortType.EVOLUTION); break;
        //合成
        case AchievementMasterVO.KIND_UNIT_LEVEL: UnitSceneController.Load(sortType: UnitController.SortType.COMPOSITION); break;
        //冒険
        case AchievementMasterVO.KIND_BATTLE_WIN_NUM: WorldSceneController.LoadWithOpenQuest(); break;
        //レイドバトル
        case AchievementMasterVO.KIND_RAID_BATTLE_WIN_NUM: SceneLoader.Instance.globalMenu.OnClickRaidHelpButton(); break;
        //塔
        case AchievementMasterVO.KIND_SPEED_RUN:
          break;
        //ブラックスミス
        case AchievementMasterVO.KIND_EQUIP_PRODUCE_NUM:
          // The dialog gets Initialize as its callback, so the panel refreshes from it.
          var blackSmithDialog = Instantiate(_blackSmithDialogPrefab).GetComponent<BlackSmithDialog>();
          DialogManager.Open(blackSmithDialog);
          blackSmithDialog.Initialize(Initialize);
          break;
        //クエスト
        case AchievementMasterVO.KIND_QUEST_CLEAR_NUM:
          // Main-story quests open the story scene, and any other quest opens directly in the
          // world scene.
          var quest = MasterVO.Instance.QuestMasterDic[_achievementMaster.kind_code];
          if (quest.kind == (int)QuestMasterVO.KIND.MAIN) {
            WorldStorySceneController.Load();
          } else {
            WorldSceneController.LoadWithOpenQuest(questCode: _achievementMaster.kind_code);
          }
          break;
        //ガチャのPlay
        case AchievementMasterVO.KIND_UNIT_HAVE_NUM: GachaSceneController.Load(); break;
      }
    }
  }
}
