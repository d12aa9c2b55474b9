/*
 * A one-button confirmation dialog built from the prefab DialogManager supplies; Build
 * instantiates it and Initialize fills the three texts and stores an optional callback. The button
 * and the modal backdrop share the same logic. A click is ignored until the base open animation
 * has set mode to Opened. After that it runs the stored callback, if any, and starts the base
 * close. Close sets mode to Closing before its first yield, so extra clicks during the close
 * animation cannot fire the callback again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	public class ConfirmDialog : DialogBase
	{
		private const int MinX = 432;

		private const int MinY = 320;

		private const int DifX = 100;

		private const int DifY = 256;

		[SerializeField]
		private Text _titleText;

		[SerializeField]
		private Text _mainText;

		[SerializeField]
		private Button _confirmButton;

		[SerializeField]
		private Text _confirmButtonLabel;

		protected Action _onConfirmClick;

		/// <summary>
		/// Replaces the base behaviour, which only closes, so a click on the backdrop confirms just
		/// like the button does.
		/// </summary>
		public override Action onClickModal
		{
			get
			{
				return delegate
				{
					if (base.mode != DialogBase.Mode.Opened)
					{
						return;
					}
					if (this._onConfirmClick != null)
					{
						this._onConfirmClick();
					}
					base.Close();
				};
			}
		}

		public static ConfirmDialog Build(string titleStr, string mainStr, Action onConfirmClick = null, string confirmButtonLabel = "決定")
		{
			// Needs a DialogManager in the scene to supply the prefab, and that prefab must carry
			// a ConfirmDialog component.
			ConfirmDialog component = UnityEngine.Object.Instantiate<GameObject>(DialogManager.confirmDialogPrefab).GetComponent<ConfirmDialog>();
			component.Initialize(titleStr, mainStr, confirmButtonLabel, onConfirmClick);
			return component;
		}

		public void Initialize(string titleStr, string mainStr, string confirmButtonLabel, Action onConfirmClick = null)
		{
			// The listener reads _onConfirmClick when the click happens, so the callback can be
			// stored after the handler is registered.
			this.AddButtonEventHandler();
			this._titleText.text = titleStr;
			this._mainText.text = mainStr;
			this._confirmButtonLabel.text = confirmButtonLabel;
			this._onConfirmClick = onConfirmClick;
		}

		private void AddButtonEventHandler()
		{
			this._confirmButton.onClick.AddListener(delegate
			{
				if (base.mode != DialogBase.Mode.Opened)
				{
					return;
				}
				if (this._onConfirmClick != null)
				{
					this._onConfirmClick();
				}
				base.Close();
			});
		}
	}
}
