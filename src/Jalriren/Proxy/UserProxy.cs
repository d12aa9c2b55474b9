/*
 * Handles login and account linking against the configured API host. Login waits for the
 * advertising identifier, makes sure a uuid exists, and posts it with any stored tokens. It then
 * applies the returned config, saves the server's uuid and initializes the global menu for
 * persisted players only. DebugLogin logs in by user id. The link and reset methods post one token
 * or credential set and call optional callbacks. LoginBonus stores the bonus list, and Resume only
 * notifies the server.
 */
using System;
using LitJson;
using UnityEngine;

using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	public class UserProxy : BaseProxy
	{
		/// <summary>
		/// Last nonzero user id given to DebugLogin. It starts at 0.
		/// </summary>
		private int _prevUserId;
		
		public UserProxy ()
		{
		}

		public void Login (Action callback = null)
		{
			App.Instance.RequestAdvertisingIdentifierAsync(advertisingId => {
				LoginID loginId = SavableSingleton<LoginID>.Instance;
				// A missing uuid is generated and sent. It is saved only after a successful login,
				// and by then the server's uuid has replaced it.
				if (string.IsNullOrEmpty(loginId.uuid)) {
					loginId.uuid = System.Guid.NewGuid().ToString();
				}
				Param param = new Param ();
				param ["uuid"] = loginId.uuid;
				param ["facebook_token"] = loginId.facebookToken;
				param ["twitter_token"] = loginId.twitterToken;
				param ["portal_token"] = loginId.portalToken;
				param ["advertising_id"] = advertisingId;

				loader.PostJson <LoginResultVO> ("/api/users/login", param, (LoginResultVO loginResultVO) => {
					// Config is applied first. The uuid returned by the server then overwrites the
					// local one before Save, so later logins reuse it.
					App.serverConfig.SetConfig(loginResultVO);
					loginId.uuid = loginResultVO.uuid;
					loginId.Save();
					AppsFlyer.setCustomerUserID(loginId.uuid);
					InitializeGlobalMenu(loginResultVO);
					if (callback != null) {
						callback();
					}
				}, (www) => {
					// Any login failure sends the player back to the title screen once the dialog
					// is confirmed. The sign-in chain is left pending, so its touch blocker is
					// hidden here.
					ConfirmDialog dialog = ConfirmDialog.Build("ログイン失敗", "ログインできませんでした。\nタイトル画面に戻ります。", () => {
						Scenes.Shared.CanvasModal.Instance.Hide();
						TapStartSceneController.Load(null);
					}, "決定");
					DialogManager.Open(dialog, true, false);
				}, false, App.serverConfig.apiHost, AppLoader.MODAL_TYPE.NORMAL
				);
			});
		}

		public void DebugLogin (int user_id = 0, Action callback = null)
		{
			Param param = new Param ();
			// Zero repeats the previous debug login. For example, DebugLogin(42) followed by
			// DebugLogin() sends user_id 42 both times. Before any nonzero call, 0 is sent.
			if (user_id == 0) {
				user_id = _prevUserId;
			} else {
				_prevUserId = user_id;
			}
			param ["user_id"] = user_id;

			loader.PostJson <LoginResultVO> ("/api/users/debug_login", param, (LoginResultVO loginResultVO) => {
				// Unlike Login, no uuid is stored here.
				App.serverConfig.SetConfig(loginResultVO);
				InitializeGlobalMenu(loginResultVO);
				if (callback != null) {
					callback();
				}
			}, null, false, App.serverConfig.apiHost, AppLoader.MODAL_TYPE.NORMAL
			);
		}

		public void SetTwitterLink (string token, Action callback = null, Action errorCallback = null)
		{
			JsonData param = new JsonData ();
			param ["twitter_token"] = token;

			// Both callbacks are optional and are null-checked inside the handlers.
			loader.PostJSON ("/api/users/twitter_cooperation.json", param, (JsonData json) => {
				if (callback != null) {
					callback ();
				}
			}, (json) => {
				if (errorCallback != null) {
					errorCallback ();
				}
			}, false, ServerConfig.Instance.apiHost, AppLoader.MODAL_TYPE.NORMAL
			);
		}

		public void ResetTwitterLink (Action callback = null)
		{
			// The reset calls send no body and give the loader no error callback.
			loader.PostJSON ("/api/users/reset_twitter_cooperation", null, (JsonData json) => {
				if (callback != null) {
					callback ();
				}
			}, null, false, ServerConfig.Instance.apiHost, AppLoader.MODAL_TYPE.NORMAL
			);
		}

		public void SetFacebookLink (string token, Action callback = null, Action errorCallback = null)
		{
			JsonData param = new JsonData ();
			param ["facebook_token"] = token;

			loader.PostJSON ("/api/users/facebook_cooperation.json", param, (JsonData json) => {
				if (callback != null) {
					callback ();
				}
			}, (json) => {
				if (errorCallback != null) {
					errorCallback ();
				}
			}, false, ServerConfig.Instance.apiHost, AppLoader.MODAL_TYPE.NORMAL
			);
		}

		public void ResetFacebookLink (Action callback = null)
		{
			loader.PostJSON ("/api/users/reset_facebook_cooperation", null, (JsonData json) => {
				if (callback != null) {
					callback ();
				}
			}, null, false, ServerConfig.Instance.apiHost, AppLoader.MODAL_TYPE.NORMAL
			);
		}

		public void SetPortalLink (string email, string password, Action<string> callback = null, Action errorCallback = null)
		{
			JsonData param = new JsonData ();
			param ["email"] = email;
			param ["password"] = password;

			// The wrapper is handed to the loader only when errorCallback is non-null, so the
			// wrapper never invokes a null action.
			AppLoader.ErrorCallback appLoaderErrorCallback = (www) => {
				errorCallback ();
			};

			loader.PostJSON ("/api/users/portal_cooperation.json", param, (JsonData json) => {
				if (callback != null) {
					// The returned portal_token goes to the caller as a string and is not stored
					// here.
					callback (json["portal_token"].ToString());
				}
			}, errorCallback == null ? null : appLoaderErrorCallback, false, ServerConfig.Instance.apiHost, AppLoader.MODAL_TYPE.NORMAL
			);
		}

		public void ResetPortalLink (Action callback = null)
		{
			loader.PostJSON ("/api/users/reset_portal_cooperation", null, (JsonData json) => {
				if (callback != null) {
					callback ();
				}
			}, null, false, ServerConfig.Instance.apiHost, AppLoader.MODAL_TYPE.NORMAL
			);
		}

		public void LoginBonus (Action callback)
		{
			loader.GetJson<LoginBonusResultVO> ("/api/users/login_bonus", null, (loginBonusResultVO) => {
				// Replaces the whole list rather than appending to it.
				App.core.loginBonusVOs = loginBonusResultVO.login_bonuses;
				if (callback != null) {
					callback ();
				}
				
			}, null, null, AppLoader.MODAL_TYPE.NORMAL
			);
		}

		public void Resume (Action callback = null)
		{
			loader.GetJson<Nothing> ("/api/users/resume", null, (_) => {
				if (callback != null) {
					callback ();
				}
			}, null, null, AppLoader.MODAL_TYPE.NORMAL
			);
		}

		private void InitializeGlobalMenu(LoginResultVO loginResultVO)
		{
			// Players that are not yet persisted skip global menu initialization.
			if (!loginResultVO.player.IsPersisted) {
				return;
			}
			SceneLoader.Instance.globalMenu.Initialize();
		}
	}
}
