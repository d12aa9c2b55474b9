/*
 * Handles the sortie (in) and retreat (out) buttons of a raid battle. Commands go through the
 * current RaidBattle. On success the opposite button is shown and a five-second cooldown starts;
 * on failure the cooldown is cleared and a message appears. UpdateInOutButtons advances the
 * cooldown by Time.deltaTime, so it has to be called every frame for the cooldown to run in real
 * time. It also matches the buttons and icons to the player's party: an index above 0 gets the
 * retreat button and the targeting icon, and index 0 gets the sortie button and the destruction
 * icon.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;

using Jalriren.Util;
using Jalriren.VO;
using Jalriren.SceneController;

namespace Jalriren.Battle.UI {
	public class BattleInOut : MonoBehaviour {
		public CanvasGroup _canvasGroup;
		public GameObject battleIn;
		public GameObject battleOut;
		public GameObject destruction;
		public GameObject targeting;

		public Image inFillMask;
		public Image outFillMask;

        /// <summary>
        /// Cooldown length, in the same seconds as Time.deltaTime.
        /// </summary>
        private const float INOUT_LIMIT = 5;
        /// <summary>
        /// Remaining cooldown. While it is positive, both commands are ignored and both buttons are
        /// non-interactable.
        /// </summary>
        private float _InOutElapseTime = 0;

        //status.rb_move退避機能関連のエラーコード
        private const int WAIT_REJECT_REASON_PT_SIZE = 1;
        private const int WAIT_REJECT_REASON_HIGH_HATE = 2;
        private const int WAIT_REJECT_REASON_BIND = 3;
        private const int WAIT_REJECT_REASON_NAMED = 4;
        private const int WAIT_REJECT_REASON_ALREADY_WAITING = 5;

		public void Init() {
			battleIn.SetActive(false);
			battleOut.SetActive(true);
			destruction.SetActive(false);
			targeting.SetActive(false);
		}

		public void BattleInCmd(System.Action onSuccess) {
			if(_InOutElapseTime > 0) {
				Debug.Log("cancel BattleIn");
				return;
			}
			Debug.Log("pressed BattleIn Button");
			var raidBattle = App.core.currentRaidBattle;
			if(raidBattle == null) {
				return;
			}
			// The cooldown is set before the request goes out, so repeated presses while the
			// request is pending are ignored.
			_InOutElapseTime = INOUT_LIMIT;
			raidBattle.SortieCmd(() => {
				BattleInSuccess(onSuccess);
			}, () => {
				// Failure clears the cooldown so the player can retry at once, and brings the
				// sortie button back.
				_InOutElapseTime = 0;
				ShortMessage.Show("出陣できませんでした。");
                SetEnableBattleIn();
			});
		}

		private void BattleInSuccess(System.Action onSuccess) {
			// Restarts the full cooldown from the moment of success, not from the press.
			_InOutElapseTime = INOUT_LIMIT;
			SetEnableBattleOut();
			if(onSuccess != null) {
				onSuccess();
			}
		}

		public void BattleOutCmd(System.Action onSuccess) {
			if(_InOutElapseTime > 0) {
				Debug.Log("cancel BattleOut");
				return;
			}
			Debug.Log("pressed BattleOut Button");
            var raidBattle= App.core.currentRaidBattle;
			if(raidBattle == null) {
				return;
			}
			_InOutElapseTime = INOUT_LIMIT;
			raidBattle.WaitCmd(() => {
				BattleOutSuccess(onSuccess);
			}, (JsonData json) => {
				// Any other rejection, including one with no reason key, clears the cooldown,
				// shows the RejectReason text and keeps the retreat button.
				if(json.Keys.Contains("reason") && (int)json["reason"] == WAIT_REJECT_REASON_ALREADY_WAITING) {
					//既に退避済の場合は退避成功扱い
					BattleOutSuccess(onSuccess);
				} else {
					_InOutElapseTime = 0;
					ShortMessage.Show(RejectReason(json));
                    SetEnableBattleOut();
				}
			});
		}

		private void BattleOutSuccess(System.Action onSuccess) {
			_InOutElapseTime = INOUT_LIMIT;
			SetEnableBattleIn();
			if(onSuccess != null) {
				onSuccess();
			}
		}

		/// <summary>
		/// Maps the server's reason code to a message. A missing key or an unknown code leaves the
		/// default text.
		/// </summary>
		private string RejectReason(JsonData a_body) {
			var msg = "退避できません。";
			if(!a_body.Keys.Contains("reason")) {
				return msg;
			}
			
			switch((int)a_body["reason"]) {
				case WAIT_REJECT_REASON_PT_SIZE:
					msg = "残り１パーティーは退避できません。";
					break;
				case WAIT_REJECT_REASON_HIGH_HATE:
					msg = "敵視トップのユニットがいる場合は退避できません。";
					break;
				case WAIT_REJECT_REASON_BIND:
					msg = "呪縛されている場合は退避できません。";
					break;
				case WAIT_REJECT_REASON_NAMED:
					msg = "強敵は退避できません。";
					break;
				case WAIT_REJECT_REASON_ALREADY_WAITING:
					msg = "既に退避済です。";
					break;
			}
			
			return msg;
		}

		private void SetEnableBattleIn() {
			Debug.Log("SetEnable BattleIn Button");
			battleOut.SetActive(false);
			battleIn.SetActive(true);
		}

		private void SetEnableBattleOut() {
			Debug.Log("SetEnable BattleOut Button");
			battleIn.SetActive(false);
			battleOut.SetActive(true);
		}

		public void UpdateInOutButtons() {
			if(App.core.currentBattleVO == null) {
				return;
			}

            // With one party or none, both buttons are hidden, and the cooldown does not advance
            // in this case.
            if(App.core.currentBattleVO.battle_partyVOs.Count <= 1) {
                battleIn.SetActive(false);
                battleOut.SetActive(false);
            }
            else {
                //ボタンクールタイムの表示開始、inoutコマンド成功時に設定する
                UpdateInOutElapseTime();
                var bpVO = BattlePartyVO.FindMyParty();
                if(bpVO == null) {
                    return;
                }

				// Alpha is reset to 1 on every call. UpdateDestructionIcon may set it back to 0
				// later in the same call, so the panel stays hidden only while the party is in
				// destruction.
				_canvasGroup.alpha = 1;
                // Buttons are swapped only when the wrong one is active, which avoids calling
                // SetActive every frame.
                if(bpVO.party_index > 0) {
                    //退避済
                    if(battleIn.activeSelf) {
                        battleIn.SetActive(false);
                        battleOut.SetActive(true);
                    }

                    if (destruction.activeSelf)
                    {
                        destruction.SetActive(false);
                    }

                    //ターゲット対象の場合は敵ユニット選択演出アイコン表示
                    UpdateTargetingIcon(bpVO);
                }
                else {
                    //準備中
                    if(battleOut.activeSelf) {
                        battleIn.SetActive(true);
                        battleOut.SetActive(false);
                    }

                    if(targeting.activeSelf) {
                        targeting.SetActive(false);
                    }
                    
					//崩しの場合は崩し演出アイコン表示
                    UpdateDestructionIcon(bpVO);
                }
            }
		}

		private void UpdateInOutElapseTime() {
            //出陣退避ボタンのクールタイム演出
            if(_InOutElapseTime > 0) {
                // The value may dip slightly below zero; the next call then takes the else branch
                // and re-enables both buttons.
                _InOutElapseTime -= Time.deltaTime;
                battleIn.GetComponent<Button>().interactable = false;
                battleOut.GetComponent<Button>().interactable = false;

                // For example, 2.5 seconds left out of 5 gives a fill of 0.5 on whichever button
                // is showing.
                float time = _InOutElapseTime / INOUT_LIMIT;
                if(battleIn.activeSelf) {
                    inFillMask.gameObject.SetActive(true);
                    outFillMask.gameObject.SetActive(false);

                    inFillMask.fillAmount = time;
                }
                else if(battleOut.activeSelf) {
                    outFillMask.gameObject.SetActive(true);
                    inFillMask.gameObject.SetActive(false);

                    outFillMask.fillAmount = time;
                }
            }
            else {
                battleIn.GetComponent<Button>().interactable = true;
                battleOut.GetComponent<Button>().interactable = true;
                inFillMask.gameObject.SetActive(false);
                outFillMask.gameObject.SetActive(false);
            }
		}

		private void UpdateTargetingIcon(BattlePartyVO battlePartyVO) {
            // Being targeted or being bound both show the same targeting icon.
            if(battlePartyVO.isTargeted || battlePartyVO.isBinded) {
                if(!targeting.activeSelf) {
                    targeting.SetActive(true);
                }
            }
            else {
                if(targeting.activeSelf) {
                    targeting.SetActive(false);
                }
            }
		}

		private void UpdateDestructionIcon(BattlePartyVO battlePartyVO) {
			if(battlePartyVO.isDestruction) {
				if(!destruction.activeSelf)	{
					destruction.SetActive(true);
				}
                _canvasGroup.alpha = 0;
			}
			else {
				if(destruction.activeSelf) {
					destruction.SetActive(false);
				}
			}
		}
	}
}
