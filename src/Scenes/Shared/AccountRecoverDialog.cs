/*
 * Lets the user pick an account recovery provider. Each button asks for confirmation that the
 * current data will become inaccessible. Only on "yes" does it close this dialog and pass the
 * provider label ("Twitter", "FaceBook" or "Portal") to the callback from Initialize.
 */
using System;
using Jalriren.SceneController;

namespace Scenes.Shared
{
	public class AccountRecoverDialog : DialogBase
	{
		private Action<string> _selectRecoverToken;

		public void Initialize(Action<string> selectRecoverToken)
		{
			_selectRecoverToken = selectRecoverToken;
		}

		public void OnClickTwitterButton()
		{
			var dialog = YesNoDialog.Build("確認", "現在のデータにアクセスできなくなります。\n本当によろしいですか？", () =>
			{
				Close();
				_selectRecoverToken("Twitter");
			}
			, null, "はい", "いいえ");

			DialogManager.Open(dialog);
		}

		public void OnClickFacebookButton()
		{
			var dialog = YesNoDialog.Build("確認", "現在のデータにアクセスできなくなります。\n本当によろしいですか？", () =>
			{
				Close();
				_selectRecoverToken("FaceBook");
			}
			, null, "はい", "いいえ");

			DialogManager.Open(dialog);
		}
		
		public void OnClickPortalButton()
		{
			var dialog = YesNoDialog.Build("確認", "現在のデータにアクセスできなくなります。\n本当によろしいですか？", () =>
			{
				Close();
				_selectRecoverToken("Portal");
			}
			, null, "はい", "いいえ");

			DialogManager.Open(dialog);
		}

		protected override void Dispose()
		{
			// Cleared before the base cleanup so the dialog no longer holds the caller's delegate.
			_selectRecoverToken = null;
			base.Dispose();
		}
	}
}
