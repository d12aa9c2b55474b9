/*
 * Draws one speed ticket result row and animates its entry. SpeedTicketResultListItemData carries
 * the reward, the row index, its label, whether it is the total row, and a checkState function
 * that reports the row's SpeedTicketResultDialog.STATE. UpdateContent places the row at rest or
 * off to the left according to that state. While the row is waiting, Update polls the state each
 * frame and slides the row in with a sound when it turns to GO.
 */
namespace Scenes.World {
	using Jalriren.Core;
	using Jalriren.Sound;
	using Jalriren.UI;
	using Jalriren.VO;
	using UnityEngine;
	using UnityEngine.UI;

	public class SpeedTicketResultListItemData {
		public BattleRewardVO battleReward;
		public int index;
		public string indexLabel;
		public System.Func<int> checkState;
		public bool last;
	}

	public class SpeedTicketResultListItem : TableViewCell<SpeedTicketResultListItemData> {

		[SerializeField]
		private GameObject _mainGO = null;

		[SerializeField]
		private SpeedTicketResultRewardScrollView _scrollView = default;

		[SerializeField]
		private Text _indexText = null;

		[SerializeField]
		private Text _getManaValueText = null;

		[SerializeField]
		private Text _getExpValueText = null;

		[SerializeField]
		private SEData _listInSE = default;

		[SerializeField]
		private SEData _treasureSE = default;

		private GoTween _goTween = null;

		private bool _standBy = false;

		public const float LIST_ITEM_MOVE_SEC = 0.1f;

		private SpeedTicketResultListItemData _data;

		/// <summary>
		/// The scale grows with the index: 0 gives 0.25, 3 gives 1 and 7 gives 2. Durations are
		/// divided by it, so later rows move faster.
		/// </summary>
		public static float SpeedScaleFor(int index) {
			return (index + 1f) / 4f;
		}

		public override void UpdateContent(SpeedTicketResultListItemData data) {
			_data = data;
			// Stops any slide-in still running from earlier content before the row is placed
			// again.
			DestroyTween();
			SetPos(data.checkState());
			_scrollView.Init(data.battleReward.battleRewardItemVOs, true);
			_indexText.text = data.indexLabel;
			_getExpValueText.text = data.battleReward.exp.ToString("N0");
			_getManaValueText.text = data.battleReward.money.ToString("N0");
		}

		private void SetPos(int state) {
			switch ((SpeedTicketResultDialog.STATE)state) {
				case SpeedTicketResultDialog.STATE.GO:
				case SpeedTicketResultDialog.STATE.NONE:
					_mainGO.GetRectTransform().anchoredPosition = Vector2.zero;
					_standBy = false;
					break;
				case SpeedTicketResultDialog.STATE.STANDBY:
					// Moves the row two of its own widths to the left so it stays hidden until its
					// turn.
					_mainGO.GetRectTransform().anchoredPosition = new Vector2(_mainGO.GetRectTransform().sizeDelta.x * -2, 0);
					_standBy = true;
					break;
				default:
					break;
			}
		}

		private void Update() {
			if (_standBy) {
				var currentTransparency = _data.checkState();
				switch ((SpeedTicketResultDialog.STATE)currentTransparency) {
					case SpeedTicketResultDialog.STATE.NONE:
						_mainGO.GetRectTransform().anchoredPosition = Vector2.zero;
						_standBy = false;
						break;
					case SpeedTicketResultDialog.STATE.GO:
						// The total row plays the treasure sound and every other row plays the
						// list-in sound.
						SoundManager.Instance.PlaySE(_data.last ? _treasureSE : _listInSE);
						_mainGO.GetRectTransform().anchoredPosition = new Vector2(_mainGO.GetRectTransform().sizeDelta.x * -2, 0);
						var scale = SpeedScaleFor(this._data.index);
						// With LIST_ITEM_MOVE_SEC at 0.1, row 0 slides for 0.4 s and row 3 for 0.1
						// s.
						var duration = LIST_ITEM_MOVE_SEC / scale;
						_goTween = _mainGO.GetRectTransform().anchoredPositionTo(duration, Vector2.zero, GoEaseType.ExpoOut);
						_goTween.play();
						_standBy = false;
						break;
					default:
						break;
				}
			}
		}

		private void DestroyTween() {
			if (_goTween != null) {
				_goTween.destroy();
			}
		}
	}
}
