/*
 * Login choice dialog that maps four buttons to four callbacks given in Initialize. Each button
 * closes the dialog and then invokes its callback directly, with no confirmation, so Initialize
 * must supply all four before any button is pressed. Dispose clears all four references before the
 * base cleanup.
 */
using System;
using Jalriren.SceneController;

namespace Scenes.Shared
{
	public class BackupLoginDialog : DialogBase
	{
		private Action _onClickTwitterButton;
		private Action _onClickFacebookButton;
		private Action _onClickPortalButton;
		private Action _onClickGuestButton;

		public void Initialize(Action onClickTwitterButton, Action onClickFacebookButton, Action onClickPortalButton, Action onClickGuestButton)
		{
			_onClickTwitterButton = onClickTwitterButton;
			_onClickFacebookButton = onClickFacebookButton;
			_onClickPortalButton = onClickPortalButton;
			_onClickGuestButton = onClickGuestButton;
		}

		public void OnClickTwitterButton()
		{
			Close();
			_onClickTwitterButton();
		}

		public void OnClickFacebookButton()
		{
			Close();
			_onClickFacebookButton();
		}

		public void OnClickPortalButton()
		{
			Close();
			_onClickPortalButton();
		}

		public void OnClickGuestButton()
		{
			Close();
			_onClickGuestButton();
		}

		protected override void Dispose()
		{
			_onClickTwitterButton = null;
			_onClickFacebookButton = null;
			_onClickPortalButton = null;
			_onClickGuestButton = null;
			base.Dispose();
		}
	}
}
