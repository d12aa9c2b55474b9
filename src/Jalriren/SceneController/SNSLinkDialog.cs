/*
 * Shows and toggles the player's account links to Twitter, Facebook and the Jalriren GamesProject
 * portal. Initialize reads the LoginID singleton to decide, for each service, whether the link
 * button or the release button is visible and which status label to show. Each click handler
 * either confirms and unlinks through the user proxy, or runs the service's login and registers
 * the token with the server. Every successful path ends by calling Initialize again, so the
 * buttons follow the new LoginID state. Facebook unlinking also revokes the app's permissions and
 * waits for the SDK to report logout before refreshing.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Facebook.Unity;
using TwitterKit.Unity;

namespace Jalriren.SceneController
{
	public class SNSLinkDialog : DialogBase
	{
		[SerializeField] private GameObject _twitterLinkButton = null;
		[SerializeField] private GameObject _twitterReleaseButton = null;
		[SerializeField] private GameObject _facebookLinkButton = null;
		[SerializeField] private GameObject _facebookReleaseButton = null;
		[SerializeField] private GameObject _portalLinkButton = null;
		[SerializeField] private GameObject _portalReleaseButton = null;
		[SerializeField] private GameObject _gamesProjectDialogPrefab = null;
		[SerializeField] private Text _twitterText = null;
		[SerializeField] private Text _facebookText = null;
		[SerializeField] private Text _portalText = null;

		/// <summary>
		/// Upper bound, in seconds, on how long WaitLogOutFacebook polls FB.IsLoggedIn before it
		/// treats the logout as failed.
		/// </summary>
		private const float WAIT_SECOND_FOR_LOGOUT_FACEBOOK = 10f;

		public void Initialize()
		{
			// The link and release buttons of each pair are mutually exclusive, and LoginID
			// decides which one shows by reporting whether a usable login exists for that service.
			_twitterLinkButton.SetActive(!SavableSingleton<LoginID>.Instance.CanLoginTwitter());
			_twitterReleaseButton.SetActive(SavableSingleton<LoginID>.Instance.CanLoginTwitter());
			_twitterText.text = !SavableSingleton<LoginID>.Instance.CanLoginTwitter() ? "Twitter：未連携" : "Twitter：連携中";

			_facebookLinkButton.SetActive(!SavableSingleton<LoginID>.Instance.CanLoginFacebook());
			_facebookReleaseButton.SetActive(SavableSingleton<LoginID>.Instance.CanLoginFacebook());
			_facebookText.text = !SavableSingleton<LoginID>.Instance.CanLoginFacebook() ? "Facebook：未連携" : "Facebook：連携中";

			_portalLinkButton.SetActive(!SavableSingleton<LoginID>.Instance.CanLoginPortal());
			_portalReleaseButton.SetActive(SavableSingleton<LoginID>.Instance.CanLoginPortal());
			_portalText.text = !SavableSingleton<LoginID>.Instance.CanLoginPortal() ? "Jalriren GamesProject：未連携" : "Jalriren GamesProject：連携中";
		}

		public void OnClickTwitterButton()
		{
			// Both SNS handlers switch LoginID to token use before linking or unlinking; the
			// portal handler leaves this flag untouched.
			if (!SavableSingleton<LoginID>.Instance.isUseToken)
			{
				SavableSingleton<LoginID>.Instance.SetUseTokenFlag(true);
			}

			if (SavableSingleton<LoginID>.Instance.CanLoginTwitter())
			{
				var dialog = YesNoDialog.Build("確認", "Twitterとのアカウント連携を解除します。よろしいですか？", () =>
				{
					// The local logout and token clear run only inside the server's success
					// callback, so if the server reset fails, the local link stays intact.
					App.proxy.userProxy.ResetTwitterLink(() =>
					{
						Twitter.LogOut();
						SavableSingleton<LoginID>.Instance.ClearTwitterToken();
						DialogManager.Open(ConfirmDialog.Build("確認", "Twitterとのアカウント連携を解除しました。"), true, false);
						Initialize();
					});
				});
				DialogManager.Open(dialog, true, false);
			}
			else
			{
				Twitter.LogIn((result) =>
				{
					// Sends whatever token LoginID holds after login; if the server rejects it,
					// the Twitter session and token are dropped so the UI stays unlinked.
					App.proxy.userProxy.SetTwitterLink(SavableSingleton<LoginID>.Instance.twitterToken, () =>
					{
						DialogManager.Open(ConfirmDialog.Build("確認", "Twitterとのアカウント連携が完了しました。"), true, false);
						Initialize();
					}, () =>
					{
						Twitter.LogOut();
						SavableSingleton<LoginID>.Instance.ClearTwitterToken();
						DialogManager.Open(ConfirmDialog.Build("確認", "Twitterとのアカウント連携に失敗しました。"), true, false);
					});
				}, (result) =>
				{
					// The result or its message may be null; in that case logging is skipped, but
					// the failure dialog is still shown.
					if (result != null && result.message != null)
					{
						Debug.LogError(result.message);
					}

					DialogManager.Open(ConfirmDialog.Build("確認", "Twitterとのアカウント連携に失敗しました。"), true, false);
				});
			}
		}

		public void OnClickFacebookButton()
		{
			if (!SavableSingleton<LoginID>.Instance.isUseToken)
			{
				SavableSingleton<LoginID>.Instance.SetUseTokenFlag(true);
			}

			if (SavableSingleton<LoginID>.Instance.CanLoginFacebook())
			{
				var dialog = YesNoDialog.Build("確認", "Facebookとのアカウント連携を解除します。よろしいですか？", () =>
				{
					App.proxy.userProxy.ResetFacebookLink(() =>
					{
						ReleaseFacebookLink("Facebookとのアカウント連携を解除しました。");
					});
				});
				DialogManager.Open(dialog, true, false);
			}
			else
			{
				// An empty list requests no named read permissions.
				var permissions = new List<string> { };
				FB.LogInWithReadPermissions(permissions, result =>
				{
					// A cancelled or errored result ends in the failure dialog without contacting
					// the server; only a clean result registers the token.
					if (result.Cancelled)
					{
						DialogManager.Open(ConfirmDialog.Build("確認", "Facebookとのアカウント連携に失敗しました。"), true, false);
					}
					else if (!string.IsNullOrEmpty(result.Error))
					{
						Debug.LogError(result.Error);
						DialogManager.Open(ConfirmDialog.Build("確認", "Facebookとのアカウント連携に失敗しました。"), true, false);
					}
					else
					{
						App.proxy.userProxy.SetFacebookLink(SavableSingleton<LoginID>.Instance.facebookToken, () =>
						{
							DialogManager.Open(ConfirmDialog.Build("確認", "Facebookとのアカウント連携が完了しました。"), true, false);
							Initialize();
						}, () =>
						{
							// A server-side link failure reuses the unlink path, which revokes
							// permissions and logs out, and passes the failure text as the final
							// message.
							ReleaseFacebookLink("Facebookとのアカウント連携に失敗しました。");
						});
					}
				});
			}
		}

		public void OnClickPortalButton()
		{
			if (SavableSingleton<LoginID>.Instance.CanLoginPortal())
			{
				var dialog = YesNoDialog.Build("確認", "Jalriren GamesProjectとのアカウント連携を解除します。よろしいですか？", () =>
				{
					App.proxy.userProxy.ResetPortalLink(() =>
					{
						SavableSingleton<LoginID>.Instance.ClearPortalToken();
						DialogManager.Open(ConfirmDialog.Build("確認", "Jalriren GamesProjectとのアカウント連携を解除しました。"), true, false);
						Initialize();
					});
				});
				DialogManager.Open(dialog, true, false);
			}
			else
			{
				var dialog = Instantiate(_gamesProjectDialogPrefab).GetComponent<GamesProjectDialog>();
				dialog.Initialize(() =>
				{
					DialogManager.Open(ConfirmDialog.Build("確認", "Jalriren GamesProjectとのアカウント連携が完了しました。"), true, false);
					Initialize();
				});
				DialogManager.Open(dialog);
			}
		}

		/// <summary>
		/// Revokes the app's Facebook permissions with a Graph API DELETE, then logs out, clears
		/// the stored token and waits for logout before showing mainStr and refreshing. The
		/// connection modal covers the request and is hidden before the wait shows its own.
		/// </summary>
		private void ReleaseFacebookLink(string mainStr)
		{
			SceneLoader.Instance.ShowHTTPConnectionModal();

			FB.API("/me/permissions/", HttpMethod.DELETE, deleteResult =>
			{
				if (!string.IsNullOrEmpty(deleteResult.Error))
				{
					Debug.LogError(deleteResult.Error);
					// A failed revoke only extends the message; logout and token clearing still go
					// ahead.
					mainStr += "\nFacebook側のアプリ連携設定削除に失敗しました。";
				}

				SceneLoader.Instance.HideHTTPConnectionModal();

				FB.LogOut();
				SavableSingleton<LoginID>.Instance.ClearFacebookToken();
				StartCoroutine(WaitLogOutFacebook(() =>
				{
					DialogManager.Open(ConfirmDialog.Build("確認", mainStr), true, false);
					Initialize();
				}));
			});
		}

		/// <summary>
		/// Polls every frame until FB.IsLoggedIn turns false or the elapsed time reaches the limit,
		/// and keeps the connection modal shown in the meantime.
		/// </summary>
		private IEnumerator WaitLogOutFacebook(System.Action callback)
		{
			var sec = 0f;
			SceneLoader.Instance.ShowHTTPConnectionModal();
			yield return new WaitWhile(() =>
			{
				sec += Time.deltaTime;
				return FB.IsLoggedIn && sec < WAIT_SECOND_FOR_LOGOUT_FACEBOOK;
			});
			SceneLoader.Instance.HideHTTPConnectionModal();
			
			// If the wait ran out of time, sec has grown past the limit, so the failure dialog is
			// shown instead of the callback and the buttons are not refreshed.
			if (sec > WAIT_SECOND_FOR_LOGOUT_FACEBOOK)
			{
				DialogManager.Open(ConfirmDialog.Build("確認", "Facebookとのアカウント連携解除処理に失敗しました。"), true, false);
			}
			else
			{
				callback();
			}
		}
	}
}
