/*
 * Lets the player pick how many times to auto-repeat a quest. The count is limited by current AP
 * and, when the quest has a daily limit, by the runs left today. The step buttons and the input
 * field both change the count. After each change, CheckButton and SetText refresh the button
 * states and the AP cost, and the decide button passes the count to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.SceneController;
using Jalriren.VO;
using Jalriren.Core;

namespace Scenes.World {
public class AutoRepeatDialog : DialogBase {
	[SerializeField] Button _minusButton;
	[SerializeField] Button _plusButton;					//連勝回数を-1,+1するボタン
	[SerializeField] Text _maxRepeatNumText;				//現在所持数最大連勝できる数
	[SerializeField] Button _decideButton;
	[SerializeField] InputField _repeatNumInputField;
	[SerializeField] Text _currentApNumText;
	[SerializeField] Text _useApNumText;
	[SerializeField] Text _dailyCountText;		//本日の連勝可能回数
	int _repeatNum;						//連勝回数
	QuestMasterVO _questMaster;			//自動連勝するクエストデータ
	System.Action<int> _onDecide;

	/// <summary>
	/// Stays at 99999 when the quest has no daily limit, so AP alone bounds the count.
	/// </summary>
	int _restDailyCount = 99999;	//本日残り回数

	public void Initialize(string questCode, System.Action<int> onDecide) {
		gameObject.SetActive(true);
		_onDecide = onDecide;
			
		_questMaster = MasterVO.Instance.QuestMasterDic[questCode];

		_dailyCountText.transform.parent.gameObject.SetActive(_questMaster.daily_count_limit > 0);
		if (_questMaster.daily_count_limit > 0) {
			_restDailyCount = _questMaster.RestDailyCount();
			_dailyCountText.text = _questMaster.RestDailyCountText();
		}

		// Starts at the maximum. For example, 250 AP at 30 AP per run allows 8, which drops to 5
		// if only 5 daily runs remain. A zero AP cost counts as 99999.
		_repeatNum = Mathf.Min(_restDailyCount, _questMaster.required_ap == 0 ? 99999 : App.core.playerVO.ap / _questMaster.required_ap);
		_maxRepeatNumText.text = _repeatNum.ToString();
		_currentApNumText.text = App.core.playerVO.ap.ToString("N0");

		SetText();
		CheckButton();
	}

	void CheckButton() {
		_minusButton.interactable = _repeatNum > 1;
		_decideButton.interactable = _repeatNum > 0;
		_plusButton.interactable = App.core.playerVO.ap - (_questMaster.required_ap * (_repeatNum + 1)) >= 0 && _repeatNum < _restDailyCount;
	}

	void SetText() {
		_repeatNumInputField.text = _repeatNum.ToString();
		_useApNumText.text = (_questMaster.required_ap * _repeatNum).ToString("N0");
	}

	public void OnClickTicketButton(int num) {
		// Moves one step at a time in the direction of num's sign and stops at the first step that
		// would reach 0, go past AP or go past the daily rest. Starting from 3, num -10 ends at 1.
		for (int i = 0; i < Mathf.Abs(num); i++) {
			int repeatNum = _repeatNum + (int)Mathf.Sign(num);
			if (repeatNum <= 0 || App.core.playerVO.ap - _questMaster.required_ap * repeatNum < 0 || repeatNum > _restDailyCount) break;
			_repeatNum += (int)Mathf.Sign(num);
		}

		CheckButton();
		SetText();
	}

	public void OnClickDecideButton() {
		Close();
		_onDecide(_repeatNum);
	}

	public void OnClickDisableDicideButton() {
		if (_restDailyCount == 0) {
			ShortMessage.Show("本日はもう挑戦できません");
		}
		else {
			ShortMessage.Show("APが足りません");
		}
	}

	public void OnClickBackButton() {
		Close();
	}

	public void OnValueChanged() {
		// Text that can't be parsed gives 0. The clamp then keeps the count between 1 and the
		// maximum, or at 0 when nothing is affordable, which disables decide.
		int.TryParse(_repeatNumInputField.text, out _repeatNum);
		int max = Mathf.Min(_restDailyCount, _questMaster.required_ap == 0 ? 99999 : App.core.playerVO.ap / _questMaster.required_ap);
		_repeatNum = Mathf.Clamp(_repeatNum, Mathf.Min(max, 1), max);
		CheckButton();
		SetText();
	}
}
}
