/*
 * Lets the player choose how many speed tickets to spend on a quest, limited by tickets held, AP
 * and the quest's remaining daily count. Initialize must run first: it caches the quest and ticket
 * masters and picks a starting count. After that, the plus and minus buttons, the typed input and
 * the decide button all change or hand back _useNum, then redraw through CheckButton and SetText.
 */
namespace Scenes.World {
	using Jalriren;
	using Jalriren.Core;
	using Jalriren.SceneController;
	using Jalriren.UI;
	using Jalriren.VO;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;
	using UnityEngine.UI;

	public class SpeedTicketDialog : DialogBase {

		[SerializeField]
		private Button _minusButton = null;
		[SerializeField]
		private Button _plusButton = null;
		[SerializeField]
		private Text _ticketHaveNumText = null;
		[SerializeField]
		private Button _decideButton = null;
		[SerializeField]
		private InputField _useTicketNumInputField = null;
		[SerializeField]
		private Text _remainingApNumText = null;
		[SerializeField]
		private Text _dailyCountText = null;

		/// <summary>
		/// Stays at 99999 when the quest has no daily limit, so it never restricts the counts
		/// below.
		/// </summary>
		private int _restDailyCount = 99999;
		private static int DEFAULT_USE_NUM = 5;
		private int _useNum;
		private ItemMasterVO _speedTicketMaster;
		private QuestMasterVO _questMaster;
		private System.Action<int> _onDecide;
		public void Initialize(string questCode, System.Action<int> onDecide) {
			gameObject.SetActive(true);
			_onDecide = onDecide;
			_questMaster = MasterVO.Instance.QuestMasterDic[questCode];
			_speedTicketMaster = MasterVO.Instance.item_masters.Find(a => a.kind == 2);
			_ticketHaveNumText.text = "/" + _speedTicketMaster.have_num +"個";
			_dailyCountText.transform.parent.gameObject.SetActive(_questMaster.daily_count_limit > 0);
			if (_questMaster.daily_count_limit > 0) {
				_restDailyCount = _questMaster.RestDailyCount();
				_dailyCountText.text = _questMaster.RestDailyCountText();
			}
			// The starting count is the smallest of 5, tickets held, the number of uses AP can pay
			// for and the remaining daily count. With 10 tickets, 30 AP, 10 AP per use and no
			// limit, that is min(5, 10, 3, 99999) = 3. A zero AP cost counts as 99999.
			var useNumList = new List<int>{DEFAULT_USE_NUM, _speedTicketMaster.have_num, _questMaster.required_ap == 0 ? 99999: App.core.playerVO.ap / _questMaster.required_ap, _restDailyCount};
			_useNum = useNumList.Min();
			SetText();
			CheckButton();
		}

		private void CheckButton() {
			_minusButton.interactable = _useNum > 1;
			_decideButton.interactable = _useNum > 0;
			// Plus stays enabled only if one more use still fits within tickets held, remaining AP
			// and the daily count.
			_plusButton.interactable = (_useNum < _speedTicketMaster.have_num && App.core.playerVO.ap - _questMaster.required_ap * (_useNum + 1) >= 0 && _useNum < _restDailyCount);
		}
		private void SetText() {
			_useTicketNumInputField.text = _useNum.ToString();
			_remainingApNumText.text = App.core.playerVO.ap.ToString("N0") + "→<color=#0000ff>" + (App.core.playerVO.ap - _questMaster.required_ap * _useNum).ToString("N0") + "</color>";
		}

		/// <summary>
		/// Steps one at a time in the direction of num's sign, |num| times, and stops at the first
		/// step that would pass any limit or reach 0. From 3 with num +5 and 4 tickets held, it
		/// ends at 4.
		/// </summary>
		public void OnClickTicketButton(int num) {
      for (int i = 0; i < Mathf.Abs(num); i++) {
        int targetNumn = _useNum + (int)Mathf.Sign(num);
        if (targetNumn > _speedTicketMaster.have_num || targetNumn <= 0 || App.core.playerVO.ap - _questMaster.required_ap * targetNumn < 0 || targetNumn > _restDailyCount) {
          break;
        }
        _useNum += (int)Mathf.Sign(num);
      }
      CheckButton();
			SetText();
		}

		public void OnClickDecideButton() {
			Close();
			_onDecide(_useNum);
		}


        /// <summary>
        /// Chooses the message that explains why deciding is not possible: it checks tickets held
        /// first, then the daily count, then AP.
        /// </summary>
        public void OnClickDisableDicideButton() {
            if (_speedTicketMaster.have_num == 0) {
                ShortMessage.Show(_speedTicketMaster.name + "を所持していません");
            } else if (_restDailyCount == 0) {
                ShortMessage.Show("本日はもう挑戦できません");
            } else {
                ShortMessage.Show("APが足りません");
            }
        }

		public void OnClickBackButton() {
			Close();
		}

		public void OnValueChanged() {
			// If parsing fails, _useNum is left at 0 before clamping.
			int.TryParse(_useTicketNumInputField.text, out _useNum);
      int max = Mathf.Min(_speedTicketMaster.have_num, _questMaster.required_ap == 0 ? 99999 : App.core.playerVO.ap / _questMaster.required_ap, _restDailyCount);
			// When nothing is affordable, max is 0 and the lower bound Min(max, 1) is also 0, so
			// the value clamps to 0 and decide is disabled. Otherwise the value stays between 1
			// and max.
			_useNum = Mathf.Clamp(_useNum, Mathf.Min(max, 1), max);
			CheckButton();
			SetText();
		}
	}
}
