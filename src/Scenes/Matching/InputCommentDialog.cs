/*
 * Prefills the input with the saved comment text and forwards the entered comment to the callback
 * only when its length is valid.
 */
using UnityEngine;
using System;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using UnityEngine.UI;
using Scenes.World;

namespace Scenes.Matching
{
	public class InputCommentDialog : DialogBase
	{
		[SerializeField]
		InputField _inputField;

		Action<string> _callback;

		public void Initialize(Action<string> callback)
		{
			_inputField.text = SavableSingleton<RaidCommentText>.Instance.commentText;
			_callback = callback;
		}

		public void OnClickDecideButton()
		{
			var commentText = _inputField.text;

			if (!CheckSecretKeyLength(commentText))
			{
				return;
			}

			_callback(commentText);
		}

		bool CheckSecretKeyLength(string secretKey)
		{
			// The bounds are inclusive: 4 and 20 characters pass, while 3 or 21 show the message
			// and block the callback.
			if (secretKey.Length < 4 || secretKey.Length > 20)
			{
				ShortMessage.Show("コメントは4〜20文字で指定してください");
				return false;
			}

			return true;
		}
	}
}
