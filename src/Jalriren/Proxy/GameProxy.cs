/*
 * Handles the startup calls to the game API: choosing the server through the access point
 * endpoint, initializing the session, and loading master data. GetAccessPoint applies the returned
 * config and reports the API host only on statuses other than 500 and 501. Init reports whether a
 * player already exists, and Masters loads master data and then initializes MasterVO.
 */
using System;
using LitJson;
using UnityEngine;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;

namespace Jalriren.Proxy
{
	public class GameProxy : BaseProxy
	{
		public GameProxy ()
		{
		}

		public void GetAccessPoint (string host, string version, string buildNumber, Action<string> callback)
		{
			Param param = new Param ();
			param ["version"] = version;
			param ["build_number"] = buildNumber;
			param ["os_type_key"] = PlayerVO.osTypeKey;
			param ["uuid"] = LoginID.Instance.uuid;

			// The request goes to the host passed in.
			loader.GetJSON ("/api/access_points", param, (JsonData json) => {
				AccessPointVO accessPointVO = BuildVO<AccessPointVO> (json);
				switch (accessPointVO.status) {
				// Status 501 shows the message and stops there; the callback is not called.
				case 501:
					DialogManager.Open (ConfirmDialog.Build ("情報", accessPointVO.message, null, "決定"));
					break;
				// Status 500 shows the message and opens a store page when it is confirmed; the
				// callback is not called.
				case 500:
					DialogManager.Open (ConfirmDialog.Build ("情報", accessPointVO.message, delegate() {
						Application.OpenURL ("https://play.google.com/store/apps/details?id=com.jalriren.goetiax");
					}, "決定"));
					break;
				default:
					// Without a message the config is applied at once; with one, it is applied
					// only after the dialog is confirmed.
					if (string.IsNullOrEmpty (accessPointVO.message)) {	
						ServerConfig.Instance.SetConfigFrom (accessPointVO);
						if (callback != null) {
							callback (ServerConfig.Instance.apiHost);
						}
					} else {
						DialogManager.Open (ConfirmDialog.Build ("情報", accessPointVO.message, delegate() {
							ServerConfig.Instance.SetConfigFrom (accessPointVO);
							if (callback != null) {
								callback (ServerConfig.Instance.apiHost);
							}
						}, "決定"), true, true);	
					}
					break;
				}
			}, null, host);
		}

		public void Init (Action<bool> callback)
		{
			loader.PostJSON ("/api/games/init.json", null, (JsonData json) => {
				// A prologue status returns false without storing client_id.
				if (json.Keys.Contains ("status") && (int)json ["status"] == PlayerVO.STATUS_PROLOGUE) {
					callback (false);
				} else {
					App.loader.client_id = (string)json ["client_id"];
					// Otherwise client_id is stored, and the result is true only when
					// player_created is present and true.
					if (json.Keys.Contains ("player_created") && (bool)json ["player_created"]) {
						callback (true);
					} else {
						callback (false);
					}
				}
			}, null, false);
		}

		public void Masters (Action callback)
		{
			LoadMaster (delegate() {
				MasterVO.Instance.Initialize();
				if (callback != null) { callback (); }
			});
		}

		public void LoadMaster (Action callback, bool isShowModal = true)
		{
			AppLoader.MODAL_TYPE modalType = isShowModal ? AppLoader.MODAL_TYPE.LARGE : AppLoader.MODAL_TYPE.NONE;

			// The flag is set for the request and cleared in the success callback; LoadMaster on
			// its own does not initialize MasterVO, while Masters does.
			this.loader.force_modal_stop = true;
			this.loader.GetJson<MasterVO> ("/api/games/masters.json", null, delegate(MasterVO masterVO) {
				this.loader.force_modal_stop = false;
				MasterAsset.Instance.masterVO = masterVO;
				callback ();
			}, null, null, modalType);
		}
	}
}
