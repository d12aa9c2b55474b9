/*
 * Opens the quest information screen that fits a quest's master data, and runs the delivery-quest
 * flow. That flow plays an optional one-time story, then opens a delivery screen from which the
 * collecting quest named by the delivery master can be opened. Quest codes are looked up in
 * MasterVO's quest master dictionary. Each screen is instantiated from a prefab, initialized with
 * the callbacks and handed to ScreenManager. OpenDelivery reaches Open again through
 * OpenDeliveryTargetQuestInfo.
 */
using System;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using Scenes.Shared;
using Scenes.WorldStory;
using UnityEngine;

namespace Scenes.World
{
    public class QuestInfoScreenContainer : MonoBehaviour
    {
        [SerializeField]
        GameObject _questInfoScreeenPrefab;

        [SerializeField]
        GameObject _rewardQuestInfoScreeenPrefab;

        [SerializeField]
        GameObject _missioinQuestInfoScreeenPrefab;

        [SerializeField]
        GameObject _raidQuestInfoScreeenPrefab;

        [SerializeField]
        GameObject _deleveryQuestInfoScreenPrefab;

        /// <summary>
        /// Checks run in this order: raid target kind, then missions, then the FREE, DAILY or
        /// CHALLENGE kinds, which use the reward prefab only when reward_code is non-empty; every
        /// other quest gets the plain screen. The raid screen is not given onUseSpeedTicket.
        /// </summary>
        public void Open(string questCode, Action onCloseCallBack, Action onUseSpeedTicket = null)
        {
            QuestMasterVO questMasterVo = MasterVO.Instance.QuestMasterDic[questCode];
            if (questMasterVo.target_kind == (int)QuestMasterVO.TARGET_KIND.RAID)
            {
                var questInfo = Instantiate(_raidQuestInfoScreeenPrefab).GetComponent<Scenes.Matching.RaidQuestInfoScreen>();
                questInfo.Initialize(questMasterVo, onCloseCallBack);
                ScreenManager.Open(questInfo);
            }
            else if (questMasterVo.hasMission)
            {
                MissionQuestInfoScreen questInfo = Instantiate(_missioinQuestInfoScreeenPrefab).GetComponent<MissionQuestInfoScreen>();
                questInfo.Initialize(questMasterVo, onCloseCallBack, onUseSpeedTicket);
                ScreenManager.Open(questInfo);
            }
            else if (questMasterVo.kind == (int)QuestMasterVO.KIND.FREE || questMasterVo.kind == (int)QuestMasterVO.KIND.DAILY || questMasterVo.kind == (int)QuestMasterVO.KIND.CHALLENGE)
            {
                if (!string.IsNullOrEmpty(questMasterVo.reward_code))
                {
                    QuestInfoScreen rewardQuestInfo = Instantiate(_rewardQuestInfoScreeenPrefab).GetComponent<QuestInfoScreen>();
                    rewardQuestInfo.Initialize(questMasterVo, onCloseCallBack, onUseSpeedTicket);
                    ScreenManager.Open(rewardQuestInfo);
                }
                else
                {
                    QuestInfoScreen questInfo = Instantiate(_questInfoScreeenPrefab).GetComponent<QuestInfoScreen>();
                    questInfo.Initialize(questMasterVo, onCloseCallBack, onUseSpeedTicket);
                    ScreenManager.Open(questInfo);
                }
            }
            else
            {
                QuestInfoScreen questInfo = Instantiate(_questInfoScreeenPrefab).GetComponent<QuestInfoScreen>();
                questInfo.Initialize(questMasterVo, onCloseCallBack, onUseSpeedTicket);
                ScreenManager.Open(questInfo);
            }
        }

        public void OpenDelivery(string questCode, Action onClose, Action onFinishTargetQuest, Action onOpenTargetQuest = null, Action onCloseTargetQuest = null)
        {
            QuestMasterVO questMasterVo = MasterVO.Instance.QuestMasterDic[questCode];

            // Deferred so it can run either directly or after the story finishes; the delivery
            // screen's open-target action first calls onOpenTargetQuest, then opens the target
            // quest.
            Action afterStoryCallback = () =>
            {
                DeliveryQuestInfoScreen deliveryQuestInfo = Instantiate(_deleveryQuestInfoScreenPrefab).GetComponent<DeliveryQuestInfoScreen>();
                deliveryQuestInfo.Initialize(questCode, () =>
                {
                    onOpenTargetQuest?.Invoke();
                    OpenDeliveryTargetQuestInfo(questCode, onCloseTargetQuest);
                }, onFinishTargetQuest, onClose);
                ScreenManager.Open(deliveryQuestInfo);
            };

            // A story code of 0 means no story. The code is added to seen_story_codes before the
            // story is fetched, so later calls go straight to the delivery screen.
            if (questMasterVo.before_story_code != 0 && !App.core.playerVO.seen_story_codes.Contains(questMasterVo.before_story_code))
            {
                App.core.playerVO.seen_story_codes.Add(questMasterVo.before_story_code);
                App.proxy.storyProxy.StoryScenes(questMasterVo.before_story_code, (StoryVO storyVO) =>
                {
                    StoryManager.Instance.StoryPlay(storyVO, StoryManager.AfterBgmType.SCENE, afterStoryCallback, true, false);
                }, AppLoader.MODAL_TYPE.NORMAL);
            }
            else
            {
                afterStoryCallback();
            }
        }

        private void OpenDeliveryTargetQuestInfo(string deliverQuestCode, Action onCloseTargetQuest)
        {
            // Uses the first of the delivery quest's target_codes as the delivery master key; the
            // collecting quest opens through Open without a speed-ticket callback.
            DeliveryMasterVO dmvo = MasterVO.Instance.DeliveryMasterDic[MasterVO.Instance.QuestMasterDic[deliverQuestCode].target_codes[0]];
            string collectingQuestCode = dmvo.collecting_quest_code;
            Open(collectingQuestCode, onCloseTargetQuest);
        }
    }
}
