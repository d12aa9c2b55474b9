/*
 * Holds the state of one battle: its quest and area identifiers, the parties taking part, and unit
 * lists derived from them. Server data arrives through FromBattleServerSyncAll or
 * FromBattleServerPlayer. These update the matching party in battle_partyVOs, flag parties that
 * move into or out of a slot, and rebuild sort_battle_partyVOs through PartySort.
 * SyncActiveUnitVOs then flattens the sorted parties that have not left into active_unitVOs. A
 * party must already be in battle_partyVOs before a server update arrives for it; updates for
 * unknown player ids are logged and dropped.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren;

using Jalriren.Core;
using Jalriren.Battle;
using UnityEngine.UI;

using Jalriren.Util;

namespace Jalriren.VO
{
	public class BattleVO
	{
		public enum BattleType {
			SOLO = 0,
			RAID = 1,
		}

		public const int UNIT_TYPE_PLAYER = 1;
		public const int UNIT_TYPE_ENEMY = 2;

		public const int TYPE_NONE = 0;
		public const int TYPE_PLUS = 1;
		public const int TYPE_MINUS = 2;

		public int area_code;
		public string quest_code;
		public TowerVO towerVO;
		public SpeedRunVO speed_run_vo;
		public HuntingVO hunting_vo;
		public bool isClearQuest;

		private int _id;
		public BattleVO.BattleType battleType;
		public int id
		{
			get { return _id; }
			set { _id = value; }
		}

		/// <summary>
		/// Ignores battleType and reports solo whenever the core has no current raid battle.
		/// </summary>
		public bool IsSolo {
			get {
				return App.core.currentRaidBattle == null;
			}
		}

		// バトル戦の繰り返し戦用処理
		public int repeatNum;
		public int currentRepeatNum;

		public string private_faye_url;

		private string _bgm_path;
		/// <summary>
		/// The quest master's bgm_name wins when quest_code is set and known, and the setter does
		/// not override it. Otherwise the stored value is used, or on first use the BGM of the last
		/// enemy group code is looked up and cached. With no quest match and an empty
		/// iEnemyGroupCodes, Last() throws InvalidOperationException.
		/// </summary>
		public string bgm_path {
			get {
				if (!string.IsNullOrEmpty (quest_code) && MasterVO.Instance.QuestMasterDic.ContainsKey (quest_code))
					return MasterVO.Instance.QuestMasterDic [quest_code].bgm_name;
				return _bgm_path = _bgm_path ?? EnemyGroupMasterVO.FindBgmPath (iEnemyGroupCodes.Last());
			}
			set {
				_bgm_path = value;
			}
		}

		/// <summary>
		/// Follows the same precedence as bgm_path, but the fallback uses the first enemy group
		/// code and prefixes the background directory. An empty cached value is recomputed, and an
		/// unknown group code throws KeyNotFoundException from the dictionary indexer.
		/// </summary>
		public string bgPath {
			get {
				if (!string.IsNullOrEmpty (quest_code) && MasterVO.Instance.QuestMasterDic.ContainsKey (quest_code))
					return MasterVO.Instance.QuestMasterDic [quest_code].bgPath;
				if (string.IsNullOrEmpty (x_bgPath)) {
					var egm = MasterVO.Instance.EnemyGroupMasterDic [iEnemyGroupCodes [0]];
					x_bgPath = Jalriren.Core.AssetBundle.AssetBundlePaths.bg_path + egm.bg_image_name;
				}
				return x_bgPath;
			}
			set {
				x_bgPath = value;
			}
		}

		private string x_bgPath;

		/// <summary>
		/// サーバーからバトル終了のパラメータ編成が入る場合があるので、ここに格納しておく
		/// </summary>
		public int limit_time = 0;
		public int owner_id;

        //マルチ
        public List<BattlePartyVO> battle_partyVOs = new List<BattlePartyVO>();
        /// <summary>
        /// Filled only by PartySort, in slot order 1, 2, 3.
        /// </summary>
        public List<BattlePartyVO> sort_battle_partyVOs = new List<BattlePartyVO>();
        /// <summary>
        /// Filled only by SyncActiveUnitVOs.
        /// </summary>
        public List<UnitVO> active_unitVOs = new List<UnitVO>();

		public BattleResultVO battleResultVO = new BattleResultVO();

		public List<EnemyUnitVO> enemy_unitVOs;

		/// <summary>
		/// Compares the current player's id, cast to int, with owner_id.
		/// </summary>
		public bool IsOwner { get { return owner_id == (int)App.core.playerVO.id; } }

		/// <summary>
		/// Builds a new list on every access by flattening each party's units in battle_partyVOs
		/// order; it is never null.
		/// </summary>
		public List<UnitVO> p_battle_unitVOs {
			get { 
				List<UnitVO> result = new List<UnitVO> ();
                foreach (var party in this.battle_partyVOs)
                {
                    foreach (var unitVO in party.unitVOs)
                    {
                        result.Add(unitVO);
                    }
                }
                return result;
			}
		}

        public int partiesNum
        {
            get
            {
                return battle_partyVOs.Count;
            }
        }
        /// <summary>
        /// Counts only the parties sitting in a slot; for party indexes 1, 0 and 2 this gives 2.
        /// </summary>
        public int activePartiesNum
        {
            get
            {
                return battle_partyVOs.Count(a => a.party_index > 0);
            }
        }

        /// <summary>
        /// Reads sort_battle_partyVOs, so PartySort must have run first. Parties flagged
        /// CHANGE_PARTY_OUT contribute no units.
        /// </summary>
        public void SyncActiveUnitVOs()
        {
            active_unitVOs.Clear();
            foreach (var party in sort_battle_partyVOs)
            {
                if (party.changeParty == Jalriren.VO.BattlePartyVO.CHANGE_PARTY_OUT)
                {
                    continue;
                }
                foreach (var unitVO in party.unitVOs)
                {
                    active_unitVOs.Add(unitVO);
                }
            }
        }


        //players useful method

        public BattlePartyVO GetBattlePartyVO(int a_player_id)
        {
            // Does a linear search and returns the first party with a matching player_id. Returns
            // null when the list is null or nothing matches.
            if (battle_partyVOs == null)
                return null;
            for (int i = 0; i < battle_partyVOs.Count; i++)
                if (battle_partyVOs[i].player_id == a_player_id)
                    return battle_partyVOs[i];
            return null;
        }

        /// <summary>
        /// Defaults to a no-op so FromBattleServerPlayer can invoke it without a null check. It
        /// receives CHANGE_PARTY_OUT or CHANGE_PARTY_IN only when the update is for the local
        /// player.
        /// </summary>
        public Action<int> OnChangePartyAction = new Action<int>((iwi) => { });
        /// <summary>
        /// bgPath reads the first code and bgm_path reads the last.
        /// </summary>
        public List<int> iEnemyGroupCodes = new List<int> ();
 
		/// <summary>
		/// Searches a freshly built unit list and returns the first unit with the given id, or
		/// null.
		/// </summary>
		public UnitVO SearchUnitFromBattleUnitVOsByUnitId (int a_unit_id)
		{
			if (p_battle_unitVOs == null)
				return null;
			
			foreach (UnitVO unitVO in p_battle_unitVOs)
			{
				if (unitVO.id == a_unit_id)
					return unitVO;
			}

			return null;
		}

        public void UpdateBattleUnits()
        {
            foreach (var party in battle_partyVOs)
            {
                foreach (var unitVO in party.unitVOs)
                {
                    // Copies the owning party's player name onto each of its units.
                    unitVO.player_name = party.player_name;

                    if (this.SearchUnitFromBattleUnitVOsByUnitId(unitVO.id) == null)
                        this.p_battle_unitVOs.Add(unitVO);
                }
            }
        }

        /// <summary>
        /// Rebuilds the list with at most one party per slot 1, 2 and 3, taking the first match for
        /// each slot. For party indexes [3, 1, 0] the result is [the slot-1 party, the slot-3
        /// party]. Index 0 and values outside 1–3 are left out.
        /// </summary>
        public void PartySort()
        {
            sort_battle_partyVOs.Clear();

            foreach (BattlePartyVO p in battle_partyVOs)
            {
                if (p.party_index == 1)
                {
                    sort_battle_partyVOs.Add(p);
                    break;
                }
            }
            foreach (BattlePartyVO p in battle_partyVOs)
            {
                if (p.party_index == 2)
                {
                    sort_battle_partyVOs.Add(p);
                    break;
                }
            }
            foreach (BattlePartyVO p in battle_partyVOs)
            {
                if (p.party_index == 3)
                {
                    sort_battle_partyVOs.Add(p);
                    break;
                }
            }
        }

        /// <summary>
        /// Detects slot transitions before overwriting party_index. Going from a positive index to
        /// zero or below flags OUT and saves old_party_index. Going from zero or below to positive
        /// flags IN. Moving between two slots, such as 1 to 2, sets no flag.
        /// </summary>
        public void FromBattleServerPlayer(Jalriren.Battle.BattleInfo.PlayerDetail a_player)
        {
            int player_id = a_player.player_id;

            BattlePartyVO battlePartyVO = GetBattlePartyVO(player_id);

            if (battlePartyVO == null)
            {
                Utils.LogError("fromBattleServerJoin : error player id" + player_id);
                return;
            }

            int party = a_player.party_index;

            if (battlePartyVO.party_index != party)
            {
                if (battlePartyVO.party_index > 0)
                {
                    if (party <= 0)
                    {
                        battlePartyVO.old_party_index = battlePartyVO.party_index;
                        battlePartyVO.changeParty = Jalriren.VO.BattlePartyVO.CHANGE_PARTY_OUT;

                        if (App.core.playerVO.id == player_id)
                        {
                            OnChangePartyAction(Jalriren.VO.BattlePartyVO.CHANGE_PARTY_OUT);
                        }
                    }
                }
                else
                {
                    if (party > 0)
                    {
                        battlePartyVO.changeParty = Jalriren.VO.BattlePartyVO.CHANGE_PARTY_IN;

                        if (App.core.playerVO.id == player_id)
                        {
                            OnChangePartyAction(Jalriren.VO.BattlePartyVO.CHANGE_PARTY_IN);
                        }
                    }
                }
            }

            battlePartyVO.player_name = a_player.name;
            battlePartyVO.party_index = party;
            // all_party_order keeps the first slot seen, while it is still -1.
            if (battlePartyVO.all_party_order == -1)
            {
                battlePartyVO.all_party_order = party;
            }
            battlePartyVO.knockback = a_player.knockback;

            battlePartyVO.FromBattleServerJoin(a_player.units);

            // Re-sorts here so the sorted list stays consistent even after a single-player update.
            PartySort();
        }

        /// <summary>
        /// Applies only entries whose party_type is "player". The final PartySort also runs when no
        /// entry matched.
        /// </summary>
        public void FromBattleServerSyncAll(List<Jalriren.Battle.BattleInfo.PlayerDetail> a_info)
        {
            foreach (Jalriren.Battle.BattleInfo.PlayerDetail pd in a_info)
            {
                if (pd.party_type == "player")
                {
                    FromBattleServerPlayer(pd);
                }
            }
            PartySort();
        }
    }
}
