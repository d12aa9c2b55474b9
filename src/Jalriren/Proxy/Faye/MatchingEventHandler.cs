/*
 * Applies one pushed matching message to the client's shared state in App.core. The constructor
 * runs the whole dispatch at once, so creating an instance is the call. Messages on the list
 * channel add, remove or patch entries of App.core.currentMatchingList. Messages on the info
 * channel change the lobby in App.core.currentMatchingVO: its players, member_count and
 * reactiveStatus. Messages without "data" or "data.command_type" are logged and dropped, and every
 * callback is checked for null before use, so any of them may be passed as null.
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
	public class MatchingEventHandler {

		/// <summary>
		/// Event names compared against eventName; any other name only logs an error and changes
		/// nothing.
		/// </summary>
		public const string MATCHING_LIST_EVENT = "matchingListCh";
		public const string MATCHING_INFO_EVENT = "matchingInfoCh";

		/// <summary>
		/// onUpdateMember fires after a member or comment patch, onRoomCountChange when the list
		/// gains or loses a room, onStampReceive gets (sender id, stamp name), and
		/// onChangePartyReceive gets the player whose party was just replaced.
		/// </summary>
		public MatchingEventHandler(string eventName, JsonData json, Action onUpdateMember, Action onRoomCountChange, Action<int, string> onStampReceive, Action<RaidPlayerVO> onChangePartyReceive) {
			HandleMatchingEvent(eventName, json, onUpdateMember, onRoomCountChange, onStampReceive, onChangePartyReceive);
		}

		private void HandleMatchingEvent(string eventName, JsonData json, Action onUpdateMember, Action onRoomCountChange, Action<int, string> onStampReceive, Action<RaidPlayerVO> onChangePartyReceive) {
			if (!json.Keys.Contains("data")) {
				Utils.Log("not contain data.", Utils.LogLevel.INFO);
				return;
			}
			JsonData data = json["data"];
			if (!data.Keys.Contains("command_type")) {
				Utils.Log("not contain command_type.", Utils.LogLevel.INFO);
				return;
			}
			string command_type = (string)data["command_type"];
			// Read once here; the branches below that use this local see the lobby as it was on
			// entry, while the scene_load_info callback reads App.core directly when it runs.
			MatchingVO current_matching_vo = App.core.currentMatchingVO;
			switch (eventName) {
				case MATCHING_LIST_EVENT: {
						switch (command_type) {
							case "new": {
									Utils.Log("command_type: new", Utils.LogLevel.INFO);
									MatchingVO newVO = JsonUtility.FromJson<MatchingVO> (data.ToJson ());
									// A room is added only if no entry has its id and it is not
									// owned by this player. For example, if id 7 is already
									// listed, a second "new" for 7 is ignored, as is a room whose
									// owner_id equals playerVO.id.
									if (App.core.currentMatchingList.Count(vo => vo.id == newVO.id) == 0 && newVO.owner_id != App.core.playerVO.id) {
										App.core.currentMatchingList.Add(newVO);
										if (onRoomCountChange != null)
											onRoomCountChange();
									}
								}
								break;
							case "delete": {
									Utils.Log("command_type: delete", Utils.LogLevel.INFO);
									int delete_id = (int)data["matching_id"];
									// The count check makes a delete for an unknown id a no-op
									// with no callback; otherwise the first entry with that id is
									// removed.
									if (App.core.currentMatchingList.Count(vo => vo.id == delete_id) > 0) {
										App.core.currentMatchingList.Remove(App.core.currentMatchingList.FirstOrDefault(vo => vo.id == delete_id));
										if (onRoomCountChange != null)
											onRoomCountChange();
									}
								}
								break;
							case "update_member": {
									Utils.Log("command_type: update_member", Utils.LogLevel.INFO);
									int matchingId = (int)data["matching_id"];
									for (int listIndex = 0; listIndex < App.core.currentMatchingList.Count; listIndex++) {
										if (App.core.currentMatchingList[listIndex].id == matchingId) {
											// Updates older than the stored one are skipped; equal
											// times still apply. With a stored published_time of
											// 10.5, an incoming 10.0 is ignored and an incoming
											// 10.5 or 11.0 is applied. The break below ends the
											// search at the first id match either way.
											if (App.core.currentMatchingList[listIndex].published_time <= float.Parse(data["published_time"].ToString())) {
												// Only these four fields are copied onto the
												// existing entry, so its other fields, such as
												// comment, keep their values.
												MatchingVO updateVO = JsonUtility.FromJson<MatchingVO>(data.ToJson());
												App.core.currentMatchingList[listIndex].member_count = updateVO.member_count;
												App.core.currentMatchingList[listIndex].published_time = updateVO.published_time;
												App.core.currentMatchingList[listIndex].party_units_json = updateVO.party_units_json;
												App.core.currentMatchingList[listIndex].unit_kind_counts = updateVO.unit_kind_counts;
												if (onUpdateMember != null)
													onUpdateMember();
											}
											break;
										}
									}
								}
								break;
							case "update_comment": {
									Utils.Log("command_type: update_comment", Utils.LogLevel.INFO);
									int matchingId = (int)data["matching_id"];
									for (int listIndex = 0; listIndex < App.core.currentMatchingList.Count; listIndex++) {
										if (App.core.currentMatchingList[listIndex].id == matchingId) {
											if (App.core.currentMatchingList[listIndex].published_time <= float.Parse(data["published_time"].ToString())) {
												// Uses the same time guard as update_member but does
												// not advance published_time.
												App.core.currentMatchingList[listIndex].comment = data["comment"].ToString();
												if (onUpdateMember != null)
													onUpdateMember();
											}
											break;
										}
									}
								}
								break;
							default:
								Utils.LogError("handleMatchingListEvent, not implemented: " + command_type);
								break;
						}
						// Runs after every list command that reaches the inner switch, including
						// unknown ones.
						App.core.UpdateExistenceMatchingList();
					}
					break;
				case MATCHING_INFO_EVENT: {
						switch(command_type) {
							case "scene_load_info": {
									Utils.Log("command_type: scene_load_info", Utils.LogLevel.INFO);
									// The callback only opens the battle channel and loads the
									// scene for a non-owner with a current raid battle; the
									// channel is opened before TryLoadScene.
									App.proxy.battleProxy.ParseBattleStart(data["info"], delegate {
										if(App.core.currentBattleVO != null) {
											if(App.core.currentBattleVO.owner_id != App.core.playerVO.id) {
												if(App.core.currentRaidBattle != null) {
													App.proxy.realtimeBattleProxy.OpenBattleCh(App.core.currentBattleVO, null);
													App.core.currentRaidBattle.TryLoadScene();
												}
											}
										}
									}, false, true);
									// Status 3 is set once ParseBattleStart returns, regardless of
									// the callback's checks.
									if(current_matching_vo != null)
										current_matching_vo.reactiveStatus.Value = 3;
								}
								break;
							case "join_completed": {
									// Logged only; no state changes.
									Utils.Log("command_type: battle_started", Utils.LogLevel.INFO);
								}
								break;
							case "join": {
									Utils.Log("command_type: join", Utils.LogLevel.INFO);
									RaidPlayerVO player_vo = new RaidPlayerVO();
									// Parsed before the lobby check, so "player" must be present
									// even when no lobby is current.
									PlayerVOBase playerVO = JsonUtility.FromJson<PlayerVOBase>(data["player"].ToJson());
									JsonData jd_unit_vos = data["units"];
									// A join for a player already in the lobby is ignored, and
									// member_count rises only when a player is actually added.
									if(current_matching_vo != null && current_matching_vo.reactiveRaidPlayerVOs.Count(vo => vo.playerVO.id == playerVO.id) < 1) {
										player_vo.playerVO = playerVO;
										// Null entries are kept as null, so each unit keeps its
										// index from the message's units array.
										for(int j = 0; j < jd_unit_vos.Count; ++j) {
											if(jd_unit_vos[j] != null) {
												RaidUnitVO unit_vo = JsonUtility.FromJson<RaidUnitVO>(jd_unit_vos[j].ToJson());
												player_vo.partyUnitVOs.Add(unit_vo);
											}
											else
												player_vo.partyUnitVOs.Add(null);
										}
										current_matching_vo.reactiveRaidPlayerVOs.Add(player_vo);
										current_matching_vo.member_count++;
									}
								}
								break;
							case "leave": {
									Utils.Log("command_type: leave", Utils.LogLevel.INFO);
									if(current_matching_vo != null) {
										int leaved_player_id = (int)data["player_id"];
										RaidPlayerVO raidPlayerVO = current_matching_vo.reactiveRaidPlayerVOs.FirstOrDefault(vo => vo.playerVO.id == leaved_player_id);
										if(raidPlayerVO != null)
											current_matching_vo.reactiveRaidPlayerVOs.Remove(raidPlayerVO);
										current_matching_vo.member_count--;
									}
								}
								break;
							case "quit": {
									Utils.Log("command_type: quit", Utils.LogLevel.INFO);
									if(current_matching_vo != null) {
										current_matching_vo.reactiveStatus.Value = 5;
									}
								}
								break;
							case "kick": {
									Utils.Log("command_type: kick", Utils.LogLevel.INFO);
									if(current_matching_vo != null) {
										int player_id = (int)data["player_id"];
										// Being kicked yourself sets status 6 and leaves the
										// player list as it is; kicking someone else removes them.
										if(App.core.playerVO.id == player_id) {
											current_matching_vo.reactiveStatus.Value = 6;
										}
										else {
											RaidPlayerVO raidPlayerVO = current_matching_vo.reactiveRaidPlayerVOs.FirstOrDefault(vo => vo.playerVO.id == player_id);
											if(raidPlayerVO != null)
												current_matching_vo.reactiveRaidPlayerVOs.Remove(raidPlayerVO);
											current_matching_vo.member_count--;
										}
									}
								}
								break;
							case "ready": {
									Utils.Log("command_type: ready", Utils.LogLevel.INFO);
									if(current_matching_vo != null) {
										current_matching_vo.reactiveStatus.Value = 2;
									}
								}
								break;
							case "stamp": {
									Utils.Log("command_type: stamp", Utils.LogLevel.INFO);
									MatchingVO current_matching = App.core.currentMatchingVO;
									// The stamp is forwarded only while a lobby is current;
									// nothing is stored.
									if(current_matching != null) {
										string stamp_name = (string)data["stamp_name"];
										int anotherPlayerId = (int)data["player_id"];
										if(onStampReceive != null)
											onStampReceive(anotherPlayerId, stamp_name);
									}
								}
								break;
							case "set_ready": {
									Utils.Log("command_type: set_ready", Utils.LogLevel.INFO);
									// This player's own set_ready echo is ignored, as is any
									// message that arrives while no lobby is current.
									if(current_matching_vo != null && App.core.playerVO.id != (int)data["player_id"]) {
										// If the sender is not in the lobby, the message is
										// dropped without a callback.
										RaidPlayerVO player = current_matching_vo.reactiveRaidPlayerVOs.FirstOrDefault(vo => vo.playerVO.id == (int)data["player_id"]);
										if(player != null) {
											JsonData dataUnits = data["units"];
											// The party is replaced, not merged: the list is
											// cleared, then rebuilt with null slots kept in place.
											player.partyUnitVOs.Clear();
											for(int i = 0; i < dataUnits.Count; ++i) {
												if(dataUnits[i] != null) {
													RaidUnitVO unit_vo = JsonUtility.FromJson<RaidUnitVO>(dataUnits[i].ToJson());
													player.partyUnitVOs.Add(unit_vo);
												} else {
													player.partyUnitVOs.Add(null);
												}
											}
											player.playerVO.ready = true;
											if(onChangePartyReceive != null)
												onChangePartyReceive(player);
										}
									}
								}
								break;
							case "inspected" : { // 相手に自パーティを確認した際に通知する（Faye用）
								Utils.Log("command_type: inspected", Utils.LogLevel.INFO);
									MatchingVO current_matching = App.core.currentMatchingVO;
									if(current_matching != null) {
										var playerId = (int)data["player_id"];

										// Only the flag is set; no callback is raised.
										var player = current_matching.reactiveRaidPlayerVOs.FirstOrDefault(a => a.playerVO.id == playerId);
										if(player != null) {
											player.playerVO.inspected = true;
										}
									}
								}
								break;
							default:
								Utils.LogError("handleMatchingInfoEvent, not implemented: " + command_type);
								break;
						}
					}
					break;
				default:
					// No state is touched for an unknown event name.
					Utils.LogError("FayeProxy.handleMatchingEvent error, illigal eventName");
					break;
			}
		}
	}
}
