/*
 * Sends battle commands over a per-battle channel, using delegates for opening, closing and
 * publishing that the caller passes to the constructor. OpenBattleCh runs the opener and records
 * the channel path. CloseBattleCh runs the closer and clears the path. Each command method fills a
 * Faye.Message with command_type, the current player's id, the loader's client_id and its own
 * fields, then hands it to Publish. Publish discards the message when no channel is recorded;
 * otherwise it stamps a timer and a counter kept on App.core, then invokes the publisher.
 * OpenBattleCh must run before any command, and after CloseBattleCh every command is logged as an
 * error and dropped.
 */
using UnityEngine;
using Jalriren.Core;
using Jalriren.Battle;
using Jalriren.VO;
using Jalriren.Util;
using Faye;
using LitJson;
using BattleInfo = Jalriren.Battle.BattleInfo;

namespace Jalriren.Proxy
{
  public class RealtimeBattleProxy
  {
    /// <summary>
    /// Channel path for the open battle. While it is null or empty, Publish rejects every command.
    /// </summary>
    private string _battleCmdCh;
    /// <summary>
    /// Receives the battle and an optional success callback. The proxy never calls that callback
    /// itself; it only forwards it.
    /// </summary>
    private System.Action<BattleVO, System.Action> _opener;
    private System.Action _closer;
    /// <summary>
    /// Called with the channel path and the finished message. This is the only point where a
    /// command leaves the proxy.
    /// </summary>
    private System.Action<string, global::Faye.Message> _publisher;

    public RealtimeBattleProxy(System.Action<BattleVO, System.Action> opener, System.Action closer, System.Action<string, global::Faye.Message> publisher)
    {
      _opener = opener;
      _closer = closer;
      _publisher = publisher;
    }

    public void OpenBattleCh(BattleVO battleVO, System.Action onSuccess = null)
    {
      // The path is assigned as soon as the opener returns, without waiting for onSuccess. For
      // battle id 42 it becomes "/battle/42/command". If the opener throws, the previous path is
      // kept.
      _opener (battleVO, onSuccess);
      _battleCmdCh = "/battle/" + battleVO.id + "/command";
    }

    public void CloseBattleCh()
    {
      // The closer runs first; clearing the path then makes Publish refuse commands until
      // OpenBattleCh runs again.
      _closer();
      _battleCmdCh = null;
    }

    public void BattleStartCmd()
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "start";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;
      // The speed flag comes from the saved BattleSpeed setting rather than a parameter.
      // BattleSpeedCmd sends it explicitly instead.
      message["speed2x"] = SavableSingleton<BattleSpeed>.Instance.is_speedx2;

      Publish(message);
    }

    public void BattleSyncAllCmd()
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "sync_all";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;

      Publish(message);
    }

    /// <summary>
    /// Syncs sleeping unit
    /// 
    /// a_unit_type 1 プレイヤーユニット, 2 敵ユニット配置以外, 
    /// 敵ユニット配置ユニットはsync_allでデータ取得
    /// </summary>
    public void BattleSyncUnitCmd(int a_unit_type, int a_battle_index)
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "sync_unit";
      message["player_id"] = App.core.playerVO.id;
      // unit_type and battle_index are passed through unchanged, with no range check here.
      message["unit_type"] = a_unit_type;
      message["battle_index"] = a_battle_index;
      message["client_id"] = App.loader.client_id;

      Publish(message);
    }

    public void BattlePlayerIdsCmd()
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "player_ids";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;

      Publish(message);
    }

    public void BattleModeCmd()
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "mode";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;

      Publish(message);
    }

    /// <summary>
    /// Uses the same command_type as BattleNormalAttackCmd but adds enemy_index, the target's
    /// battle_index.
    /// </summary>
    public void BattleAttackSelectedTargetCmd(UnitVO a_unitVO, UnitVO a_target_unitVO)
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "battle_command";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;
      message["battle_index"] = a_unitVO.battle_index;
      message["enemy_index"] = a_target_unitVO.battle_index;

      Utils.Log("BattleAttackSelectedTargetCmd=" + message.ToJson(), Utils.LogLevel.INFO);

      Publish(message);
    }

    public void BattleSpeedCmd(bool speed2x)
    {
      global::Faye.Message message = new global::Faye.Message();

      message["command_type"] = "battle_speed";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;
      message["speed2x"] = speed2x;

      Publish(message);
    }

    public void BattlePauseCmd(bool pause)
    {
      global::Faye.Message message = new global::Faye.Message();

      message["command_type"] = "pause";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;
      message["pause"] = pause;

      Publish(message);
    }

    public void BattleNormalAttackCmd(UnitVO unitVO)
    {
      global::Faye.Message message = new global::Faye.Message();

      message["command_type"] = "battle_command";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;
      // Only the attacker's battle_index is sent; there is no enemy_index, unlike
      // BattleAttackSelectedTargetCmd.
      message["battle_index"] = unitVO.battle_index;

      Utils.Log("BattleNormalAttackCmd: " + message.ToJson(), Utils.LogLevel.INFO);

      Publish(message);
    }

    // スキル、専用スキルをエネミーにかける
    public void BattleAbilityEnemyOneCommandCmd(UnitVO a_unitVO, EnemyUnitVO a_enemyUnitVO, int a_activeAbilityCode)
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "ability_enemy";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;
      message["battle_index"] = a_unitVO.battle_index;
      // The target is sent as the enemy's battle_index, under the same key that
      // BattleAbilityEnemyAllCommandCmd fills with a fixed value.
      message["enemy_index"] = a_enemyUnitVO.battle_index;
      message["ability_code"] = a_activeAbilityCode;

      Utils.Log("battleAbilityEnemyOneCommandCmd=" + message.ToJson(), Utils.LogLevel.INFO);

      Publish(message);
    }

    public void BattleAbilityEnemyAllCommandCmd(UnitVO a_unitVO, int a_activeAbilityCode)
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "ability_enemy";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;
      message["battle_index"] = a_unitVO.battle_index;
      // The fixed enemy_index 0 replaces a target index. This is the only field that differs from
      // BattleAbilityEnemyOneCommandCmd.
      message["enemy_index"] = 0;
      message["ability_code"] = a_activeAbilityCode;

      Utils.Log("battleAbilityEnemyAllCommandCmd=" + message.ToJson(), Utils.LogLevel.INFO);

      Publish(message);
    }

    public void BattleAbilityOneCommandCmd(UnitVO unitVO, UnitVO targetUnitVO, int activeAbilityCode)
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "ability_player";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;
      message["battle_index"] = unitVO.battle_index;
      // ability_player with target_index names a single unit. The party-all and player-all
      // variants below leave this key out.
      message["target_index"] = targetUnitVO.battle_index;
      message["ability_code"] = activeAbilityCode;

      Utils.Log("battleAbilityOneCommandCmd=" + message.ToJson(), Utils.LogLevel.INFO);

      Publish(message);
    }

    /// <summary>
    /// Builds exactly the same message as BattleAbilityPlayerAllCommandCmd; the two differ only in
    /// their log text.
    /// </summary>
    public void BattleAbilityPartyAllCommandCmd(UnitVO a_unitVO, int a_activeAbilityCode)
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "ability_player";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;
      message["battle_index"] = a_unitVO.battle_index;
      message["ability_code"] = a_activeAbilityCode;

      Utils.Log("battleAbilityPartyAllCommandCmd=" + message.ToJson(), Utils.LogLevel.INFO);

      Publish(message);
    }

    public void BattleAbilityPlayerAllCommandCmd(UnitVO a_unitVO, int a_activeAbilityCode)
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "ability_player";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;
      message["battle_index"] = a_unitVO.battle_index;
      message["ability_code"] = a_activeAbilityCode;

      Utils.Log("battleAbilityPlayerAllCommandCmd=" + message.ToJson(), Utils.LogLevel.INFO);

      Publish(message);
    }

    // コンボボタンを押した時に最初のキャラをオートターゲット対象にするコマンド
    public void BattleSetAutoTargetCmd(EnemyUnitVO a_enemyUnitVO)
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "set_auto_target";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;
      // Only the chosen enemy's battle_index is sent, under target_index.
      message["target_index"] = a_enemyUnitVO.battle_index;

      Publish(message);
    } 

    public void BattleSortieCmd()
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "sally";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;

      Utils.Log("battleSortieCmd=" + message.ToJson(), Utils.LogLevel.INFO);

      Publish(message);
    }

    public void BattleWaitCmd()
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "wait";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;

      Utils.Log("battleWaitCmd=" + message.ToJson(), Utils.LogLevel.INFO);

      Publish(message);
    }

    public void BattleNotifyStampCmd(BattleInfo.Stamp stamp)
    {
      // The stamp goes as a nested JSON object. Its own player_id comes from the stamp, so it can
      // differ from the top-level player_id, which is the current player.
      LitJson.JsonData stampJson = new LitJson.JsonData(); 

      stampJson["stamp_name"] = stamp.stamp_name;
      stampJson["player_id"] = stamp.player_id;
      stampJson["in_battle"] = stamp.in_battle;

      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "stamp";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;
      message["stamp"] = stampJson;

      Utils.Log("BattleNotifyStampCmd=" + message.ToJson(), Utils.LogLevel.INFO);

      Publish(message);
    }

    // AIセット
    public void SetAICmd(bool is_set)
    {
      global::Faye.Message message = new global::Faye.Message();
      // Starts as unset_ai and is overwritten with set_ai when is_set is true, so the message
      // always carries one of the two.
      message["command_type"] = "unset_ai";
      if (is_set)
        message["command_type"] = "set_ai";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;

      Utils.Log("setAICmd=" + message.ToJson(), Utils.LogLevel.INFO);

      Publish(message);
    }

    // オート手動切替
    public void SetManualCmd(int battle_index, bool manual)
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "manual";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;
      message["battle_index"] = battle_index;
      // The target unit's index and the manual flag are sent as given.
      message["manual"] = manual;

      Utils.Log("SetManualCmd=" + message.ToJson(), Utils.LogLevel.INFO);

      Publish(message);
    }
 
    public void BattleChangeUnitCmd(int slotNo1, int a_battle_index, int slotNo2, int b_battle_index)
    {
    }

    public void FinishComboCmd()
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "finish_combo";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;

      Utils.Log("FinishComboCmd=" + message.ToJson(), Utils.LogLevel.INFO);

      Publish(message);
    }

    public void FinishSpecialAbilityCmd()
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "finish_special_ability";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;

      Utils.Log("FinishSpecialAbilityCmd=" + message.ToJson(), Utils.LogLevel.INFO);

      Publish(message);
    }

    public void ForceWinCmd()
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "force_win";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;

      Publish(message);
    }


    public void InvincibleCmd(bool isEnemy, int index)
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "invincible";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;
      // Sends the side flag as to_enemy together with index. ForceUnitDeathCmd uses the same two
      // fields.
      message["to_enemy"] = isEnemy;
      message["index"] = index;

      Publish(message);
    }

    public void ForceUnitDeathCmd(bool isEnemy, int index)
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "force_death";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;
      message["to_enemy"] = isEnemy;
      message["index"] = index;

      Publish(message);
    }


    public void TpMaxCmd()
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "force_tp_max";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;

      Publish(message);
    }

   public void ForceRecastCmd(int index)
    {
      global::Faye.Message message = new global::Faye.Message();
      message["command_type"] = "force_recast";
      message["player_id"] = App.core.playerVO.id;
      message["client_id"] = App.loader.client_id;
      // Only index is sent, with no to_enemy flag, unlike InvincibleCmd and ForceUnitDeathCmd.
      message["index"] = index;

      Publish(message);
    }

    private void Publish(global::Faye.Message message)
    {
      // A rejected message never reaches the counter below, so dropped commands don't use up a
      // battle_message_id.
      if (string.IsNullOrEmpty(_battleCmdCh))
      {
        Utils.LogError("RealtimeBattleProxy: Cannot publishing!");
        return;
      }

      // The timer is read at send time, after the command fields are set.
      message["publish_timer"] = Utils.GetTimer();
      // The counter lives on App.core, so it keeps rising across channel open/close and across
      // proxy instances. It is incremented before use, so a counter at 5 sends 6.
      App.core.battle_message_id++;
      message["battle_message_id"] = App.core.battle_message_id;

      _publisher.Invoke(_battleCmdCh, message);
    }
  }
}
