/*
 * Sets or enters a room passphrase. Initialize picks the title and prefill by mode, and the decide
 * button forwards the text to the callback only when it has 4 to 8 characters.
 */
using UnityEngine;
using Jalriren.Core;
using Jalriren.SceneController;
using UnityEngine.UI;
using System;

namespace Scenes.Matching
{
	public class InputSecretWordDialog : DialogBase
	{
		[SerializeField]
		Text _titleText;

		[SerializeField]
		InputField _inputField;

		Action<string> _callback;

		public void Initialize(Action<string> callback, bool isMakeRoom)
		{
			_titleText.text = isMakeRoom ? "合言葉設定" : "合言葉入力";
			// The saved key is prefilled only when making a room; entering a passphrase starts
			// from an empty field.
			_inputField.text = isMakeRoom ? SavableSingleton<SecretRoomKey>.Instance.secretKey : string.Empty;
			_callback = callback;
		}

		public void OnClickDecideButton()
		{
			var secretKey = _inputField.text;

			if (!CheckSecretKeyLength(secretKey))
			{
				return;
			}

			_callback(secretKey);
		}
		
		bool CheckSecretKeyLength(string secretKey)
		{
			if (secretKey.Length < 4 || secretKey.Length > 8)
			{
				ShortMessage.Show("あいことばは4〜8文字で指定してください");
				return false;
			}
			
			return true;
		}
	}
}
