/*
 * Shows the end-of-battle result screen. Initialize fills in the time, money and exp texts and
 * builds a unit list for each party, only the local player's parties in a raid, for the
 * drop-and-exp panel. Show plays a sequence: wait for the intro animation, then the mission result
 * if the quest has missions, then the item and exp panel. _state records the current step so that
 * OnClick knows what to advance. With autoClose, the Skip coroutine waits until the exp panel
 * reaches END_EXP and then calls the return callback with true; a click or opening the report
 * cancels it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.Util;
using System.Linq;
using Jalriren.VO;
using Jalriren.Battle;
using Jalriren.Sound;
using Scenes.Shared;
using Scenes.ExpeditionMenu.Battle;

namespace Scenes.ExpeditionMenu.Result
{
	public class BattleResult : MonoBehaviour {
		//StateMachine
		enum STATE
		{
			IN_BATTLE_RESULT,
			IN_MISSION,
			MISSION_ACHIEVE,
			END_MISSION,
			SHOW_ITEM_AND_EXP,
		}

		// --------------------------------------------------
		// EDITOR va
		// --------------------------------------------------
		[SerializeField]
		private Animator _battleResultInAnim;

		[SerializeField]
		private Animator _missionInAnim;

		[SerializeField]
		private Text _gainMoneyText;
		[SerializeField]
		private Text _gainExpText;
		[SerializeField]
		private Text _timeText;

		[SerializeField]
		private MissionResult _missionResult;
		[SerializeField]
		private DropItemAndExpResult _dropItemAndExpResult;
		[SerializeField]
		private BattleReport _battleReport;
		[SerializeField]
		private GameObject _reportButtonGO;

		// --------------------------------------------------
		// private va
		// --------------------------------------------------
		private BattleVO _battleVO;
		private BattleResultVO _battleResultVO;
		/// <summary>
		/// Called with true either from OnClick once the exp panel reaches END_EXP or from Skip.
		/// </summary>
		private System.Action<bool> _returnMapCallBack;
		private bool _isRaid;

		/// <summary>
		/// Holds only the Skip coroutine; AnimMission is never stored here, so stopping this handle
		/// affects only the auto-close.
		/// </summary>
		private Coroutine _currentCoroutine;
		private bool _autoClose;
		private STATE _state;

		// --------------------------------------------------
		// Private method
		// --------------------------------------------------

		/// <summary>
		/// Initialize the specified isRaid.
		/// isRaid:レイドならtrue, それ以外はfalse
		/// </summary>
		public void Initialize(BattleVO battleVO, List<BattlePartyVO> partyVOs, bool raid,
			System.Action<bool> returnMapCallBack)
		{
			_battleVO = battleVO;
			_isRaid = raid;
			_battleResultVO = battleVO.battleResultVO;
			_returnMapCallBack = returnMapCallBack;
			// total_time is scaled by 0.001 before the conversion, so 95000 becomes 95.
			_timeText.text = Utils.ConvertSecToTimeString(_battleResultVO.total_time*0.001f, false, true);
			// "#,0" groups thousands and drops decimals, e.g. 12345 shows as "12,345" in a culture
			// that uses commas.
			_gainMoneyText.text = _battleResultVO.reward.money.ToString ("#,0");
			_gainExpText.text = _battleResultVO.reward.exp.ToString ("#,0");
			List<List<UnitVO>> unitVOs = new List<List<UnitVO>>();
			foreach(var party in partyVOs)
			{
				// In a raid, parties belonging to other players are skipped, so only the local
				// player's units are shown.
				if (raid && (party.player_id != App.core.playerVO.id))
					continue;

				List<UnitVO> partyUnitVOs = new List<UnitVO> ();
				foreach(var unit in party.unitVOs)
				{
					partyUnitVOs.Add(unit);
				}
				unitVOs.Add(partyUnitVOs);
			}

			// 勝利ボイスがあれば取得する
			VoiceData openBoxVoice = null;
			// If there is no win voice, the voice stays null and is passed on as null.
			if (BattleAssets.Instance.winVoice != null)
			{
				openBoxVoice = BattleAssets.Instance.GetAsset<GameObject> (
					BattleAssets.Instance.winVoice.voice_path).GetComponent<VoiceData>();
			}

			_dropItemAndExpResult.Initialize(unitVOs, _battleResultVO.reward.battleRewardItemVOs.Select(a => a.item).ToList(),
				_battleResultVO.reward.exp, openBoxVoice, OnCompleteReward);

			// The report button is shown only when report data exists; OnClickReportButton checks
			// again before opening it.
			_reportButtonGO.SetActive (_battleResultVO.battleReportVO != null);
		}

		private void OnCompleteReward()
		{
			// A finished raid adds 1 to the custom counter and then tries to show the rate box
			// with false.
			if (_isRaid) {
				RateBoxManager.Instance.IncrementCustomCounter (1);
				RateBoxManager.Instance.TryShowRateBox (false);
			}

			List<string> championQuests = new List<string> ();
			championQuests.Add ("11029");
			championQuests.Add ("11069");
			championQuests.Add ("12169");
			championQuests.Add ("12269");
			championQuests.Add ("12369");
			championQuests.Add ("12469");

			// The quest code is matched against the fixed list above; this check also runs for
			// raids, so a raid can call TryShowRateBox twice.
			if ( championQuests.Contains ( _battleVO.quest_code ))
				RateBoxManager.Instance.TryShowRateBox (true);
		}

		/// <summary>
		/// Show the specified autoClose.
		/// attoClose: 自動で終了するか
		/// </summary>
		public void Show(bool autoClose = false)
		{
			gameObject.SetActive (true);
			_autoClose = autoClose;

			if(autoClose)//バトル終了時自動で飛ぶときはコルーチンを回してスキップ予約
			{
				// The handle is kept so that OnClick or the report button can cancel the pending
				// auto-close.
				_currentCoroutine = StartCoroutine("Skip");
			}
			SoundManager.Instance.PlaySE(BattleSEAsset.Instance.battleFinish);
			StartCoroutine (AnimMission ());
		}

		private IEnumerator AnimMission()
		{
			_state = STATE.IN_BATTLE_RESULT;
			// The wait lasts as long as the current state on layer 0 of the intro animator.
			yield return new WaitForSeconds (_battleResultInAnim.GetCurrentAnimatorStateInfo (0).length);

			// The mission step runs only when there is a quest result and its master data has a
			// mission; otherwise the item and exp panel opens directly.
			if (_battleResultVO.questResultVO != null && _battleResultVO.questResultVO.questMaster.hasMission == true) {
				_state = STATE.IN_MISSION;
				_missionResult.Initialize (_battleResultVO.questResultVO);
				_missionResult.Show();

				yield return new WaitForSeconds (_missionInAnim.GetCurrentAnimatorStateInfo (0).length);

				_state = STATE.MISSION_ACHIEVE;
				_missionResult.gameObject.SetActive (true);
				yield return _missionResult.AchieveAnimOperation ();

				yield return new WaitForSeconds (0.2f);
				_state = STATE.END_MISSION;
				// With auto-close, the mission step moves on by itself; otherwise it waits in
				// END_MISSION for a click.
				if(_autoClose == true)
				{
					OnClickWhenEndMission();
				}
			}else{
				_dropItemAndExpResult.Show(_autoClose);
				_state = STATE.SHOW_ITEM_AND_EXP;
			}
		}

		// --------------------------------------------------
		// Public method
		// --------------------------------------------------
		//マウスクリックで次に行く
		public void OnClick()
		{
			// Any click cancels the pending auto-close and clears the flag, so a later
			// OnClickWhenEndMission passes false to the exp panel.
			if(_currentCoroutine != null)
			{
				StopCoroutine(_currentCoroutine);
				_currentCoroutine = null;
			}

			if(_autoClose == true)
			{
				_autoClose = false;
			}

			// Clicks during IN_BATTLE_RESULT, IN_MISSION or MISSION_ACHIEVE fall through and are
			// ignored.
			switch(_state)
			{
			case STATE.END_MISSION:
				OnClickWhenEndMission();
				break;
			case STATE.SHOW_ITEM_AND_EXP:
				// At TREASURE_DROP a click skips the wait, at END_EXP it returns to the map, and
				// in any other panel state it does nothing.
				if (_dropItemAndExpResult.state == DropItemAndExpResult.STATE.TREASURE_DROP) {
					_dropItemAndExpResult.SkipWaitingTreasureDrop();
				} else if(_dropItemAndExpResult.state == DropItemAndExpResult.STATE.END_EXP)
				{
					_returnMapCallBack(true);
				}
				break;
			}
		}

		private void OnClickWhenEndMission()
		{
			_missionResult.gameObject.SetActive(false);
			_dropItemAndExpResult.Show(_autoClose);
			_state = STATE.SHOW_ITEM_AND_EXP;
		}

		public void OnClickReportButton()
		{
			if (_battleResultVO.battleReportVO == null)
				return;

			// Cancelling Skip here keeps the auto-close from leaving the screen while the report
			// is open.
			if(_currentCoroutine != null)
			{
				StopCoroutine(_currentCoroutine);
				_currentCoroutine = null;
			}
			_battleReport.Initialize(_battleVO.battle_partyVOs, _battleResultVO.battleReportVO, _isRaid);
			_battleReport.Show();
		}

		private IEnumerator Skip()
		{
			// WaitWhile checks the condition every frame until the panel reaches END_EXP.
			yield return new WaitWhile(() => _dropItemAndExpResult.state != DropItemAndExpResult.STATE.END_EXP);

			// The handle is cleared before the callback so that a later click does not try to stop
			// a coroutine that has already finished.
			_currentCoroutine = null;
			_returnMapCallBack (true);
		}

		public void OnClickRetryButton()
		{

		}
	}
}
