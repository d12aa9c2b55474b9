/*
 * Shows a quest's three missions and animates the ones newly achieved. Initialize fills each
 * MissionInfo with its master entry and with whether the player's stored quest record already had
 * that mission finished. AchieveAnimOperation then compares the result's flags with those values
 * and turns on the achievement animators for missions finished only in this result. Both arrays
 * need at least three entries, in first, second, third order.
 */
using Jalriren.Core;
using Jalriren.VO;
using Scenes.Shared;
using System.Collections;
using System.Collections.Generic;
using UniLinq;
using UnityEngine;

namespace Scenes.ExpeditionMenu.Result
{
	public class MissionResult : MonoBehaviour
	{
		[SerializeField] MissionInfo[] _missionInfos;
		[SerializeField] Animator[] _missionAchieveAnim;

		QuestResultVO _questResultVO;
		IEnumerator _achieveAnimEnumerator;

		public void Initialize (QuestResultVO questResultVO)
		{
			_questResultVO = questResultVO;

			// すでに達成済みか
			QuestVO questVO = App.core.playerVO.quests.FirstOrDefault (a => a.quest_code == _questResultVO.quest.quest_code);

				// The dictionary indexer throws if a mission code is missing. With no stored quest
				// record, all three get false, so every mission achieved in the result will
				// animate.
				_missionInfos [0].SetData (MasterVO.Instance.MissionMasterDic [_questResultVO.questMaster.first_mission_code], questVO != null && questVO.is_finished_first_mission, null);
				_missionInfos [1].SetData (MasterVO.Instance.MissionMasterDic [_questResultVO.questMaster.second_mission_code], questVO != null && questVO.is_finished_second_mission, null);
				_missionInfos [2].SetData (MasterVO.Instance.MissionMasterDic [_questResultVO.questMaster.third_mission_code], questVO != null && questVO.is_finished_third_mission, null);
		}

		public void Show ()
		{
			this.gameObject.SetActive (true);
		}

		public IEnumerator AchieveAnimOperation ()
		{
			bool animated = false;

			if (_questResultVO.quest.is_finished_first_mission && !_missionInfos [0].isFinished) {
				animated = true;
				_missionAchieveAnim [0].gameObject.SetActive (true);
			}
			if (_questResultVO.quest.is_finished_second_mission && !_missionInfos [1].isFinished) {
				// The 0.2 s stagger runs even if the first mission did not animate; if only the
				// third is achieved, it appears after 0.2 s.
				yield return new WaitForSeconds (0.2f);
				animated = true;
				_missionAchieveAnim [1].gameObject.SetActive (true);
			}
			if (_questResultVO.quest.is_finished_third_mission && !_missionInfos [2].isFinished) {
				yield return new WaitForSeconds (0.2f);
				animated = true;
				_missionAchieveAnim [2].gameObject.SetActive (true);
			}

			// The closing pause only happens when at least one animation started; otherwise the
			// coroutine ends at once.
			if (animated) {
				yield return new WaitForSeconds(1.41667f);
			}
		}
	}
}
