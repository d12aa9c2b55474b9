/*
 * Applies one system-channel message: it either refreshes the badge's information state or
 * replaces the home banner list and reports the visible banners. Messages without data or command
 * are dropped, and unknown commands are logged as errors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.VO;
using Jalriren.Util;
using Jalriren.Core;
using LitJson;
using UnityEngine;

namespace Jalriren.Proxy.Faye {
	public class SystemEventHandler {
		public SystemEventHandler(JsonData json, Action<List<HomeBannerVO>> onHomeBannerChange) {
			HandleSystemEvent(json, onHomeBannerChange);
		}

		private void HandleSystemEvent(JsonData json, Action<List<HomeBannerVO>> onHomeBannerChange) {
			if (!json.Keys.Contains("data")) {
				Utils.Log("not contain data.", Utils.LogLevel.INFO);
				return;
			}
			JsonData data = json["data"];
			if (!data.Keys.Contains("command")) {
				Utils.Log("not contain command.", Utils.LogLevel.INFO);
				return;
			}
			string command_type = (string)data["command"];
			switch (command_type) {
				case "update_information": {
						// Creates badgeVO if it is null, so UpdateInformation always has an object
						// to stamp with the local current time.
						App.core.badgeVO = App.core.badgeVO ?? new BadgeVO();
						App.core.badgeVO.UpdateInformation(DateTime.Now);
					}
					break;
				case "update_home_banner": {
						// Dataの取得
						List<HomeBannerVO> homeBannerVOs = new List<HomeBannerVO>();
						// The whole list is rebuilt from data["banners"] and replaces
						// App.core.homeBannerVOs rather than merging with it.
						for (int i = 0; i < data["banners"].Count; i++) {
							HomeBannerVO HomeBannerVO = new HomeBannerVO();
							BaseProxy.json2vo(HomeBannerVO, data["banners"][i]);
							homeBannerVOs.Add(HomeBannerVO);
						}

						App.core.homeBannerVOs = homeBannerVOs;

						if (onHomeBannerChange != null)
							onHomeBannerChange(homeBannerVOs.FindAll(a => {
								return a.isShow;
							}));
					}
					break;
				default:
					Utils.LogError("HandleSystemEvent, not implemented: " + command_type);
					break;
			}
		}
	}
}
