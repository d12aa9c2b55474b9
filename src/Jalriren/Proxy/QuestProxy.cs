/*
 * Sends a quest delivery and merges its outcome into App.core.playerVO. Delivery turns the reply
 * into a QuestResultVO and then passes it to UpdateWithQuestResultVO, which replaces the matching
 * quest and area entries and grants every reward present.
 */
using System;
using UnityEngine;
using LitJson;
using Jalriren.Core;
using Jalriren.VO;

namespace Jalriren.Proxy {
    public class QuestProxy : BaseProxy {
        public QuestProxy() {
        }

        public void Delivery(string questCode, Action callback) {
            JsonData body = new JsonData();
            body["code"] = questCode;

            loader.PostJSON("/api/quests/deliver.json", body, json => {
                var vo = BuildQuestResultVO(json);              // mission報酬まで
                UpdateWithQuestResultVO(vo);                   // player更新

                callback();
            });
        }

        public void UpdateWithQuestResultVO(QuestResultVO questResultVO) {
            if (questResultVO.quest != null) {
                // Every entry with the same quest_code is removed before the new one is appended,
                // leaving exactly one entry for that code, now at the end of the list.
                App.core.playerVO.quests.RemoveAll(a => a.quest_code == questResultVO.quest.quest_code);
                App.core.playerVO.quests.Add(questResultVO.quest);
            }
            if (questResultVO.area != null) {
                App.core.playerVO.areas.RemoveAll(a => a.area_code == questResultVO.area.area_code);
                App.core.playerVO.areas.Add(questResultVO.area);
            }

            if(questResultVO.reward != null) {
                // The main reward and each of the three mission rewards are granted independently;
                // any that are null are skipped.
                questResultVO.reward.AddToPlayer();
            }

            if (questResultVO.first_mission_reward != null) {
                questResultVO.first_mission_reward.AddToPlayer();
            }
            if (questResultVO.second_mission_reward != null) {
                questResultVO.second_mission_reward.AddToPlayer();
            }
            if (questResultVO.third_mission_reward != null) {
                questResultVO.third_mission_reward.AddToPlayer();
            }
        }
    }
}
