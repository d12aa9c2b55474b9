/*
 * Builds, tracks and tears down the unit objects of the current battle and routes battle events to
 * them. Awake creates the three lists, and CreateUnit clears old units before building player
 * units from the battle's parties and enemy units from its enemy list, then splits the drop
 * rewards across the enemies. The battle is expected to poll IsCreatedUnit until every unit
 * reports ready, then call SetPositionUnitPlayer to place player units and apply pending party
 * switches. Later events (HP/MP regeneration, damage over time, skill results) find their unit by
 * unit type and battle index, where type 1 searches player units and type 2 enemy units, and show
 * numbers through the pop-number emitter.
 */
using System;
using Jalriren.Battle.BattleInfo;
using Jalriren.Battle.UI;
using Jalriren.Core;
using Jalriren.VO;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Scenes.ExpeditionMenu.Battle;

namespace Jalriren.Battle.Unit
{
	public class BattleUnitManager : MonoBehaviour {
		/// <summary>
		/// Own units are also added to the player list as the same objects, so they are destroyed
		/// through the player list and the own list only drops its references.
		/// </summary>
		List<PlayerBattleUnit> _playerBattleUnitList;
		List<OwnBattleUnit> _ownBattleUnitList;
		List<EnemyBattleUnit> _enemyBattleUnitList;

		public List<PlayerBattleUnit> playerBattleUnitList { get { return _playerBattleUnitList; } }
		public List<OwnBattleUnit> ownBattleUnitList { get { return _ownBattleUnitList; } }
		public List<EnemyBattleUnit> enemyBattleUnitList { get { return _enemyBattleUnitList; } }

		public GameObject playerUnitsGO;
		public GameObject enemyUnitsGO;

		public UnitPrefabAsset unitPrefabAsset;
		public PopNumEmitter popNumEmitter;

		/// <summary>
		/// Looked up through the current battle on every access, so it only works while a battle is
		/// current.
		/// </summary>
		public BattleUIManager uiManager { get { return App.core.currentBattle.uiManager; } }

		void Awake () {
			_playerBattleUnitList = new List<PlayerBattleUnit>();
			_ownBattleUnitList = new List<OwnBattleUnit>();
			_enemyBattleUnitList = new List<EnemyBattleUnit>();
		}

		public void ClearUnit(){

			// Only cleared, not destroyed here, because each own unit is also in the player list
			// and gets destroyed in the loop below.
			if( null != _ownBattleUnitList ){
				_ownBattleUnitList.Clear();
			}

			// delete player unit
			if( null != _playerBattleUnitList ){
				foreach( PlayerBattleUnit playerUnit in _playerBattleUnitList ){
					// Destructor runs before the component is destroyed so the unit can release
					// what it holds first.
					playerUnit.Destructor();
					UnityEngine.Object.Destroy(playerUnit);
				}
				_playerBattleUnitList.Clear();
			}
			// delete enemy unit
			if( null != _enemyBattleUnitList ){
				foreach( EnemyBattleUnit enemyUnit in _enemyBattleUnitList ){
					enemyUnit.Destructor();
					UnityEngine.Object.Destroy(enemyUnit);
				}
				_enemyBattleUnitList.Clear();
			}
		}

		public void CreateUnit () {
			// Clearing first means calling CreateUnit again replaces the previous battle's units
			// instead of adding to them.
			ClearUnit();
			
			// create player unit
			CreatePlayerUnits();
			// create enemy unit
			CreateEnemyUnits();

			// The remaining-enemy counter starts at the full enemy count, including enemies that
			// InitPositionUnitEnemy later skips for a negative pos.
			this.uiManager.InitRestEnemyNum( _enemyBattleUnitList.Count );
		}

		public void PlayStartMotionForOwnUnits()
		{
			foreach( var own_unit in ownBattleUnitList ){
				own_unit.PlayStartMotion();
			}
		}

		/// <summary>
		/// Flattens every battle party in order; CreatePlayerUnit decides which unit value objects
		/// actually get a unit.
		/// </summary>
		public void CreatePlayerUnits () {
			foreach( BattlePartyVO battleParty in App.core.currentBattleVO.battle_partyVOs )
			{
				for( int i=0; i<battleParty.unitVOs.Count; i++) {
					UnitVO unit = battleParty.unitVOs[i];
					CreatePlayerUnit( _ownBattleUnitList, unit, battleParty );
				}
			}
		}

		private void CreatePlayerUnit(List<OwnBattleUnit> ownUnitList, UnitVO unitVO, BattlePartyVO battlePartyVO)
		{
			// Buffs on the value object are cleared even when the check below skips building the
			// unit.
			unitVO.ClearBuff();

			// A unit is built only for a positive battle_index that no existing player unit uses,
			// so with duplicate indices only the first one gets a unit.
			if( (null == GetUnitPlayer( unitVO.battle_index )) && (unitVO.battle_index > 0) )
			{
				PlayerBattleUnit unit;
				if( unitVO.isOwn ) {
                    var own_unit = unitPrefabAsset.BuildOwnBattleUnit( unitVO, battlePartyVO );
					// Own units take their party index from PartyVO and their slot from the unit
					// value object, while other players' units take their slot from their position
					// in the battle party.
					own_unit.party_index = PartyVO.GetPartyIndexFor( unitVO );
                   	own_unit.party_unit_index = unitVO.party_unit_index;
					unit = own_unit;
					ownUnitList.Add( own_unit );
				}
				else {
					unit = unitPrefabAsset.BuildPlayerBattleUnit( unitVO, battlePartyVO );
                    unit.party_unit_index = battlePartyVO.GetIndexFor( unitVO );
				}
				_playerBattleUnitList.Add( unit );

				// The built unit's parent transform is the one moved under playerUnitsGO, keeping
				// its world position; enemies at their creation move their own transform instead.
				unit.transform.parent.SetParent( playerUnitsGO.transform, true );
			}
		}

		void CreateEnemyUnits () {
			// Replaces the list rather than clearing it, so a list fetched earlier through
			// enemyBattleUnitList keeps the old units.
			_enemyBattleUnitList = new List<EnemyBattleUnit>();

			foreach( EnemyUnitVO enemyUnitVO in App.core.currentBattleVO.enemy_unitVOs ) {
				EnemyBattleUnit unit = unitPrefabAsset.BuildEnemyBattleUnit( enemyUnitVO );
				_enemyBattleUnitList.Add( unit );

				unit.transform.SetParent( enemyUnitsGO.transform, true );
			}

			// Runs after every enemy is built because the rewards are divided by the enemy count.
			AllocateDropRewardToEnemyUnit();
		}

		// 報酬を敵ユニットに割り当て
		public void AllocateDropRewardToEnemyUnit()
		{
			BattleRewardVO rewardVO = App.core.currentBattleVO.battleResultVO.reward;

			// Needs at least one enemy, since the per-enemy shares below are integer divisions by
			// this count.
			int enemyNum = _enemyBattleUnitList.Count;

			// 敵ユニットに倒されたら持っていったものが落ちる系が対象
			int drop_item_num = rewardVO.battleRewardItemVOs.
				Where( vo => MasterVO.Instance.ItemMasterDic[vo.item_code].kind == (int)ItemMasterVO.ITEM_KIND.LARGE_GOLD_COIN ||
				             MasterVO.Instance.ItemMasterDic[vo.item_code].kind == (int)ItemMasterVO.ITEM_KIND.SMALL_GOLD_COIN ||
				             MasterVO.Instance.ItemMasterDic[vo.item_code].kind == (int)ItemMasterVO.ITEM_KIND.SPEED_TICKET ).Sum( vo => vo.num );

			int drop_money_num = rewardVO.money;

			// Example: 7 items over 3 enemies gives a share of 2, and 100 money gives 33.
			int drop_item_num_per_enemy = (int)( drop_item_num / enemyNum );
			int drop_money_num_per_enemy = (int)( drop_money_num / enemyNum );

			// 引く
			for( int i = 0; i < _enemyBattleUnitList.Count; i++ ){
				// drop_item_num and drop_money_num hold what is still left to hand out, so the
				// last enemy's take makes every amount given add up to the totals.
				int drop_money_num_temp = 0;
				int drop_item_num_temp = 0;

				// 余りは最後の敵に強制的に与える
				if( i == _enemyBattleUnitList.Count - 1 ){
					drop_money_num_temp = drop_money_num;
					drop_item_num_temp = drop_item_num;
				}
				else {
					drop_money_num_temp = drop_money_num_per_enemy;
					drop_item_num_temp = drop_item_num_per_enemy;

					// 余りをどの敵に与えるか。ランダムで0.5で閾値を超えるとプラス
					if( drop_item_num > drop_item_num_temp &&
					    UnityEngine.Random.Range( 0f, 1f ) > 0.5f ){
						drop_item_num_temp++;
					}

					drop_money_num -= drop_money_num_temp;
					drop_item_num -= drop_item_num_temp;
				}

				_enemyBattleUnitList[ i ].dropItemNum = drop_item_num_temp;
				_enemyBattleUnitList[ i ].dropMoneyNum = drop_money_num_temp;
			}
		}

		public void SetPositionUnitPlayer()
		{
			// In a raid, own units go to position 0 and every other player's units share one
			// position number, given out as 1, 2, 3 in order of first appearance; units from
			// players A, B, A get 1, 2, 1.
			if( App.core.currentBattleVO.battleType == BattleVO.BattleType.RAID ){
				foreach( var o in ownBattleUnitList ){
					o.SetInitPosAndScale( 0 );
				}

				{
					var party_idx_by_player_id = new Dictionary<int, int>();
					int party_index = 1;
					foreach( PlayerBattleUnit playerBattleUnit in _playerBattleUnitList ){
						// Own units are in the player list too and were already placed above, so
						// they are skipped.
						if( playerBattleUnit.unitVO.player_id == App.core.playerVO.id ){
							continue;
						}

						int party_idx = 0;
						if( party_idx_by_player_id.Keys.Contains( playerBattleUnit.unitVO.player_id ) ){
							party_idx = party_idx_by_player_id[ playerBattleUnit.unitVO.player_id ];
						}
						else {
							party_idx = party_index;
							party_idx_by_player_id.Add( playerBattleUnit.unitVO.player_id, party_idx );
							party_index += 1;
						}
						playerBattleUnit.SetInitPosAndScale( party_idx );
					}
				}
			}
			else {
				// Outside raids only own units are placed, each by its party index.
				foreach( OwnBattleUnit currentUnit in ownBattleUnitList ){
					int party_idx = PartyVO.GetPartyIndexFor( currentUnit.unitVO );
					currentUnit.SetInitPosAndScale( party_idx );
				}
			}

			// Runs after the positions are set and before SetInOut applies the pending party
			// switches.
			App.core.currentBattleVO.SyncActiveUnitVOs();

			SetInOut();
		}

		public void SyncAllUnitUpperInfo () {

			foreach( PlayerBattleUnit currentUnit in playerBattleUnitList ){
				uiManager.upperUnitInfoManager.SyncUnitInfoPosAndScale( currentUnit );
			}

			foreach( EnemyBattleUnit currentUnit in enemyBattleUnitList ){
				uiManager.upperUnitInfoManager.SyncUnitInfoPosAndScale( currentUnit );
			}
		}

		void SetInOut() {
			// INOUT
			foreach( BattlePartyVO battleParty in App.core.currentBattleVO.battle_partyVOs ){
				for( int i = 0; i < battleParty.unitVOs.Count; i++ ){
					UnitVO unit = battleParty.unitVOs[ i ];

					PlayerBattleUnit unit_player = GetUnitPlayer( unit.battle_index );

					if( null != unit_player ){
						// changeParty 1 moves the unit out (knocked back if the knockback flag is
						// set) and 2 moves it in.
						if( battleParty.changeParty == 1 ){
							if( battleParty.knockback ){
								unit_player.KnockbackSet();
							}
							else {
								unit_player.OutSet();
							}
						}
						else if( battleParty.changeParty == 2 ){
							unit_player.InSet();
						}
					}
				}
				// Reset after each party so a switch is applied only once.
				battleParty.changeParty = 0;
			}
		}

		public void InitPositionUnitEnemy () {
			foreach( EnemyBattleUnit currentUnit in _enemyBattleUnitList ){
				// Enemies with a negative pos are neither placed nor given a buff cursor.
				if( currentUnit.enemyUnitVO.pos < 0 ){
					continue;
				}

				currentUnit.SetInitPosition();

				uiManager.buffEffectManager.SetCursorPos( currentUnit );
			}
		}
		
		/// <summary>
		/// Returns false at the first unit not ready; on each call where all units are ready it
		/// also places the enemies.
		/// </summary>
		public bool IsCreatedUnit () {
			foreach( PlayerBattleUnit playerBattleUnit in _playerBattleUnitList ){
				if( playerBattleUnit.ReadyCheck() == false ){
					return false;
				}
			}
			foreach( EnemyBattleUnit enemyBattleUnit in _enemyBattleUnitList ){
				if( enemyBattleUnit.ReadyCheck() == false ){
					return false;
				}
			}

			InitPositionUnitEnemy();
			
			return true;
		}

		public void HpHot(HotDotInfo a_info)
		{
			BattleInfo.Unit actor = a_info.actor;
			int unit_type = actor.unit_type;

			PlayerBattleUnit player = null;
			EnemyBattleUnit enemy = null;

			// Only player units run BuffCheck; an unknown type or index shows nothing and logs an
			// empty name.
			if( unit_type == 1 ){
				player = GetUnitPlayer( actor.battle_index );

				if( null != player ){
					player.SyncUnit( actor );
					popNumEmitter.PopRecoveryHP( a_info.value, player.posAndScale );
					player.BuffCheck();
				}
			}
			else if( unit_type == 2 ){
				enemy = GetUnitEnemy( actor.battle_index );

				if( null != enemy ){
					enemy.SyncUnit( actor );
					popNumEmitter.PopRecoveryHP( a_info.value, enemy.posAndScale );
				}
			}

			string unitname = "";
			if( null != player ){
				unitname = player.unitVO.name;
			}
			else if( null != enemy ){
				unitname = enemy.enemyUnitVO.name;
			}

			UnityEngine.Debug.unityLogger.Log( "HPリジェネ: " + unitname + "が" + a_info.value +  "回復\n" );
		}

		public void MpHot(HotDotInfo a_info)
		{
			BattleInfo.Unit actor = a_info.actor;

			// Through GetBattleUnit, a unit_type other than 1 or 2 searches the player units and
			// then the enemy units.
			BattleUnitBase unit = GetBattleUnit( actor.unit_type, actor.battle_index );
			if( null == unit ){
				return;
			}

			unit.SyncUnit( actor );

			if( actor.unit_type == 1 ){
				popNumEmitter.PopRecoveryMP( a_info.value, unit.posAndScale );
				unit.BuffCheck();
			}
			else {
				popNumEmitter.PopRecoveryMP( a_info.value, unit.posAndScale );
			}

			UnityEngine.Debug.unityLogger.Log( "MPリジェネ: " + unit.unitVOBase.name + "が" + a_info.value + " MP回復\n" );
		}

		/// <summary>
		/// Same flow as HpHot for a single HP gain, without the log.
		/// </summary>
		public void HpBurst(HpBurstInfo a_info)
		{
			BattleInfo.Unit actor = a_info.actor;
			int unit_type = actor.unit_type;

			if( unit_type == 1 ){
				PlayerBattleUnit player = GetUnitPlayer( actor.battle_index );

				if( null != player ){
					player.SyncUnit( actor );
					popNumEmitter.PopRecoveryHP( a_info.value, player.posAndScale );
					player.BuffCheck();
				}
			}
			else if( unit_type == 2 ){
				EnemyBattleUnit enemy = GetUnitEnemy( actor.battle_index );

				if( null != enemy ){
					enemy.SyncUnit( actor );
					popNumEmitter.PopRecoveryHP( a_info.value, enemy.posAndScale );
				}
			}
		}

		public void Dot(HotDotInfo a_info)
		{
			BattleInfo.Unit actor = a_info.actor;
			int unit_type = actor.unit_type;

			PlayerBattleUnit player = null;
			EnemyBattleUnit enemy = null;

			if( unit_type == 1 ){
				player = GetUnitPlayer( actor.battle_index );

				if( null != player ){
					player.SyncUnit( actor );
					popNumEmitter.SetDamageNum( a_info.value, player.posAndScale, false, false, false, false, false, true );
					player.BuffCheck();
				}
			}
			else if( unit_type == 2 ){
				enemy = GetUnitEnemy( actor.battle_index );

				if( null != enemy ){
					enemy.SyncUnit( actor );
					popNumEmitter.SetDamageNum( a_info.value, enemy.posAndScale, false, false, false, false, false, true );
				}
			}

			string unitname = "";
			if( null != player ){
				unitname = player.unitVO.name;
			}
			else if( null != enemy ){
				unitname = enemy.enemyUnitVO.name;
			}

			UnityEngine.Debug.unityLogger.Log( "Poison: " + unitname + "が" + a_info.value +  "ダメージ\n" );
		}

		public BattleUnitBase GetBattleUnit(int unit_type, int battle_index)
		{
			// For any other type the player list is searched first, so a player unit wins when
			// both sides share an index.
			if( unit_type == 1 ){
				return GetUnitPlayer( battle_index );
			}
			else if( unit_type == 2 ){
				return GetUnitEnemy( battle_index );
			}
			else {
				BattleUnitBase player = GetUnitPlayer( battle_index );
				
				if( null != player ){
					return player;
				}

				BattleUnitBase enemy = GetUnitEnemy( battle_index );
				
				if( null != enemy ){
					return enemy;
				}
				
				return null;
			}
		}

		public PlayerBattleUnit GetUnitPlayer(int battle_index) {
			// Returns the first unit with that battle index, or null when none matches.
			return _playerBattleUnitList.FirstOrDefault( u => u.unitVO.battle_index == battle_index );
		}

		public EnemyBattleUnit GetUnitEnemy(int battle_index) {
			return _enemyBattleUnitList.FirstOrDefault( e => e.enemyUnitVO.battle_index == battle_index );
		}

		public OwnBattleUnit FindOwnBattleUnit(int battle_index)
		{
			// An index of -1 means no unit and skips the search.
			if( battle_index == -1 )
			{
				return null;
			}
		
			OwnBattleUnit u = ownBattleUnitList.FirstOrDefault( p => p.unitVO.battle_index == battle_index );
			return u;
		}

		public void ShowSkillEffects(List<ActionResultVO> actionResults, bool isSelf, bool isSpecial = false)
		{
			foreach( ActionResultVO actionResult in actionResults ){
				ShowSkillEffect( actionResult, isSelf, isSpecial );
			}

			// Empties the caller's list, so each result is shown once.
			actionResults.Clear();
		}

		private void ShowSkillEffect(ActionResultVO actionResult, bool isSelf, bool isSpecial)
		{
			BattleUnitBase unit = GetBattleUnit( actionResult.unit_type, actionResult.battle_index );

			if( null == unit ){
				return;
			}

			// hp_type 1 heals, with a number and an effect for each value; hp_type 2 is damage,
			// shown as one set of numbers.
			if( actionResult.hp_type == 1 ){
				foreach( int i in actionResult.hp_value ){
					popNumEmitter.PopRecoveryHP( i, unit.posAndScale );
					unit.PlusHPEffect();
				}
			}
			else if( actionResult.hp_type == 2 ){
				if( JudgeResist( actionResult, unit ) )
				{
					// Set before SetDamageNums receives the result, so the damage numbers can show
					// the resisted attribute.
					actionResult.resist_attributes = actionResult.ability_attributes.FirstOrDefault();
				}

				popNumEmitter.SetDamageNums( actionResult, unit.posAndScale, isSelf );
				unit.MinusHPEffect();
			}

			if( actionResult.mp_type == 1 ){
				foreach( int i in actionResult.mp_value ){
					popNumEmitter.PopRecoveryMP( i, unit.posAndScale );
				}
				// Unlike the HP loop, the MP effect plays once after all the numbers.
				unit.PlusMPEffect();
			}
			else if( actionResult.mp_type == 2 ){
				foreach( int i in actionResult.mp_value ){
					popNumEmitter.PopDamageMP( i, unit.posAndScale );
				}
				unit.MinusMPEffect();
			}
			
			if( actionResult.miss ){
				popNumEmitter.CreateMissAttackAttackEffect( unit.posAndScale );
			}

			// Special skills stop after the numbers and miss marker, without unit-side miss or hit
			// effects.
			if( isSpecial == true ){return;}

			if( actionResult.miss ){
				unit.PlayMissEffect();
			}
			else
			{
				if ( MasterVO.Instance.ActiveAbilityMasterDic.ContainsKey( actionResult.ability_code ) )
				{
					var effects = MasterVO.Instance.ActiveAbilityMasterDic[ actionResult.ability_code ].effects;
					// For abilities with an effect of kind 1, the effect is shown only when some
					// HP value is 0 or below; values [120, 80] or an empty list skip it, and [120,
					// 0] shows it.
					if ( effects.Exists( (ActiveAbilityEffectMasterVO a ) => a.kind == 1 ) )
					{
						if( actionResult.hp_value.FindAll( (int a ) => a <= 0 ).Count == 0)
						{
							return;
						}
					}
				}

				if( !string.IsNullOrEmpty( actionResult.effectName ) ){
					unit.ShowEffect( actionResult.effectName );
				}
			}
		}

		public void FadeUnrelatedSpecialSkillUnit(ActiveAbilityMasterVO abilityMaster, BattleUnitBase user, List<BattleUnitBase> targets, bool fadeOut)
		{
			// The set that stays visible: targets chosen by ExtractShowEffectUnits, plus the user,
			// which both loops skip.
			List<BattleUnitBase> units = ExtractShowEffectUnits( abilityMaster, user, targets );
			List<PlayerBattleUnit> pUnitsNotTarget = new List<PlayerBattleUnit>();

			foreach( PlayerBattleUnit pUnit in _playerBattleUnitList )
			{
				if( user == pUnit ){continue;}

				// Player units are matched by battle_index and enemies below by unitVOBase.id.
				if( units.Exists(a => a.unitVOBase.battle_index == pUnit.unitVOBase.battle_index ) == false )
				{
					pUnitsNotTarget.Add( pUnit );
				}
			}

			List<EnemyBattleUnit> eUnitsNotTarget = new List<EnemyBattleUnit>();

			foreach( EnemyBattleUnit eUnit in _enemyBattleUnitList )
			{
				if( user == eUnit ){continue;}
				
				if( units.Exists(a => a.unitVOBase.id == eUnit.unitVOBase.id ) == false )
				{
					eUnitsNotTarget.Add( eUnit );
				}
			}

			if( fadeOut )
			{
				// Only living units fade, and enemies also need a pos above 0, while the UI call
				// gets the full lists, dead units included.
				pUnitsNotTarget.Where( a => a.unitVO.alive ).ForEach( a => a.FadeOut() );
				eUnitsNotTarget.Where( a => a.enemyUnitVO.alive && a.enemyUnitVO.pos > 0 ).ForEach( a => a.FadeOut() );
				uiManager.SetUIActive( false, pUnitsNotTarget, eUnitsNotTarget );
			}
			else 
			{
				pUnitsNotTarget.Where( a => a.unitVO.alive ).ForEach( a => a.FadeIn() );
				eUnitsNotTarget.Where( a => a.enemyUnitVO.alive && a.enemyUnitVO.pos > 0 ).ForEach( a => a.FadeIn() );
				uiManager.SetUIActive( true, pUnitsNotTarget, eUnitsNotTarget );
			}
		}

		List<BattleUnitBase> ExtractShowEffectUnits(ActiveAbilityMasterVO abilityMaster, BattleUnitBase user, List<BattleUnitBase> targets)
		{
			// Only the first effect decides, so the ability needs at least one effect.
			var effect = abilityMaster.effects[0];

			switch (effect.target_kind)
			{
				case 1:
				case 2:
				case 3:
				case 4:
				case 6:
				case 7:
				case 8:
					// Exact runtime types are compared, so a derived-class unit and a base-class
					// unit count as different sides.
					return targets.FindAll(a => a.GetType() == user.GetType());

				case 5:
				default:
					return targets.FindAll(a => a.GetType() != user.GetType());
			}
		}

		public void SetStopATB(bool stop)
		{
			// Only player units are told to stop or resume; enemies are not touched.
			foreach( PlayerBattleUnit pUnit in _playerBattleUnitList )
			{
				pUnit.SetStopATB( stop );
			}
		}

		public void PrepareUnitFinish()
		{
			foreach( PlayerBattleUnit pUnit in _playerBattleUnitList )
			{
				pUnit.PrepareToFinish();
			}
		}

		public bool AllUnitFinish()
		{
			List<BattleUnitBase> units = new List<BattleUnitBase>();
			_playerBattleUnitList.ForEach(a => units.Add(a));
			_enemyBattleUnitList.ForEach(a => units.Add(a));

			foreach( BattleUnitBase battleUnit in units )
			{
				// Units whose GameObject is inactive are not waited for.
				if( battleUnit.gameObject.activeSelf == false ) { continue; }
				if( battleUnit.IsFinish() ) { continue; }

				// Logs only the first unit still busy, then returns.
				UnityEngine.Debug.Log( "AllUnitFinish: is wating for " + battleUnit.unitName + " (" + battleUnit.modeName + ")" );
				return false;
			}

			return true;
		}

		public List<int> GetHighHateUnitIds() {
			if( null == _enemyBattleUnitList ){
				return null;
			}
			// Enemies with real_hp of 0 are left out; several enemies can give the same id, and
			// duplicates are kept.
			return _enemyBattleUnitList.Where( e => e.enemyUnitVO.real_hp != 0 ).Select( e => e.enemyUnitVO.hate_unit_id ).ToList();
		}

		private bool JudgeResist( ActionResultVO actionResult, BattleUnitBase unit )
		{
			if ( actionResult.ability_attributes == null )
			{
				return false;
			}

			// Only the first attribute counts, and buffs add to the base resistance before the
			// check.
			int attr = actionResult.ability_attributes.FirstOrDefault();
			int resistBuff = 0; //buffで変化した耐性

			foreach( var buff in unit.buffList )
			{
				// Only the first buff with a matching attribute counts, at ten times its value.
				if( buff.attr == attr )
				{
					resistBuff += buff.value * 10;
					break;
				}
			}

			int resist = 0;
			if ( actionResult.unit_type == 1 )
			{
				var target = GetUnitPlayer( actionResult.battle_index );

				// Attributes not listed keep a base resistance of 0.
				switch (attr)
                {
                    case 1:  resist = target.unitVO.statusVO.resistance_attr1; break;
                    case 2:  resist = target.unitVO.statusVO.resistance_attr2; break;
                    case 3:  resist = target.unitVO.statusVO.resistance_attr3; break;
                    case 10: resist = target.unitVO.statusVO.resistance_attr10; break;
                    case 11: resist = target.unitVO.statusVO.resistance_attr11; break;
                    case 12: resist = target.unitVO.statusVO.resistance_attr12; break;
                    case 20: resist = target.unitVO.statusVO.resistance_attr20; break;
                    case 21: resist = target.unitVO.statusVO.resistance_attr21; break;
                }
			}
			else if( actionResult.unit_type == 2 )
			{
				var target = GetUnitEnemy( actionResult.battle_index );

				switch (attr)
                {
                    case 1:  resist = target.enemyUnitVO.master.resistance_attr1; break;
                    case 2:  resist = target.enemyUnitVO.master.resistance_attr2; break;
                    case 3:  resist = target.enemyUnitVO.master.resistance_attr3; break;
                    case 10: resist = target.enemyUnitVO.master.resistance_attr10; break;
                    case 11: resist = target.enemyUnitVO.master.resistance_attr11; break;
                    case 12: resist = target.enemyUnitVO.master.resistance_attr12; break;
                    case 20: resist = target.enemyUnitVO.master.resistance_attr20; break;
                    case 21: resist = target.enemyUnitVO.master.resistance_attr21; break;
                }
			}

			resist += resistBuff;

			//500以上1,000未満なら耐性あり
			return 500 <= resist && resist < 1000;
		}

		public void Dispose()
		{
			// The emitter is disposed before the units are cleared.
			popNumEmitter.Dispose();
			ClearUnit();
		}
	}
}
