/*
 * Talks to the battle endpoints and copies their JSON replies into the shared state under
 * App.core: the current battle, the player's AP, money, items and bounties, and unit experience.
 * Start, EnemyPop, EnterSpeedRun and Hunt each post a request and build the reward. Each then
 * passes the response's battle block to ParseBattleStart, which replaces App.core.currentBattleVO,
 * and only afterwards attaches the reward to that new battle. ParseBattleStart fills the battle
 * with enemy units from master data, the player's own parties from App.core.selectedPartyVOs, and
 * other players' parties from the JSON. Finish and Surrender only store the server's result;
 * UpdateAfterBattleResult is what applies a result to the player.
 */
namespace Jalriren.Proxy {
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Jalriren.Battle;
  using Jalriren.Core;
  using Jalriren.VO;
  using Jalriren.Util;
  using UnityEngine;
  using LitJson;

  public class BattleProxy : BaseProxy {
    /// <summary>
    /// Highest party_unit_index read from the flattened selected parties in
    /// AddSelfBattlePartiesInRaid; the first unit above it ends that scan.
    /// </summary>
    const int RAID_BATTLE_UNIT_LIMIT = 3;

    // コンストラクタ
    public BattleProxy() {}

    // レイド降参
    public virtual void Surrender(Action callback = null) {
      // Only stores the result on the current battle; no player state (AP, money, items) changes
      // here.
      loader.PostJSON("/api/battles/surrender.json", null, (json) => {
        var battleResultVO = BuildBattleResultVO(json);
        App.core.currentBattleVO.battleResultVO = battleResultVO;
        if (callback != null) callback();
      });
    }

    // スピードラン
    public void UseSpeedTicket(List<int> unitIds, List<int> supportUnitIds, string questCode, int useNum, Action<List<BattleRewardVO>> callback) {
      JsonData param = new JsonData();
      param["unit_ids"] = unitIds.ToJsonData();
      param["support_unit_ids"] = supportUnitIds.ToJsonData();
      param["quest_code"] = questCode;
      param["num"] = useNum;
      loader.PostJSON("/api/battles/use_speed_ticket.json", param, (json) => {
        App.proxy.achievementProxy.UpdateAchievement(json, "updated_achievements");
        // AP is reduced once by the total the server reports for all runs, not per reward.
        App.core.playerVO.ap -= (int)json["speed_ticket_results"]["ap"];
        var battleRewardVOs = new List<BattleRewardVO>();
        // Experience is summed over every reward and then granted as one total to each unit in
        // unitIds by UpdateUnitExp; support units get none.
        int exp = 0;
        foreach (JsonData battleRewardJson in json["speed_ticket_results"]["battle_rewards"]) {
          BattleRewardVO battleRewardVO = BuildBattleRewardVO(battleRewardJson);
          exp += battleRewardVO.exp;
          App.core.playerVO.money += battleRewardVO.money;
          battleRewardVO.battleRewardItemVOs.ForEach((battleRewardItemVO) => {
            if (battleRewardItemVO.reward_item != null) {
              battleRewardItemVO.reward_item.AddToPlayer();
            }
          });
          battleRewardVOs.Add(battleRewardVO);
        }
        // Bounties are replaced only when the key exists and is non-null; otherwise the player's
        // current list is kept, unlike UpdateAfterBattleResult, which empties it.
        if (json["speed_ticket_results"].Keys.Contains("displayable_bounties") && json["speed_ticket_results"]["displayable_bounties"] != null) {
          List<BountyVO> displayableBountyVOs = new List<BountyVO>();
          for (int i = 0; i < json["speed_ticket_results"]["displayable_bounties"].Count; i++) {
            displayableBountyVOs.Add(JsonUtility.FromJson<BountyVO>(
              json["speed_ticket_results"]["displayable_bounties"][i].ToJson())
            );
          }
          App.core.playerVO.displayable_bounties = displayableBountyVOs;
        }
        // Runs after every reward's money has been added, so Normalize sees the final money.
        App.core.playerVO.Normalize();
        UpdateUnitExp(unitIds, exp);
        QuestVO questVO = App.core.playerVO.quests.Find((a) => { return a.quest_code == questCode; });
        if (questVO != null) {
          // Only quests with a positive daily limit count runs, e.g. useNum 3 raises daily_count
          // from 2 to 5.
          if (0 < questVO.master.daily_count_limit) {
            questVO.daily_count += useNum;
          }
        }
        // The ticket item is the first item master whose kind is SPEED_TICKET, and useNum of them
        // are removed, one per run.
        string speed_ticket_code = MasterVO.Instance.item_masters.FirstOrDefault((a) => { return a.kind == (int)ItemMasterVO.ITEM_KIND.SPEED_TICKET; }).code;
        App.proxy.inventoryProxy.ReduceItem(speed_ticket_code, useNum);
        callback(battleRewardVOs);
      });
    }

    public void Start(string kindCode, int partyKind, List<int> unitIds, List<int> supportUnitIds, bool useEnemytips, Action callback, AppLoader.ErrorCallback errorCallback = null) {
      // Clearing the matching here matters because ParseBattleStart stores the matching from the
      // response only when none is current.
      if (App.core.currentMatchingVO != null) {
        App.proxy.fayeProxy.CloseMatchingCh(App.core.currentMatchingVO.id);
        App.core.currentMatchingVO = null;
      }
      JsonData param = new JsonData();
      param["code"] = kindCode;
      if (unitIds != null) {
        param["unit_ids"] = unitIds.ToJsonData();
      }
      if (supportUnitIds != null) {
        param["support_unit_ids"] = supportUnitIds.ToJsonData();
      }
      param["party_kind"] = partyKind;
      // With enemy tips requested, the loading modal shows tips instead of the normal one.
      var modalType = useEnemytips ? AppLoader.MODAL_TYPE.TIPS : AppLoader.MODAL_TYPE.NORMAL;
      loader.PostJSON("/api/battles/start.json", param, (json) => {
        BattleRewardVO battleRewardVO = BuildBattleRewardVO(json["reward"]);
        ParseBattleStart(
          json["battle"],
          null,
          false,
          false
        );
        // Must come after ParseBattleStart, which replaces App.core.currentBattleVO; set earlier,
        // the reward would land on the previous battle.
        App.core.currentBattleVO.battleResultVO.reward = battleRewardVO;
        // The guardian is overwritten only when the response carries a non-null one; otherwise the
        // previous value stays.
        if (json.Keys.Contains("guardian") && json["guardian"] != null) {
          App.core.playerVO.battling_guardian = JsonUtility.FromJson<GuardianVO>(json["guardian"].ToJson());
        }
        if (callback != null) callback();
      }, errorCallback, false, null, modalType);
    }

    public void MatchJoin(Action callback) {
      // The channel is closed but App.core.currentMatchingVO is left set. The response's battle is
      // not parsed; only the reward of the existing current battle is replaced.
      if (App.core.currentMatchingVO != null) {
        App.proxy.fayeProxy.CloseMatchingCh(App.core.currentMatchingVO.id);
      }
      loader.PostJSON("/api/battles/match_join.json", null, (json) => {
        BattleRewardVO battleRewardVO = BuildBattleRewardVO(json["reward"]);
        App.core.currentBattleVO.battleResultVO.reward = battleRewardVO;
        if (callback != null) callback();
      }, null, false, null, AppLoader.MODAL_TYPE.NONE);
    }

    // レイド用のポップ
    public void EnemyPop(int raid_code, int member_num, Action callback, AppLoader.ErrorCallback errorCallback) {
      JsonData param = new JsonData();
      param["code"] = raid_code;
      param["member_num"] = member_num;
      loader.PostJSON("/api/battles/enemy_pop.json", param, (json) => {
        BattleRewardVO battleRewardVO = BuildBattleRewardVO(json["reward"]);
        // isRaid true makes ParseBattleStart build one own party from up to three selected units
        // instead of one party per selected party.
        ParseBattleStart(
          json["battle"],
          null,
          false,
          true
        );
        App.core.currentBattleVO.battleResultVO.reward = battleRewardVO;
        if (callback != null) callback();
      }, errorCallback, false, null, AppLoader.MODAL_TYPE.TIPS);
    }

    // スピードラン
    public void EnterSpeedRun(int code, int[] partyIndexes, Action callback) {
      JsonData param = new JsonData();
      param["code"] = code;
      param["party_indexes"] = partyIndexes.ToJsonData();
      // The code is sent both in the URL path and in the body.
      loader.PostJSON("/api/speed_runs/" + code + "/enter.json", param, (json) => {
        BattleRewardVO battleRewardVO = BuildBattleRewardVO(json["reward"]);
        ParseBattleStart(
          json["battle"],
          null,
          false,
          false
        );
        App.core.currentBattleVO.battleResultVO.reward = battleRewardVO;
        if (callback != null) callback();
      }, null, false, null, AppLoader.MODAL_TYPE.TIPS);
    }
    // 賞金稼ぎ
    public void Hunt(int[] partyIndexes, Action callback) {
      JsonData param = new JsonData();
      param["party_indexes"] = partyIndexes.ToJsonData();
      loader.PostJSON("/api/huntings/hunt.json", param, (json) => {
        BattleRewardVO battleRewardVO = BuildBattleRewardVO(json["reward"]);
        ParseBattleStart(
          json["battle"],
          null,
          false,
          false
        );
        App.core.currentBattleVO.battleResultVO.reward = battleRewardVO;
        if (callback != null) callback();
      }, null, false, null, AppLoader.MODAL_TYPE.TIPS);
    }

    // バトル開始時のパース処理
    public void ParseBattleStart(JsonData json, Action callback = null, bool restart = false, bool isRaid = false) {
      // json is the response's battle block, which nests its own battle object; without that key
      // only the callback runs and the current battle stays as it is.
      if (!json.Keys.Contains("battle")) {
        if (callback != null) callback();
        return;
      }
      BattleVO battleVO = BuildBattleVO(json["battle"]);
      battleVO.enemy_unitVOs = new List<EnemyUnitVO>();
      // Enemy units are rebuilt from master data, group by group in order. Each group's position
      // is passed on so battle_index values from different groups don't collide.
      battleVO.iEnemyGroupCodes.Clear();
      for (int i = 0; i < json["battle"]["enemy_group_codes"].Count; i++) {
        int enemyGroupCode = (int)json["battle"]["enemy_group_codes"][i];
        var enemyVOs = BuildEnemyUnitVOsForBattle(enemyGroupCode, i);
        battleVO.enemy_unitVOs.AddRange(enemyVOs);
        battleVO.iEnemyGroupCodes.Add(enemyGroupCode);
      }
      bool owner = battleVO.owner_id == App.core.playerVO.id;
      // Own parties are added before the other parties, so AddOtherBattleParties skips the
      // player's own id if it shows up in other_parties.
      if (isRaid) {
        AddSelfBattlePartiesInRaid(battleVO);
      } else {
        AddSelfBattlePartiesInSolo(battleVO);
      }
      AddOtherBattleParties(battleVO, json["other_parties"], owner, restart);
      battleVO.UpdateBattleUnits();
      battleVO.battleType = BattleVO.BattleType.RAID;
      // From here on App.core.currentBattleVO is this new object; callers attach the reward after
      // this call returns.
      App.core.currentBattleVO = battleVO;
      // A RaidBattle is created only when none exists and raid_flag is true; an existing one is
      // kept across battles.
      if (App.core.currentRaidBattle == null && (bool)json["raid_flag"]) {
        App.core.currentRaidBattle = new RaidBattle();
      }
      // マッチング用 chキューの生成
      if (App.core.currentMatchingVO == null && json.Keys.Contains("matching") && json["matching"] != null) {
        MatchingVO matchingVO = JsonUtility.FromJson<MatchingVO>(json["matching"].ToJson());
        App.core.currentMatchingVO = matchingVO;
      }

      if (callback != null) callback();
    }

    // ソロバトル用にパーティ情報を構築する
    protected void AddSelfBattlePartiesInSolo(BattleVO vo) {
      // party_index counts only non-empty parties: selected parties with 3, 0 and 2 units get
      // indexes 1 and 2.
      int partyIndex = 1;
      foreach (PartyVO partyVO in App.core.selectedPartyVOs) {
        if (partyVO.unitIds.Count == 0) continue;
        BattlePartyVO battlePartyVO = new BattlePartyVO();
        battlePartyVO.player_name = App.core.playerVO.name;
        battlePartyVO.player_id = App.core.playerVO.id;
        battlePartyVO.party_index = partyIndex;
        partyIndex++;
        partyVO.unitVOs.ForEach(a => battlePartyVO.unitVOs.Add(a));
        battlePartyVO.changeParty = 2;
        battlePartyVO.SortPartyUnitIndexAscending();
        vo.battle_partyVOs.Add(battlePartyVO);
      }
    }

    // レイドバトル用にパーティ情報を構築する
    protected void AddSelfBattlePartiesInRaid(BattleVO vo) {
      BattlePartyVO battlePartyVO = new BattlePartyVO();
      battlePartyVO.player_name = App.core.playerVO.name;
      battlePartyVO.player_id = App.core.playerVO.id;
      battlePartyVO.player_rank = App.core.playerVO.rank;
      // Units of all selected parties are scanned as one sequence, in party order.
      var unitVOs = App.core.selectedPartyVOs.SelectMany((a) => { return a.unitVOs; });
      foreach (UnitVO unitVO in unitVOs) {
        // battle_index が 0 はフリーパーティ
        if (unitVO.battle_index == 0) continue;
        // break, not continue: the first unit with party_unit_index above 3 ends the scan,
        // including units of later parties.
        if (RAID_BATTLE_UNIT_LIMIT < unitVO.party_unit_index) break;
        // These resets change the selected parties' own unit objects, since those same objects are
        // added to the battle party. A null ability list is skipped.
        unitVO.action_inquiry = false;
        unitVO.settedActiveAbilityVOs?.ForEach(active_ability => active_ability.left_msec = 0);
        battlePartyVO.unitVOs.Add(unitVO);
      }
      battlePartyVO.SortPartyUnitIndexAscending();
      vo.battle_partyVOs.Add(battlePartyVO);
    }

    // バトル情報にPT情報を構築する
    private void AddOtherBattleParties(BattleVO vo, JsonData partyJsons, bool owner, bool battleJoin) {
      // One battle party is built per entry in other_parties, with its units taken from the
      // entry's units array.
      for (int i = 0; i < partyJsons.Count; i++) {
        JsonData partyJson = partyJsons[i];
        int playerId = (int)partyJson["player_id"];
        BattlePartyVO battlePartyVO = vo.GetBattlePartyVO(playerId);
        // A player id that already has a party in the battle is skipped, so duplicates in the JSON
        // add nothing.
        if (battlePartyVO != null) continue;
        battlePartyVO = new BattlePartyVO() {
          player_id = playerId
        };
        json2vo(battlePartyVO, partyJson);
        var unitJsons = partyJson["units"];
        for (int j = 0; j < unitJsons.Count; j++) {
          var partyUnitJson = unitJsons[j];
          UnitVO unitVO = App.proxy.unitProxy.BuildOrUpdateUnitVO(partyUnitJson);
          battlePartyVO.unitVOs.Add(unitVO);
        }
        vo.battle_partyVOs.Add(battlePartyVO);
      }
      vo.UpdateBattleUnits();
    }

    // バトル取得
    public void Status(Action<BattleStatusVO> callback) {
        loader.GetJson<BattleStatusVO>("/api/battles/status", null,
          (battleStatusVO) => {
            callback(battleStatusVO);
          }
        );
    }

    // バトル終了API
    public void Finish(Action callback) {
      // The matching is cleared before the request, so it stays cleared even if the call fails.
      App.core.currentMatchingVO = null;
      loader.PostJSON("/api/battles/finish.json", null,
        (json) => {
          BattleResultVO battleResultVO = BuildBattleResultVO(json);
          // The stored result is applied to the player only when UpdateAfterBattleResult is called
          // with it.
          App.core.currentBattleVO.battleResultVO = battleResultVO;
          if (callback != null) callback();
        },
        (error) => {
          // エラーになったらタイトルに戻してしまう
          App.ReturnToTitle();
      }, false, null, AppLoader.MODAL_TYPE.CLEAR_IMAGE);
    }

    public void UpdateAfterBattleResult(BattleResultVO battleResultVO) {
      // Chapter codes are overwritten with the result's values, not compared with the current
      // ones.
      App.core.playerVO.ap -= battleResultVO.ap;
      // 冒険の解放情報を更新
      App.core.playerVO.current_common_chapter_code = battleResultVO.current_common_chapter_code;
      App.core.playerVO.current_saturnael_chapter_code = battleResultVO.current_saturnael_chapter_code;
      App.core.playerVO.current_beelzebub_chapter_code = battleResultVO.current_beelzebub_chapter_code;
      App.core.playerVO.current_azazel_chapter_code = battleResultVO.current_azazel_chapter_code;
      App.core.playerVO.current_samael_chapter_code = battleResultVO.current_samael_chapter_code;
      // Only the first inventory entry with the required item code is reduced; if the player holds
      // none, nothing changes.
      if (App.core.items.Exists(a => a.item_code == battleResultVO.required_item_code)) {
        App.core.items.First(a => a.item_code == battleResultVO.required_item_code).num -= battleResultVO.required_item_num;
      }
      if (battleResultVO.reward != null) {
        App.core.playerVO.money += battleResultVO.reward.money;
        // Normalize runs after the reward money is added, so it sees the new total.
        App.core.playerVO.Normalize();
        battleResultVO.reward.battleRewardItemVOs.ForEach(battleRewardItemVO => {
          if (battleRewardItemVO.reward_item != null) {
            battleRewardItemVO.reward_item.AddToPlayer();
          }
        });
      }
      if (battleResultVO.questResultVO != null) {
        App.proxy.questProxy.UpdateWithQuestResultVO(battleResultVO.questResultVO);
      }
      // 賞金首
      if (battleResultVO.displayable_bounties != null) {
        App.core.playerVO.displayable_bounties = battleResultVO.displayable_bounties;
      } else {
        // A null bounty list in the result empties the player's bounties instead of keeping the
        // old ones.
        App.core.playerVO.displayable_bounties = new List<BountyVO>();
      }
    }

    // バトル情報
    private BattleVO BuildBattleVO(JsonData json) {
        BattleVO battleVO = new BattleVO();
        json2vo(battleVO, json);

        return battleVO;
    }

    // バトル情報内の敵情報
    private List<EnemyUnitVO> BuildEnemyUnitVOsForBattle(int enemyGroupCode, int index) {
      EnemyGroupMasterVO enemyGroupMasterVO = App.core.enemyGroupMasterVOs[enemyGroupCode];
      int unitIndex = 1;  // 初期値は1にする
      return enemyGroupMasterVO.enemy_unit_codes.Select(enemyUnitCode => {
        EnemyUnitMasterVO enemyUnitMasterVO = App.core.enemyUnitMasterDic[enemyUnitCode];
        EnemyUnitVO enemyUnitVO = enemyUnitMasterVO.BuildEnemyUnitVO(enemyGroupCode);
        // battle_index is the unit's 1-based position plus ten per group: the third unit of the
        // second group (index 1) gets 3 + 10 = 13.
        enemyUnitVO.battle_index = unitIndex + (index * 10);
        unitIndex++;
        return enemyUnitVO;
      }).ToList();
    }

    // バトル内の敵情報
    private List<EnemyUnitVO> BuildEnemyUnitVOs(JsonData json) {
      // Reads the enemy_units array and builds each entry with BuildEnemyUnitVO.
      List<EnemyUnitVO> enemyUnitVOs = new List<EnemyUnitVO>();
      for (int i = 0; i < json["enemy_units"].Count; i++) {
        EnemyUnitVO enemyUnitVO = BuildEnemyUnitVO(json["enemy_units"][i]);
        enemyUnitVOs.Add(enemyUnitVO);
      }
      return enemyUnitVOs;
    }

    // ユニットの経験値を更新する
    public void UpdateUnitExp(List<int> unitIds, int exp) {
      Dictionary<int, UnitLevelMasterVO> unitLevelMasterDic = MasterVO.Instance.UnitLevelMasterDic;
      // Only units in App.core.unitVOs whose id is in unitIds are updated; unknown ids are
      // ignored.
      List<UnitVO> unitVOs = App.core.unitVOs.FindAll((a) => { return unitIds.Contains(a.id); });
      foreach (UnitVO unitVO in unitVOs) {
        int restExp = exp;
        int unitExp = unitVO.exp;
        int unitLevel = unitVO.job_level;
        // Example: level 5 with 30 exp, 150 gained, level 5 needing 100. The gap of 70 fits, so
        // the unit reaches level 6 with 80 left and exp reset to 0. If level 6 needs 120, the 80
        // is kept as exp.
        while (0 < restExp) {
          var requiredExp = unitLevelMasterDic[unitLevel].required_exp - unitExp;
          if (requiredExp <= restExp) {
            if (unitVO.max_level > unitLevel) {
              unitLevel++;
              restExp -= requiredExp;
              unitExp = 0;
            } else {
              // At max level the remaining experience is dropped and exp is pinned to that level's
              // required_exp.
              unitExp = unitLevelMasterDic[unitVO.max_level].required_exp;
              restExp = 0;
            }
          } else {
            unitExp += restExp;
            restExp -= restExp;
          }
        }
        unitVO.job_level = unitLevel;
        unitVO.exp = unitExp;
        // ResetStatusVO runs after the new level and exp are written, so the recalculated status
        // uses them.
        unitVO.ResetStatusVO();
      }
    }

    // EnemyUnitVOを構築する
    public EnemyUnitVO BuildEnemyUnitVO(JsonData json) {
        // A null entry yields null instead of an enemy.
        if (json == null) return null;

        EnemyUnitVO enemyUnitVO = new EnemyUnitVO();
        json2vo(enemyUnitVO, json);
        // Effects are built after the fields are filled from JSON.
        enemyUnitVO.BuildEffects();

        return enemyUnitVO;
    }
  }
}
