/*
 * Parses a decoded push message from the battle channels and turns it into calls on the current
 * battle held by App.core. The constructor does all the work at once, and the instance keeps no
 * state. HandleBattleEvent first pulls out "data", an optional "time" and "info_type", and syncs
 * the battle clock. It then switches on the channel event name and on info_type, builds value
 * objects with the Create* helpers and calls the matching method on App.core.currentBattle. The
 * helpers nest: player details hold units, and units hold buffs, abilities and effects. Each buff
 * also builds its own actor unit, so every unit built from one message is stamped with the same
 * message time.
 */
using System.Collections.Generic;
using Jalriren.Battle;
using Jalriren.Battle.BattleInfo;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Util;
using LitJson;
using UnityEngine;

namespace Jalriren.Proxy.Faye
{
	public class BattleEventHandler
	{
		/// <summary>
		/// Event name for the per-player channel, matched against eventName in the outer switch.
		/// </summary>
		public const string BATTLE_PLAYER_CHANNEL_EVENT = "playerBattleCh";
		/// <summary>
		/// Event name for the shared battle channel.
		/// </summary>
		public const string BATTLE_CHANNEL_EVENT = "battleCh";

		/// <summary>
		/// Building the object runs the full dispatch, so callers create it only for its side
		/// effects.
		/// </summary>
		public BattleEventHandler(string eventName, JsonData json)
		{
			HandleBattleEvent(eventName, json);
		}

		private void HandleBattleEvent(string eventName, JsonData json)
		{
			JsonData _data;
			// Stays 0 when "time" is missing or is not a double, int or string; that 0 is still
			// passed to SyncUnixTimOffset and stamped on units.
			double _time = 0;

			if (json.Keys.Contains("data"))
			{
				_data = json["data"];
			}
			else
			{
				Utils.Log("not contain data.", Utils.LogLevel.INFO);
				return;
			}

			if (json.Keys.Contains("time"))
			{
				if (json["time"].IsDouble)
				{
					_time = (double)json["time"];
				}
				else if (json["time"].IsInt)
				{
					_time = (int)json["time"];
				}
				else if (json["time"].IsString)
				{
					// A numeric string such as "12.5" becomes 12.5; double.Parse throws on text
					// that is not a number.
					_time = double.Parse(json["time"].ToString());
				}
			}
			
			string _infoType;
			if (_data.Keys.Contains("info_type"))
			{
				_infoType = (string)_data["info_type"];
			}
			else
			{
				Utils.Log("not contain info_type.", Utils.LogLevel.INFO);
				return;
			}
			
			// Without a current battle nothing is dispatched, on either channel.
			BaseBattle currentBattle = App.core.currentBattle;
			if (currentBattle == null)
			{
				Utils.LogError("App.core.currentBattle is null.");
				return;
			}
			
			RaidBattle currentRaidBattle = App.core.currentRaidBattle;
			// Runs for every message that passes the checks above, before the channel switch and
			// whatever info_type it carries.
			if (currentRaidBattle != null)
			{
				currentRaidBattle.UpdateNoResTime();
			}
			
			// Runs before any dispatch, even for info types that end in a default branch.
			currentBattle.SyncUnixTimOffset(_time);
			
			switch (eventName)
			{
				case BATTLE_PLAYER_CHANNEL_EVENT:
				{
					switch (_infoType)
					{
						case "sync_all":
							{
								Utils.Log("info_type: sync_all", Utils.LogLevel.INFO);
								List<PlayerDetail> players = new List<PlayerDetail>();
								// "info" is read as an array of player objects, and each one is
								// turned into a PlayerDetail with its units.
								for (int i = 0; i < _data["info"].Count; i++)
								{
									PlayerDetail player = CreatePlayerDetail(_data["info"][i], _time);
									players.Add(player);
								}
				
								currentBattle.SyncAll(players);
								
								// battle started
								if (currentRaidBattle != null)
								{
									// Setting the flag here means the BATTLE_CHANNEL_EVENT branch
									// no longer uses up its first message to mark the start.
									currentRaidBattle.isBattleStarted = true;
								}
						
								break;
							}
						case "sync_unit":
							{
								Utils.Log("info_type: sync_unit", Utils.LogLevel.INFO);
								Unit info = CreateUnit(_data["info"], _time);
								info.unixTime = _time;
								currentBattle.SyncUnit(info);
								break;
							}
						case "failed":
							{
								Utils.Log("PlayerCh received failed", Utils.LogLevel.INFO);
								// Only the actor is resynced, so "info" must contain an "actor"
								// object.
								Unit actor = CreateUnit(_data["info"]["actor"], _time);
								currentBattle.SyncUnit(actor);
								break;
							}
						case "next_auto_target":
							{
								Utils.Log("PlayerCh received next_auto_target", Utils.LogLevel.INFO);
								NextAutoTargetInfo info = new NextAutoTargetInfo();
								// Fills the VO's fields from the "info" object.
								BaseProxy.json2vo(info, _data["info"]);
									
								currentBattle.NextAutoTarget(info);
								break;
							}
						case "battle_finished":
							{
								Utils.Log("PlayerCh received battle_finished", Utils.LogLevel.INFO);
								currentBattle.BattleFinished();
						
								break;
							}
						case "lot_command":
							{
								Utils.Log("PlayerCh recieved lot_command", Utils.LogLevel.INFO);
								break;
							}
						case "sally_accept":
							{
								currentBattle.SortieCmdResponse(true);
								break;
							}
						case "sally_reject":
							{
								currentBattle.SortieCmdResponse(false);
								break;
							}
						case "wait_accept":
							{
								// An accepted wait passes null, while a rejected wait hands over
								// the whole data object.
								currentBattle.WaitCmdResponse(true, null);
								break;
							}
						case "wait_reject":
							{
								currentBattle.WaitCmdResponse(false, _data);
								break;
							}
						
						case "player_ids":
							{
								Utils.Log("BattleCh player_ids", Utils.LogLevel.INFO);
								List<int> playerIds = new List<int>();

								for (int i = 0; i < _data["info"].Count; i++)
								{
									playerIds.Add((int) _data["info"][i]);
								}
								break;
							}
						case "mode":
						{
							Utils.Log("BattleCh mode", Utils.LogLevel.INFO);
							break;
						}
							
						default:
							Utils.LogError("BATTLE_PLAYER_CHANNEL_EVENT, not implemented: " + _infoType);
							break;
					}
					break;
				}
				case BATTLE_CHANNEL_EVENT:
				{
					// For a raid, the first battle-channel message that arrives before the start
					// flag is set only sets the flag and is not dispatched. After that, messages
					// are dropped until the raid is joined. A battle with no current raid skips
					// both checks.
					if (currentRaidBattle != null && !currentRaidBattle.isBattleStarted)
					{
						currentRaidBattle.isBattleStarted = true;
						break;
					}
					if (currentRaidBattle != null && !currentRaidBattle.isBattleJoined)
					{
						break;
					}

					Debug.Log("info_type：" + _infoType + " Received");
					// "info" stays raw JsonData here; each info_type case below parses it in its
					// own shape.
					BattleAction action = new BattleAction {info_type = _infoType, info = _data["info"]};
					
					// player_actions is parsed for every info type before dispatch. Only the entry
					// whose player_id matches the local player updates the special-point gauge,
					// and the loop stops at the first match.
					if (_data.Keys.Contains("player_actions"))
					{
						action.player_actions = new List<PlayerAction>();
						for (int i = 0; i < _data["player_actions"].Count; i++)
						{
							PlayerAction playerAction = new PlayerAction();
							BaseProxy.json2vo(playerAction, _data["player_actions"][i]);
							action.player_actions.Add(playerAction);
						}

						foreach (PlayerAction player_action in action.player_actions)
						{
							// 自分のmpを更新
							if (player_action.player_id == App.core.playerVO.id)
							{
								currentBattle.uiManager.UpdateSpecialPoint((float)player_action.special_point);
								break;
							}
						}
					}

					switch (action.info_type)
					{
						// "action" and "after_battle_recover" share the same parsing and are both
						// sent to Action.
						case "action":
							{
								ActionInfo info = CreateActionInfo(action.info, _time);
								currentBattle.Action(info);
								break;
							}
						case "after_battle_recover":
							{
								ActionInfo info = CreateActionInfo(action.info, _time);
								currentBattle.Action(info);
								break;
							}
						case "prepare_stance":
							{
								StancePrepareInfo info = CreateStancePrepareInfo(action.info);
								currentBattle.PrepareStance(info);
								break;
							}
						case "prevent_stance":
							{
								StancePreventInfo info = CreateStancePreventInfo(action.info);
								currentBattle.PreventStance(info);
								break;
							}
						case "failed":
							{
								Unit actor = CreateUnit(action.info["actor"], _time);
								currentBattle.SyncUnit(actor);
								break;
							}
						case "hot":
							{
								// hot, mphot and dot all parse into a HotDotInfo and differ only
								// in the battle method called (HpHot, MpHot or Dot).
								HotDotInfo info = CreateHotDotInfo(action.info, _time);
								currentBattle.HpHot(info);
								break;
							}
						case "mphot":
						{
							HotDotInfo info = CreateHotDotInfo(action.info, _time);
							currentBattle.MpHot(info);
							break;
						}
						case "hp_burst":
							{
								HpBurstInfo info = CreateHpBurstInfo(action.info, _time);
								currentBattle.HpBurst(info);
								break;
							}
						case "dot":
							{
								HotDotInfo info = CreateHotDotInfo(action.info, _time);
								currentBattle.Dot(info);
								break;
							}
						case "buff_notify":
						{
							currentBattle.BuffNotify(CreateBuff(action.info, _time));
							break;
						}
						case "battle_result":
							{
								// "won" must be a JSON boolean for this cast.
								bool won = (bool)action.info["won"];
								currentBattle.BattleResult(won);
								break;
							}
						case "change_mode":
							{
								List<PlayerDetail> players = new List<PlayerDetail>();
								// Here "info" itself is the array of players.
								for (int i = 0; i < action.info.Count; i++)
								{
									PlayerDetail player = CreatePlayerDetail(action.info[i], _time);
									players.Add(player);
								}

								currentBattle.ChangeMode(players);
								break;
							}
						case "stamp":
						{
							// The stamp fields are nested one level down, under "stamp".
							Stamp stamp = CreateStamp(action.info["stamp"]);
							currentBattle.NotifyStamp(stamp);
							break;
						}
						case "battle_message":
						{
							string message = (string) action.info["message"];
							ShortMessage.Show(message);
							break;
						}
						case "mutate_enemy":
						{
							List<Unit> units = new List<Unit>();
							// mutate_enemy expects an array of units, while gush_enemy below
							// expects a single unit object.
							for (int i = 0; i < action.info.Count; i++)
							{
								Unit unit = CreateUnit(action.info[i], _time);
								units.Add(unit);
							}
								
							currentBattle.MutateEnemy(units);
							break;
						}
						case "gush_enemy":
						{
							Unit unit = CreateUnit(action.info, _time);
							currentBattle.GushEnemy(unit);
							break;
						}
						case "breaking_ability_barrier":
						{
							int index = (int) action.info["battle_index"];
							currentBattle.BreakAbilityBarrier(index);
							break;
						}
						case "sync_hate":
						{
							Utils.Log("BattleCh sync_hate", Utils.LogLevel.INFO);
							List<Unit> units = new List<Unit>();
							for (int i = 0; i < action.info.Count; i++)
							{
								Unit unit = CreateUnit(action.info[i], _time);
								units.Add(unit);
							}
							
							currentBattle.SyncHate(units);
							break;
						}
						case "knockback":
						{
							// Unlike the other cases, knockback reads "player_info" from data, not
							// from "info".
							PlayerDetail playerInfo = CreatePlayerDetail(_data["player_info"], _time);
							currentBattle.KnockBack(playerInfo);
							break;
						}
						case "combo":
						{
							// Combo messages are accepted without any action, so they do not reach
							// the error in the default branch.
							break;
						}
						default:
							Utils.LogError("BATTLE_CHANNEL_EVENT, not implemented: " + _infoType);
							break;
					}
					break;
				}
					
				default:
					Utils.LogError("FayeProxy.HandleBattleEvent error, illigal eventName");
					break;
			}
		}

		/// <summary>
		/// Fills the player from JSON, then replaces "units" with a list built through CreateUnit
		/// so each unit gets its buffs, abilities, effects and time stamp. When "units" is absent,
		/// the field is left as json2vo set it.
		/// </summary>
		private PlayerDetail CreatePlayerDetail(JsonData json, double unixTime)
		{
			PlayerDetail player = new PlayerDetail();
			BaseProxy.json2vo(player, json);
			if (json.Keys.Contains("units"))
			{
				player.units = new List<Unit>();
				for (int i = 0; i < json["units"].Count; i++)
				{
					player.units.Add(CreateUnit(json["units"][i], unixTime));
				}
			}

			return player;
		}

		/// <summary>
		/// Every unit gets the message time. The nested lists are rebuilt only when their keys are
		/// present.
		/// </summary>
		private Unit CreateUnit(JsonData json, double unixTime)
		{
			Unit unit = new Unit();
			BaseProxy.json2vo(unit, json);
			unit.unixTime = unixTime;

			if (json.Keys.Contains("buffs"))
			{
				// Each buff builds its actor through CreateUnit, which can build buffs again. The
				// recursion ends at an actor with no "buffs" key.
				unit.buffs = new List<Buff>();
				for (int i = 0; i < json["buffs"].Count; i++)
				{
					unit.buffs.Add(CreateBuff(json["buffs"][i], unixTime));
				}
			}
			if (json.Keys.Contains("ability_info"))
			{
				unit.ability_info = new List<Ability>();
				for (int i = 0; i < json["ability_info"].Count; i++)
				{
					Ability ability = new Ability();
					BaseProxy.json2vo(ability, json["ability_info"][i]);
					unit.ability_info.Add(ability);
				}
			}

			if (json.Keys.Contains("effect_infos"))
			{
				unit.effect_infos = new List<Effect>();
				for (int i = 0; i < json["effect_infos"].Count; i++)
				{
					Effect effect = CreateEffect(json["effect_infos"][i]);
					unit.effect_infos.Add(effect);
				}
			}
			
			return unit;
		}

		/// <summary>
		/// The three value lists are never null afterwards; they stay empty when a key is missing
		/// or holds JSON null. The JSON keys "double", "counter" and "cover" map onto the *_flg
		/// fields.
		/// </summary>
		private Effect CreateEffect(JsonData json)
		{
			Effect actionEffect = new Effect();
			BaseProxy.json2vo(actionEffect, json);
			
			actionEffect.hp_value = new List<int>();
			actionEffect.mp_value = new List<int>();
			actionEffect.barrier_hp_value = new List<int>();
			
			if (json.Keys.Contains("double")) actionEffect.double_flg = (bool) json["double"];
			if (json.Keys.Contains("counter")) actionEffect.counter_flg = (bool) json["counter"];
			if (json.Keys.Contains("cover")) actionEffect.cover_flg = (bool) json["cover"];

			if (json.Keys.Contains("hp_value") && json["hp_value"] != null)
			{
				for (int i = 0; i < json["hp_value"].Count; i++)
				{
					actionEffect.hp_value.Add((int) json["hp_value"][i]);
				}
			}
				
			if (json.Keys.Contains("mp_value") && json["mp_value"] != null)
			{
				for (int i = 0; i < json["mp_value"].Count; i++)
				{
					actionEffect.mp_value.Add((int) json["mp_value"][i]);
				}
			}
			
			if (json.Keys.Contains("barrier_hp_value") && json["barrier_hp_value"] != null)
			{
				for (int i = 0; i < json["barrier_hp_value"].Count; i++)
				{
					actionEffect.barrier_hp_value.Add((int) json["barrier_hp_value"][i]);
				}
			}
			
			return actionEffect;
		}

		/// <summary>
		/// "action", "targets" and "actor" are required. "items" is optional and leaves items unset
		/// when absent. Targets and actor are both stamped with the message time.
		/// </summary>
		private ActionInfo CreateActionInfo(JsonData json, double unixTime)
		{
			ActionInfo info = new ActionInfo();
			
			// action
			info.action = new ActionDetail();
			BaseProxy.json2vo(info.action, json["action"]);
			
			// targets
			info.targets = new List<Unit>();
			for (int i = 0; i < json["targets"].Count; i++)
			{
				info.targets.Add(CreateUnit(json["targets"][i], unixTime));
			}

			// actor
			info.actor = CreateUnit(json["actor"], unixTime);

			// items
			if (json.Keys.Contains("items"))
			{
				info.items = new List<Item>();
				for (int i = 0; i < json["items"].Count; i++)
				{
					Item item = new Item();
					BaseProxy.json2vo(item, json["items"][i]);
					info.items.Add(item);
				}
			}

			return info;
		}

		/// <summary>
		/// "battle_index" and "name" are required. break_hp keeps its default unless the key is
		/// present and not null, and share_targets stays unset without its key.
		/// </summary>
		private StancePrepareInfo CreateStancePrepareInfo(JsonData json)
		{
			StancePrepareInfo info = new StancePrepareInfo();
			
			// battle_index
			info.battle_index = (int) json["battle_index"];
			info.name = (string) json["name"];
			if (json.Keys.Contains("break_hp") && json["break_hp"] != null)
			{
				info.break_hp = (int) json["break_hp"];
			}
			if (json.Keys.Contains("share_targets"))
			{
				info.share_targets = new List<int>();
				JsonData targets = json["share_targets"];
				for (int i = 0; i < targets.Count; i++)
				{
					info.share_targets.Add((int) targets[i]);
				}
			}
			
			return info;
		}

		/// <summary>
		/// Both "battle_index" and "break_flg" are required.
		/// </summary>
		private StancePreventInfo CreateStancePreventInfo(JsonData json)
		{
			StancePreventInfo info = new StancePreventInfo();
			
			// battle_index
			info.battle_index = (int) json["battle_index"];
			info.break_flg = (bool) json["break_flg"];
			
			return info;
		}

		/// <summary>
		/// "actor" is required. The actor is built as a full unit, including its own buffs.
		/// </summary>
		private Buff CreateBuff(JsonData json, double unixTime)
		{
			Buff buff = new Buff();
			BaseProxy.json2vo(buff, json);
			
			// actor
			buff.actor = CreateUnit(json["actor"], unixTime);

			return buff;
		}

		private HotDotInfo CreateHotDotInfo(JsonData json, double unixTime)
		{
			HotDotInfo info = new HotDotInfo();
			// After json2vo fills the general fields, "value" is read again with an explicit int
			// cast, and the actor is rebuilt as a full unit.
			BaseProxy.json2vo(info, json);
			
			info.value = (int) json["value"];

			// actor
			info.actor = CreateUnit(json["actor"], unixTime);

			return info;
		}

		/// <summary>
		/// Only the three fields set here are filled; no json2vo pass runs, and "value", "actor"
		/// and "ability_name" are all required.
		/// </summary>
		private HpBurstInfo CreateHpBurstInfo(JsonData json, double unixTime)
		{
			HpBurstInfo info = new HpBurstInfo();
			info.value = (int) json["value"];

			// actor
			info.actor = CreateUnit(json["actor"], unixTime);
			info.ability_name = (string) json["ability_name"];

			return info;
		}

		/// <summary>
		/// All three keys are required, and each is cast to a fixed JSON type.
		/// </summary>
		private Stamp CreateStamp(JsonData json)
		{
			Stamp stamp = new Stamp();

			stamp.in_battle = (bool) json["in_battle"];
			stamp.stamp_name = (string) json["stamp_name"];
			stamp.player_id = (int) json["player_id"];
			
			return stamp;
		}

		/// <summary>
		/// Requires the "unit_ids", "damages" and "target_unit_infos" arrays. Damages go through
		/// BaseProxy.BuildVO, and target units are stamped with the given time.
		/// </summary>
		private Combo CreateCombo(JsonData json, double unixTime)
		{
			Combo combo = new Combo();
			BaseProxy.json2vo(combo, json);
			
			combo.unit_ids = new List<int>();
			for (int i = 0; i < json["unit_ids"].Count; i++)
			{
				int unitId = (int) json["unit_ids"][i];
				combo.unit_ids.Add(unitId);
			}

			combo.damages = new List<ComboDamage>();
			for (int i = 0; i < json["damages"].Count; i++)
			{
				JsonData data = json["damages"][i];
				ComboDamage damage = BaseProxy.BuildVO<ComboDamage>(data);
				combo.damages.Add(damage);
			}
			
			combo.target_unit_infos = new List<Unit>();
			for (int i = 0; i < json["target_unit_infos"].Count; i++)
			{
				JsonData data = json["target_unit_infos"][i];
				Unit unit = CreateUnit(data, unixTime);
				combo.target_unit_infos.Add(unit);
			}
			
			return combo;
		}
	}
}
