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
  /// <summary>
  /// Shows the first daily achievement by position that is not COMPLETED, with its progress and
  /// first reward.
  /// </summary>
  public class BeginnerMissionGuideModule : MonoBehaviour {
    [SerializeField] Text _titleText = null;
    [SerializeField] Text _amountText = null;
    [SerializeField] ItemIcon _itemIcon = null;
    [SerializeField] GameObject _challengeButtonGO = null;
    [SerializeField] GameObject _receiveButtonGO = null;
    [SerializeField] QuestInfoScreenContainer _questInfoScreenContainer = null;
    [SerializeField] GameObject _blackSmithDialogPrefab = null;
    const float ITEM_ICON_SIZE = 78.275f;
    AchievementMasterVO _achievementMaster = null;

    public void Initialize() {
      // Status COMPLETED counts as done; unclaimed rewards still appear so they can be received.
      _achievementMaster = AchievementMasterVO.notBookAchievements
        .FindAll(a => a.category == AchievementMasterVO.Categories.Daily)
        .OrderBy(a => a.position)
        .FirstOrDefault(a => a.status != AchievementVO.Statuses.COMPLETED);
      if (_achievementMaster != null) {
        gameObject.SetActive(true);
        _challengeButtonGO.SetActive(_achievementMaster.status == AchievementVO.Statuses.NOT_COMPLETED);
        _receiveButtonGO.SetActive(_achievementMaster.status == AchievementVO.Statuses.COMPLETED_ENABLE_TO_RECEIVE_REWARD);
        _titleText.text = _achievementMaster.name;
        _amountText.text = _achievementMaster.current_kind_amount + "/" + _achievementMaster.kind_amount;
        // Assumes at least one reward item; an empty list throws here.
        var rewardItem = _achievementMaster.reward_item_masters[0];
        _itemIcon.Initialize(rewardItem.item_code, ITEM_ICON_SIZE, rewardItem.amount, false, false);
      } else {
        gameObject.SetActive(false);
      }
    }

    public void OnClickGetRewardButton() {
      // After the reward is granted, a dialog lists every reward item, and closing it calls
      // Initialize to move on to the next mission.
      App.proxy.achievementProxy.Complete(App.core.playerVO.achievements.Find(a => a.achievement_code == _achievementMaster.code), (rankWill) => {
        var getItems = new List<ItemVO>();
        foreach (var item in _achievementMaster.reward_item_masters) getItems.Add(new ItemVO(item.item_code, item.amount));

        var dialog = GetItemDialog.Build(getItems, "任務報酬", () => {
          Initialize();
        }, isDutyMessage: false);
        DialogManager.Open(dialog, false);

        // Refreshes badges so home-screen counts reflect the claimed reward.
        App.core.badgeVO.UpdateAll();
      });
    }

    public void OnClickCloseButton() {
      gameObject.SetActive(false);
    }

    public void OnClickChallengeButton() {
      switch ((AchievementMasterVO.Kinds)_achievementMaster.kind) {
        //購入
        case AchievementMasterVO.Kinds.GachaDraw: GachaSceneController.Load(); break;
        //強化
        case AchievementMasterVO.Kinds.WeaponStrengthen: UnitSceneController.Load(sortType: UnitController.SortType.DATE); break;
        //進化
        case AchievementMasterVO.Kinds.WeaponEvolution: UnitSceneController.Load(sortType: UnitController.SortType.EVOLUTION); break;
        //合成
        case AchievementMasterVO.Kinds.WeaponMeld: UnitSceneController.Load(sortType: UnitController.SortType.COMPOSITION); break;
        //冒険
        case AchievementMasterVO.Kinds.Area: WorldSceneController.LoadWithOpenQuest(); break;
        //レイドバトル
        case AchievementMasterVO.Kinds.RaidMatch: SceneLoader.Instance.globalMenu.OnClickRaidHelpButton(); break;
        //塔
        case AchievementMasterVO.Kinds.Tower:
          break;
        //ブラックスミス
        case AchievementMasterVO.Kinds.ItemDevelop:
          var blackSmithDialog = Instantiate(_blackSmithDialogPrefab).GetComponent<BlackSmithDialog>();
          DialogManager.Open(blackSmithDialog);
          blackSmithDialog.Initialize(Initialize);
          break;
        //クエスト
        case AchievementMasterVO.Kinds.Quest:
          // The indexer throws if kind_code is not a quest code.
          var quest = MasterVO.Instance.QuestMasterDic[_achievementMaster.kind_code];
          if (quest.kind == (int)QuestMasterVO.Kinds.Story) {
            WorldStorySceneController.Load();
          } else {
            WorldSceneController.LoadWithOpenQuest(questCode: _achievementMaster.kind_code);
          }
          break;
        //ガチャのPlay
        case AchievementMasterVO.Kinds.GachaPlay: GachaSceneController.Load(); break;
      }
    }
  }
}
