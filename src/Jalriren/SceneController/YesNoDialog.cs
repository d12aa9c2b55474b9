/*
 * Asks a yes/no question in a popup built from a shared prefab. Build instantiates the prefab, and
 * Initialize sets the texts, labels and callbacks. Yes runs _onYesClick; No and a click outside
 * the modal area both run _onNoClick. Each of these then closes the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.Sound;

namespace Jalriren.SceneController {
	public class YesNoDialog : DialogBase {
		const int MinX = 432;
		const int MinY = 320;
		const int DifX = 100;
		const int DifY = 256;

		[SerializeField] Text _titleText;
		[SerializeField] Text _mainText;
		[SerializeField] Button _yesButton;
		[SerializeField] Button _noButton;
		[SerializeField] Text _yesButtonLabel;
		[SerializeField] Text _noButtonLabel;

		System.Action _onYesClick;
		System.Action _onNoClick;

		/// <summary>
		/// Modalの領域の外をクリックされた時に実行されるハンドラ
		/// 何か設定しないとダイアログが消えなくなる
		/// </summary>
		/// <value>The on modal click.</value>
		public override System.Action onClickModal {
			get {
				// A new delegate is returned on each get. It does nothing unless the dialog is in
				// the Opened mode, so clicks while opening or closing are ignored.
				return delegate {
					if (mode != Mode.Opened) { return; }
					if (_onNoClick != null) _onNoClick();
					Close();
				};
			}
		}

		public static YesNoDialog Build(string titleStr, string mainStr, System.Action onYesClick, System.Action onNoClick = null, string yesButtonLabel = "決定", string noButtonLabel = "戻る") {
			YesNoDialog dialog = (Instantiate(DialogManager.yesNoDialogPrefab) as GameObject).GetComponent<YesNoDialog>();
			dialog.Initialize(titleStr, mainStr, onYesClick, onNoClick, yesButtonLabel, noButtonLabel);
			return dialog;
		}

		public void Initialize(string titleStr, string mainStr, System.Action onYesClick, System.Action onNoClick, string yesButtonLabel, string noButtonLabel) {
			AddButtonEventHandler();
			_titleText.text = titleStr;
			_mainText.text = mainStr;

			_yesButtonLabel.text = yesButtonLabel;
			_noButtonLabel.text = noButtonLabel;
			// Unscaled time keeps the button animations running even when Time.timeScale is 0.
			_yesButton.animator.updateMode = _noButton.animator.updateMode = AnimatorUpdateMode.UnscaledTime;

			_onYesClick = onYesClick;
			_onNoClick = onNoClick;
		}

		void AddButtonEventHandler() {
			_yesButton.onClick.AddListener(delegate {
				// Uses the same Opened guard as the modal handler, so a click while opening or
				// closing runs neither the callback nor Close.
				if (mode != Mode.Opened) { return; }
				if (_onYesClick != null) _onYesClick();
				Close();
			});

			_noButton.onClick.AddListener(delegate {
				if (mode != Mode.Opened) { return; }
				if (_onNoClick != null) _onNoClick();
				Close();
			});
		}
	}
}
