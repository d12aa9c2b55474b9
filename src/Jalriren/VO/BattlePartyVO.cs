/*
 * Holds one player's units in a battle and the party's placement and state flags. Units are
 * ordered by GetIndexFor: the local player's units use party_unit_index, while an ally's slot
 * comes from the current raid matching, with AutoSelectPos as the fallback. AutoSelectPos builds a
 * slot map once per instance, with slots 0 front, 1 and 2 middle, and 3 rear. Static helpers
 * search App.core.currentBattleVO.battle_partyVOs, and FromBattleServerJoin copies HP, MP and turn
 * counters from the battle server's join data onto matching units.
 */
using Jalriren.Battle;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using BattleInfo = Jalriren.Battle.BattleInfo;

namespace Jalriren.VO
{
	public class BattlePartyVO {

		// Unit の battle_party に入ったか出たか
		// サーバから戻ってきたとき利用して keep_battle_page用の UnitVO.active_pos の更新に使う
		public const int CHANGE_PARTY_NONE = 0;
		public const int CHANGE_PARTY_OUT  = 1;
		public const int CHANGE_PARTY_IN   = 2;

        /// <summary>
        /// Holds one of the CHANGE_PARTY constants above.
        /// </summary>
        public int changeParty = CHANGE_PARTY_NONE;
		/// <summary>
		/// Stays -1 until assigned; inBattle needs a value of 1 or more.
		/// </summary>
		public int party_index           = -1;
		public int old_party_index       = -1; // データが入ったときの party_index データの入った方向を知りたいので
		public int all_party_order       = -1;
		public int player_id;
		public string player_name;
		public int player_rank;
		public bool knockback            = false;
		public List<UnitVO> unitVOs      = new List<UnitVO>();
        /// <summary>
        /// Lazily built by AutoSelectPos from the units present on its first call and reused
        /// afterwards; maps a slot 0 to 3 to the unit placed there.
        /// </summary>
        private Dictionary<int, UnitVO> _unitSelectPosDic;

		public BattlePartyVO() {}
		/*
		 每次從服務器更改 unitVOs 都忘記 SortPartyUnitIndexAscending 所以加了在這的 function
		 */
		public void SortPartyUnitIndexAscending() {

			// Sorts by GetIndexFor; LINQ orderby is stable, so units with equal indexes keep their
			// current order.
			this.unitVOs = (from unitVO in this.unitVOs orderby this.GetIndexFor(unitVO) select unitVO).ToList();

		}

		public int GetIndexFor( UnitVO unitVO ) {
			return player_id == App.core.playerVO.id ? unitVO.party_unit_index : GetOtherPlayerUnitIndex(unitVO);
		}

		/// <summary>
		/// 同盟プレイヤー配置情報取得
		/// </summary>
		/// <param name="unitVO">Unit vo.</param>
		private int GetOtherPlayerUnitIndex(UnitVO unitVO)
		{
			int result = -1;
			if (unitVO != null && App.core.currentMatchingVO != null)
			{
				// Finds the raid player owning the unit, then that player's party entry with the
				// same unit_code; its list index is the slot. Any missing matching, player or unit
				// falls through to AutoSelectPos.
				var player = App.core.currentMatchingVO.reactiveRaidPlayerVOs.FirstOrDefault(a => a.playerVO.id == unitVO.player_id);
				if (player != null)
				{
					var u = player.partyUnitVOs.FirstOrDefault(a => a != null && unitVO.unit_code == a.unit_code);
					if (u != null)
					{
						result = player.partyUnitVOs.IndexOf(u);
						if (result > -1)
						{
							return result;
						}
					}
				}
			}

			return AutoSelectPos(unitVO);
		}

		/// <summary>
		/// battle_index で unit を探す
		/// </summary>
		public UnitVO SearchUnitFromBattleIndex( int a_battle_index ) {

			return unitVOs.FirstOrDefault( a => a.battle_index == a_battle_index );
		}

		/// <summary>
		/// バトルサーバに接続したら戻ってくるデータ
		/// </summary>
		public void FromBattleServerJoin( List<BattleInfo.Unit> a_units ) {

			// Join data for a battle_index that no unit in this party has is logged and skipped.
			foreach( var battle_unit in a_units ) {
				var battle_index = battle_unit.battle_index;

				var unit_vo = SearchUnitFromBattleIndex( battle_index );
				if( unit_vo == null ) {
					Utils.LogWarning( "fromBattleServerJoin: unit not found " + battle_index );
					continue;
				}

				// The server's real_hp is written to both battle_real_hp and real_hp.
				unit_vo.battle_real_hp = battle_unit.real_hp;
				unit_vo.real_hp        = battle_unit.real_hp;
				unit_vo.real_mp        = battle_unit.real_mp;
				unit_vo.until_next_turn = battle_unit.until_next_turn;
			}
		}

		//---宣言---
		public bool inBattle {
			get { return ( this.party_index >= 1 ); }
		}

		public bool isDestruction {
			get {
				// All returns true for an empty list, so a party with no units counts as
				// destroyed.
				return this.unitVOs.All( a => !a.alive );
			}
		}

		public bool isTargeted
		{
			get {
				return this.unitVOs.Any(a => a.hate && a.alive);
			}
		}

		public bool isBinded
		{
			get {
				return this.unitVOs.Any(a => a.hasBind && a.alive);
			}
		}

		//---静的メソッド---
		public static BattlePartyVO FindByPlayerId(int player_id)
		{
			var battle_partyVO = App.core.currentBattleVO.battle_partyVOs.FirstOrDefault(a => a.player_id == player_id);

			return battle_partyVO;
		}

		public static BattlePartyVO FindByBattleIndex(int battle_index)
		{
			// Returns the first party that holds a unit with this battle_index, or null if none
			// does.
			foreach (var battle_partyVO in App.core.currentBattleVO.battle_partyVOs)
			{
				foreach (var unitVO in battle_partyVO.unitVOs)
				{
					if (unitVO.battle_index == battle_index)
						return battle_partyVO;
				}
			}

			return null;
		}

		public static BattlePartyVO FindMyParty()
		{
			var battle_partyVO = App.core.currentBattleVO.battle_partyVOs.FirstOrDefault(a => a.player_id == App.core.playerVO.id);

			return battle_partyVO;
		}

		public static bool battle_in = false;
		/// <summary>
		/// Also stores the result in the static battle_in; false when the local player has no party
		/// in the current battle.
		/// </summary>
		public static bool BattleIn()
		{
			var myParty = FindMyParty();
			if (myParty == null)
			{
				battle_in = false;
				return battle_in;
			}

			if (myParty.inBattle)
				battle_in = true;
			else
				battle_in = false;

			return battle_in;

		}

		/// <summary>
		/// 行動選択の選択ウィンドウを非表示にします
		/// </summary>
		public static void DisableActionInquiry()
		{
			var myParty = FindMyParty();
			if (myParty == null)
			{
				return;
			}

			foreach (var unitVO in myParty.unitVOs)
			{
				unitVO.action_inquiry = false;
			}
		}

        /// <summary>
        /// Example: A is front-only, B middle-only, C can go anywhere (front 2, middle 2, rear 1).
        /// A finds no single-candidate slot and takes slot 0, leaving front at 1. B takes slot 1
        /// because middle is still 2. C takes slot 2 because middle is now 1.
        /// </summary>
        private int AutoSelectPos(UnitVO unitVO)
        {
            if(_unitSelectPosDic == null)
            {
                _unitSelectPosDic = new Dictionary<int, UnitVO>();

                var frontCount = unitVOs.Count(a => a.unitMaster.ableToSetPosList.Contains(UnitMasterVO.POSITION_TYPE.FRONT));
                var middleCount = unitVOs.Count(a => a.unitMaster.ableToSetPosList.Contains(UnitMasterVO.POSITION_TYPE.MIDDLE));
                var rearCount = unitVOs.Count(a => a.unitMaster.ableToSetPosList.Contains(UnitMasterVO.POSITION_TYPE.REAR));

                // Units with the fewest allowed positions are placed first, so flexible units fill
                // what remains.
                foreach (var unit in unitVOs.OrderBy(a => a.unitMaster.ableToSetPosList.Count).ToList())
                {
                    var list = unit.unitMaster.ableToSetPosList;
                    var poss = new List<int>();

                    var front = list.Contains(UnitMasterVO.POSITION_TYPE.FRONT);
                    var middle = list.Contains(UnitMasterVO.POSITION_TYPE.MIDDLE);
                    var rear = list.Contains(UnitMasterVO.POSITION_TYPE.REAR);

                    // A slot is reserved for a unit when it is the last remaining candidate for
                    // that row, or, for slot 1, when exactly two middle candidates remain.
                    if (!_unitSelectPosDic.ContainsKey(0) && frontCount == 1 && front != false)
                    {
                        _unitSelectPosDic.Add(0, unit);
                    }
                    else if (!_unitSelectPosDic.ContainsKey(1) && middleCount == 2 && middle != false)
                    {
                        _unitSelectPosDic.Add(1, unit);
                    }
                    else if (!_unitSelectPosDic.ContainsKey(2) && middleCount == 1 && middle != false)
                    {
                        _unitSelectPosDic.Add(2, unit);
                    }
                    else if (!_unitSelectPosDic.ContainsKey(3) && rearCount == 1 && rear != false)
                    {
                        _unitSelectPosDic.Add(3, unit);
                    }
                    else
                    {
                        if(front)
                        {
                            poss.Add(0);
                        }
                        if (middle)
                        {
                            poss.Add(1);
                            poss.Add(2);
                        }
                        if (rear)
                        {
                            poss.Add(3);
                        }

                        // Otherwise takes the first free slot among this unit's allowed positions,
                        // in order 0, 1, 2, 3.
                        _unitSelectPosDic.Add(poss.First(a => !_unitSelectPosDic.ContainsKey(a)), unit);
                    }

                    // Counts only remaining candidates, so each placed unit is removed from every
                    // row it could use.
                    if (front) frontCount--;
                    if (middle) middleCount--;
                    if (rear) rearCount--;
                }
            }

            var pos = _unitSelectPosDic.First(a => a.Value == unitVO).Key;
            return pos;
        }
	}
}
