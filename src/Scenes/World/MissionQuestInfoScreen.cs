/*
 * Adds up to three mission slots to the quest info screen. Each slot looks up its mission by code
 * and is hidden when the code is missing from MissionMasterDic. Otherwise the slot shows the
 * mission, whether the player's record for this quest marks it finished, and a tap that opens the
 * item detail dialog for its reward.
 */
using UnityEngine;
using Scenes.Shared;
using Jalriren.VO;
using Jalriren.SceneController;
using Jalriren.Core;

namespace Scenes.World {
public class MissionQuestInfoScreen : QuestInfoScreen {
	[SerializeField] MissionInfo _firstMission;
	[SerializeField] MissionInfo _secondMission;
	[SerializeField] MissionInfo _lastMission;

	public override void Initialize(QuestMasterVO questMasterVO, System.Action onCloseCallback, System.Action onUseSpeedTicket) {
		base.Initialize(questMasterVO, onCloseCallback, onUseSpeedTicket);
		_questMasterVO = questMasterVO;

		// 受注情報の有無を確認して、ミッション状況を表示する
		QuestVO questVO = App.core.playerVO.quests.Find(a => a.quest_code == questMasterVO.code);

		MissionMasterVO first_mission = null;
		MasterVO.Instance.MissionMasterDic.TryGetValue(questMasterVO.first_mission_code, out first_mission);
		MissionMasterVO second_mission = null;
		MasterVO.Instance.MissionMasterDic.TryGetValue(questMasterVO.second_mission_code, out second_mission);
		MissionMasterVO third_mission = null;
		MasterVO.Instance.MissionMasterDic.TryGetValue(questMasterVO.third_mission_code, out third_mission);

		if (first_mission != null) {
			_firstMission.SetData(first_mission, questVO != null && questVO.is_finished_first_mission, () => {
				DialogManager.OpenItemDetailDialog(first_mission.reward_code);
			});
		}
		else {
			_firstMission.gameObject.SetActive(false);
		}

		if (second_mission != null) {
			_secondMission.SetData(second_mission, questVO != null && questVO.is_finished_second_mission, () => {
				DialogManager.OpenItemDetailDialog(second_mission.reward_code);
			});
		}
		else {
			_secondMission.gameObject.SetActive(false);
		}

		if (third_mission != null) {
			_lastMission.SetData(third_mission, questVO != null && questVO.is_finished_third_mission, () => {
				DialogManager.OpenItemDetailDialog(third_mission.reward_code);
			});
		}
		else {
			_lastMission.gameObject.SetActive(false);
		}
	}
}
}
