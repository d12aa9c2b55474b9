/*
 * Applies one pushed player-channel message to App.core.playerVO or App.core.badgeVO; the
 * constructor does all the work. The command comes from data.command. A message without data or
 * command is logged and dropped, and an unknown command is logged as an error.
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
	public class PlayerEventHandler {

		public PlayerEventHandler(JsonData json) {
			HandlePlayerEvent(json);
		}

		private void HandlePlayerEvent(JsonData json) {
			if(!json.Keys.Contains("data")) {
				Utils.Log("not contain data.", Utils.LogLevel.INFO);
				return;
			}
			JsonData data = json["data"];
			if(!data.Keys.Contains("command")) {
				Utils.Log("not contain command.", Utils.LogLevel.INFO);
				return;
			}
			string command_type = (string)data["command"];
			switch(command_type) {
				// update_region and update_avatar are accepted but change nothing and log no
				// error.
				case "update_region": {

					} break;
				case "update_ap": {
						App.core.playerVO.ap = (int)data["info"]["ap"];

						App.core.playerVO.next_ap_recovery_at = (string)data["info"]["next_ap_recovery_at"];
						// nextApRecoveryAt is reset to null together with the new
						// next_ap_recovery_at string.
						App.core.playerVO.nextApRecoveryAt = null;
					}
					break;
				case "update_badge": {
						App.core.badgeVO.UpdateBy(data["info"]);						
					}
					break;
				case "update_key_ring": {
						KeyRingVO updateKeyRingVO = App.proxy.playerProxy.BuildKeyRingVO(data["info"]);
						// Works as an upsert by id: an existing key ring is replaced at the same
						// index, so list order is kept, and otherwise the new one is appended.
						KeyRingVO currentKeyRingVO = App.core.playerVO.key_rings.FirstOrDefault(a => a.id == updateKeyRingVO.id);
						if(currentKeyRingVO != null) {
							App.core.playerVO.key_rings[App.core.playerVO.key_rings.IndexOf(currentKeyRingVO)] = updateKeyRingVO;
						}
						else {
							App.core.playerVO.key_rings.Add(updateKeyRingVO);
						}
					}
					break;
				case "destroy_key_ring": {
						int deleteId = (int)data["info"]["id"];
						// Deleting an id that is not present is a no-op.
						KeyRingVO deleteKeyRingVO= App.core.playerVO.key_rings.FirstOrDefault(a => a.id == deleteId);
						if(deleteKeyRingVO != null) {
							App.core.playerVO.key_rings.Remove(deleteKeyRingVO);
						}
					}
					break;
				case "update_avatar": {
						
					}
					break;
				case "update_block": {
						BlockVO blockVO = BaseProxy.BuildVO<BlockVO>(data["info"]);
						// Appended without checking for an existing entry.
						App.core.playerVO.blocked_players.Add(blockVO);
					}
					break;
				case "update_achievement": {
						AchievementVO newAchievementVO = BaseProxy.BuildVO<AchievementVO>(data["info"]["achievement"]);
						// Works as an upsert keyed by achievement_code, keeping the position of an
						// existing entry.
						AchievementVO currentAchievementVO = App.core.playerVO.achievements.FirstOrDefault(a => a.achievement_code == newAchievementVO.achievement_code);
						if(currentAchievementVO != null) {
							App.core.playerVO.achievements[App.core.playerVO.achievements.IndexOf(currentAchievementVO)] = newAchievementVO;
						}
						else {
							App.core.playerVO.achievements.Add(newAchievementVO);
						}
					}
					break;
				default:
					Utils.LogError("HandlePlayerEvent, not implemented: " + command_type);
					break;

			}
		}
	}
}
