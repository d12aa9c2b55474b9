/*
 * Lets the player choose targets for an active ability. Show stores the caster and the ability,
 * then CreateCursors reads the target kind of the ability's first effect and spawns single-unit,
 * party or whole-side cursors under _cursorParent. A click sends the matching command through the
 * realtime battle proxy, sets the caster's action_inquiry flag, runs the decide callback and hides
 * the manager. Only single-unit cursors are tracked, in a dictionary keyed by unit, which the
 * revive, gush and defeat hooks use to keep an open selection current. A debug path reuses the
 * solo cursors to send invincible, death or recast commands.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using Scenes.ExpeditionMenu.Battle;
using Jalriren.Battle.Unit;
using Jalriren.Util;
using Jalriren.Core;
using Jalriren.VO;
using Jalriren.Constant;

namespace Jalriren.Battle.UI
{
	public class TargetCursorManager : MonoBehaviour
	{
		//--------------------------------------------------------------------------
		// メンバ変数

		private System.Action _onDecide;
		private System.Action _onReturn;
		[SerializeField] Camera _camera;
		[SerializeField] GameObject _soloCursorPrefab;
		[SerializeField] GameObject _partyCursorPrefab;
		[SerializeField] GameObject _allCursorPrefab;
		[SerializeField] RectTransform _cursorParent;
		private PlayerBattleUnitInfo _userInfo;
		private ActiveAbilityMasterVO _abilityMasterVO;
		/// <summary>
		/// The dictionary is null whenever no single-unit cursor exists, and the revive, gush and
		/// defeat hooks return early in that case.
		/// </summary>
		private Dictionary<BattleUnitBase, TargetCursor> _createdSoloCursorDic = null;
		public Dictionary<BattleUnitBase, TargetCursor> createdSoloCursorDic { get { return _createdSoloCursorDic; } }

		// デバッグ用
		private ActiveAbilityEffectMasterVO.CmdType _cmdType;

		/// <summary>
		/// Must run before Show; onCancel is run by Return, and onDecide after a normal target is
		/// chosen.
		/// </summary>
		public void Init(
			Action onCancel, 
			Action onDecide)
		{
			_onDecide = onDecide;
			_onReturn = onCancel;
		}

		public void Show(PlayerBattleUnitInfo userInfo, ActiveAbilityMasterVO abilityMasterVO)
		{
			// CreateCursors reads both the caster and the ability, so they are stored before it is
			// called.
			_userInfo = userInfo;
			_abilityMasterVO = abilityMasterVO;
			CreateCursors();
			this.gameObject.SetActive(true);
		}

		private void CreateCursors()
		{
			var enemyUnitList = App.core.currentBattle.unitManager.enemyBattleUnitList;
			var playerUnitList = App.core.currentBattle.unitManager.playerBattleUnitList;
			// Only the first effect decides targeting, and First throws if the ability has no
			// effects.
			var effect = _abilityMasterVO.effects.First();
			var kind = (ActiveAbilityEffectMasterVO.TargetKinds)effect.target_kind;
			switch (kind)
			{
			case ActiveAbilityEffectMasterVO.TargetKinds.EnemyOne:
				// With the attack-all buff on an eligible effect, a single enemy target widens to
				// one cursor over the whole enemy side.
				if (effect.isAttackAllBuffTarget && _userInfo.hasAttackAll)
				{
					CreateAllCursor(false);
				}
				else
				{
					// Only living enemies with a position above zero get cursors.
					foreach (var enemyUnit in enemyUnitList.Where(a => a.enemyUnitVO.pos > 0 && a.enemyUnitVO.alive)) CreateSoloCursor(enemyUnit);
				}
				break;
			case ActiveAbilityEffectMasterVO.TargetKinds.EnemyParty:
			case ActiveAbilityEffectMasterVO.TargetKinds.EnemyAll:
			case ActiveAbilityEffectMasterVO.TargetKinds.EnemyRandom:
				CreateAllCursor(false);
				break;

			case ActiveAbilityEffectMasterVO.TargetKinds.AllyOne:
				// Single ally targets are limited to living units whose party index matches the
				// caster's.
				var index = PartyVO.GetPartyIndexFor(_userInfo.unit_vo);
				if (effect.isHealAllBuffTarget && _userInfo.hasHealAll)
				{
					CreatePartyCursor();
				}
				else
				{
					foreach (var playerUnit in playerUnitList.Where(a => a.unitVO.alive && index == PartyVO.GetPartyIndexFor(a.unitVO))) CreateSoloCursor(playerUnit);
				}
				break;
			case ActiveAbilityEffectMasterVO.TargetKinds.AllyDead:
				// Dead allies from every party are offered, not only those in the caster's party.
				foreach (var playerUnit in playerUnitList.Where(a => !a.unitVO.alive)) CreateSoloCursor(playerUnit);
				break;
			case ActiveAbilityEffectMasterVO.TargetKinds.AllySelf:
				// The caster's own unit is found by battle_index, and FirstOrDefault gives null if
				// no unit matches.
				var opUnit = playerUnitList.FirstOrDefault(a => a.unitVO.battle_index == _userInfo.unit_vo.battle_index);
				CreateSoloCursor(opUnit);
				break;
			case ActiveAbilityEffectMasterVO.TargetKinds.AllyParty:
			case ActiveAbilityEffectMasterVO.TargetKinds.AllyPartyDead:
				CreatePartyCursor();
				break;
			case ActiveAbilityEffectMasterVO.TargetKinds.AllyAll:
			case ActiveAbilityEffectMasterVO.TargetKinds.AllyAllDead:
				CreateAllCursor(true);
				break;
			}
		}

		/// <summary>
		/// The cursor is placed over the unit by converting the unit's world position into
		/// _cursorParent's local space with the same camera. Dictionary.Add throws
		/// ArgumentException if the unit already has a cursor.
		/// </summary>
		private void CreateSoloCursor(BattleUnitBase unit)
		{
			if (_createdSoloCursorDic == null)
			{
				_createdSoloCursorDic = new Dictionary<BattleUnitBase, TargetCursor>();
			}
			var cursorObj = Instantiate(_soloCursorPrefab, _cursorParent).GetComponent<TargetCursor>();
			var localPos = Jalriren.Util.Utils.WorldToRectanglePos(_camera, unit.transform.position, _camera, _cursorParent);
			(cursorObj.transform as RectTransform).anchoredPosition = localPos;
			cursorObj.Initialize(u => OnClickCursor(u), TargetCursor.RANGE_TYPE.SOLO, unit);
			_createdSoloCursorDic.Add(unit, cursorObj);
		}

		private void CreatePartyCursor()
		{
			var cursorObj = Instantiate(_partyCursorPrefab, _cursorParent).GetComponent<TargetCursor>();
			if(App.core.currentBattleVO.partiesNum == 1)
			{
				(cursorObj.transform as RectTransform).anchoredPosition = new Vector2(200, 63);
			}
			else
			{
				(cursorObj.transform as RectTransform).anchoredPosition = new Vector2(200, -32);
			}
			// Party and whole-side cursors pass no unit and are never added to the dictionary;
			// DisposeAllCursors finds them through _cursorParent instead.
			cursorObj.Initialize(u => OnClickCursor(u), TargetCursor.RANGE_TYPE.PT, null);
		}

		private void CreateAllCursor(bool player)
		{
			var cursorObj = Instantiate(_allCursorPrefab, _cursorParent).GetComponent<TargetCursor>();
			if (player)
			{
				(cursorObj.transform as RectTransform).anchoredPosition = new Vector2(200, 096);
			}
			else
			{
				(cursorObj.transform as RectTransform).anchoredPosition = new Vector2(-346, 096);
			}
			cursorObj.Initialize(u => OnClickCursor(u), TargetCursor.RANGE_TYPE.ALL, null);
		}

		//--------------------------------------------------------------------------
		// コールバック

		public void OnClickCursor(BattleUnitBase unit, bool deleteInstance = false)
		{
			SoundManager.Instance.PlaySE(BattleSEAsset.Instance.skillSelect);

			// Unless deleteInstance is true, the clicked solo cursor is moved out of _cursorParent
			// to this object's parent and dropped from the dictionary, so the Hide at the end
			// leaves it alive. With deleteInstance true it stays and is destroyed with the rest.
			if (_createdSoloCursorDic != null && (_createdSoloCursorDic.ContainsKey(unit) && deleteInstance == false))
			{
				_createdSoloCursorDic[unit].transform.SetParent(transform.parent, true);
				_createdSoloCursorDic.Remove(unit);
			}

			// The dispatch mirrors CreateCursors and has to read the ability before Hide clears
			// it. A buffed EnemyOne sends the enemy-all command, and ally single targets under the
			// heal-all buff send the party-all command.
			var effect = _abilityMasterVO.effects.First();
			ActiveAbilityEffectMasterVO.TargetKinds targetKind = (ActiveAbilityEffectMasterVO.TargetKinds)effect.target_kind;
			switch (targetKind)
			{
			case ActiveAbilityEffectMasterVO.TargetKinds.EnemyOne:
				if (effect.isAttackAllBuffTarget && _userInfo.hasAttackAll)
				{
					App.proxy.realtimeBattleProxy.BattleAbilityEnemyAllCommandCmd(_userInfo.unit_vo, _abilityMasterVO.code);
				}
				else
				{
					// On the unbuffed EnemyOne path only enemy solo cursors were created, so unit
					// is an EnemyBattleUnit here.
					App.proxy.realtimeBattleProxy.BattleAbilityEnemyOneCommandCmd(_userInfo.unit_vo, (unit as EnemyBattleUnit).enemyUnitVO, _abilityMasterVO.code);
				}
				break;
			case ActiveAbilityEffectMasterVO.TargetKinds.EnemyParty:
			case ActiveAbilityEffectMasterVO.TargetKinds.EnemyAll:
			case ActiveAbilityEffectMasterVO.TargetKinds.EnemyRandom:
				App.proxy.realtimeBattleProxy.BattleAbilityEnemyAllCommandCmd(_userInfo.unit_vo, _abilityMasterVO.code);
				break;

			case ActiveAbilityEffectMasterVO.TargetKinds.AllyOne:
			case ActiveAbilityEffectMasterVO.TargetKinds.AllySelf:
			case ActiveAbilityEffectMasterVO.TargetKinds.AllyDead:
				// AllySelf and AllyDead share this check, so under the heal-all buff they also
				// send the party-all command, although their cursors were single-unit ones.
				if (effect.isHealAllBuffTarget && _userInfo.hasHealAll)
				{
					App.proxy.realtimeBattleProxy.BattleAbilityPartyAllCommandCmd(_userInfo.unit_vo, _abilityMasterVO.code);
				}
				else
				{
					App.proxy.realtimeBattleProxy.BattleAbilityOneCommandCmd(_userInfo.unit_vo, (unit as PlayerBattleUnit).unitVO, _abilityMasterVO.code);
				}
				break;
			case ActiveAbilityEffectMasterVO.TargetKinds.AllyParty:
			case ActiveAbilityEffectMasterVO.TargetKinds.AllyPartyDead:

				App.proxy.realtimeBattleProxy.BattleAbilityPartyAllCommandCmd(_userInfo.unit_vo, _abilityMasterVO.code);
				break;
			case ActiveAbilityEffectMasterVO.TargetKinds.AllyAll:
			case ActiveAbilityEffectMasterVO.TargetKinds.AllyAllDead:
				App.proxy.realtimeBattleProxy.BattleAbilityPlayerAllCommandCmd(_userInfo.unit_vo, _abilityMasterVO.code);
				break;
			}
			// The flag is set before onDecide runs, and Hide comes last, clearing the caster, the
			// ability and the remaining cursors.
			_userInfo.unit_vo.action_inquiry = true;
			if (_onDecide != null) _onDecide();
			this.Hide();
		}

		public void OnReraise(BattleUnitBase unit)
		{
			// A revived or newly added unit gets a cursor only while solo cursors are showing, only
			// once, and only if it is on the side the ability targets.
			if (_createdSoloCursorDic == null){ return; }
			if (_createdSoloCursorDic.ContainsKey(unit)){ return; }
			// Without an ability, as on the debug path, any unit gets a cursor. Otherwise
			// enemy-side kinds accept only enemy units and all other kinds accept only player
			// units.
			if (_abilityMasterVO != null)
			{
				var targetKind = (ActiveAbilityEffectMasterVO.TargetKinds)_abilityMasterVO.effects.First().target_kind;
				var wantEnemy = targetKind == ActiveAbilityEffectMasterVO.TargetKinds.EnemyOne
					|| targetKind == ActiveAbilityEffectMasterVO.TargetKinds.EnemyParty
					|| targetKind == ActiveAbilityEffectMasterVO.TargetKinds.EnemyAll
					|| targetKind == ActiveAbilityEffectMasterVO.TargetKinds.EnemyRandom;
				if (wantEnemy ? !(unit is EnemyBattleUnit) : !(unit is PlayerBattleUnit)){ return; }
			}
			CreateSoloCursor(unit);
		}

		/// <summary>
		/// Unlike OnReraise there is no side check and no duplicate check; the unit gets a cursor
		/// whenever single-unit cursors are showing.
		/// </summary>
		public void OnGush(BattleUnitBase unit)
		{
			if (_createdSoloCursorDic == null){ return; }
			CreateSoloCursor(unit);
		}

		/// <summary>
		/// All cursors are rebuilt when the heal-all buff starts or ends on the current caster,
		/// switching a single-ally choice to a party cursor or back. Other casters, and effects
		/// without the heal-all flag, are ignored.
		/// </summary>
		public void OnStartOrEndBuffHealAll(PlayerBattleUnitInfo userInfo)
		{
			if (_userInfo != userInfo) { return; }
			var effect = _abilityMasterVO.effects.First();
			if (!effect.isHealAllBuffTarget){ return; }
			DisposeAllCursors();
			CreateCursors();
		}

		/// <summary>
		/// The same rebuild for the attack-all buff switches between per-enemy cursors and one
		/// whole-side cursor.
		/// </summary>
		public void OnStartOrEndBuffAttackAll(PlayerBattleUnitInfo userInfo)
		{
			if (_userInfo != userInfo) { return; }
			var effect = _abilityMasterVO.effects.First();
			if (!effect.isAttackAllBuffTarget){ return; }
			DisposeAllCursors();
			CreateCursors();
		}

		/// <summary>
		/// A defeated unit's cursor is destroyed and untracked, and units without a cursor are
		/// ignored.
		/// </summary>
		public void OnDefeat(BattleUnitBase unit)
		{
			if (_createdSoloCursorDic == null){ return; }
			if (_createdSoloCursorDic.ContainsKey(unit))
			{
				_createdSoloCursorDic[unit].Dispose();
				_createdSoloCursorDic.Remove(unit);
			}
		}

		/// <summary>
		/// On the cancel path the cancel callback runs first, then Hide clears everything.
		/// </summary>
		public void Return()
		{
			if (_onReturn != null) _onReturn();
			this.Hide();
		}

		/// <summary>
		/// Hide also runs at the end of every click path; afterwards the manager holds no caster,
		/// ability or cursors until the next Show.
		/// </summary>
		public void Hide()
		{
			_userInfo = null;
			_abilityMasterVO = null;
			DisposeAllCursors();
			this.gameObject.SetActive(false);
		}

		/// <summary>
		/// 生成したカーソルをすべて破棄し、リストをクリアします。
		/// </summary>
		private void DisposeAllCursors()
		{
			// Clearing the dictionary only drops references. Setting it to null turns the revive,
			// gush and defeat hooks into no-ops until new solo cursors are made.
			if (_createdSoloCursorDic != null)
			{
				_createdSoloCursorDic.Clear();
				_createdSoloCursorDic = null;
			}
			// Destruction walks every child of _cursorParent, which covers party and whole-side
			// cursors too, and each child is expected to carry a TargetCursor.
			foreach (RectTransform rectTransform in _cursorParent)
			{
				var cursor = rectTransform.GetComponent<TargetCursor>();
				cursor.Dispose();
			}
		}

		/// <summary>
		/// The debug variant offers living enemies with a position above zero, except for Recast,
		/// and living allies from every party, using the same solo cursor bookkeeping as normal
		/// targeting.
		/// </summary>
		public void CreateDebugCursors(PlayerBattleUnitInfo userInfo, ActiveAbilityEffectMasterVO.CmdType cmdType)
		{
			_userInfo = userInfo;
			_cmdType = cmdType;

			var enemyUnitList = App.core.currentBattle.unitManager.enemyBattleUnitList;
			var playerUnitList = App.core.currentBattle.unitManager.playerBattleUnitList;
			if (_cmdType != ActiveAbilityEffectMasterVO.CmdType.Recast)
			{
				foreach (var enemyUnit in enemyUnitList.Where(a => a.enemyUnitVO.pos > 0 && a.enemyUnitVO.alive)) CreateDebugSoloCursor(enemyUnit);
			}
			foreach (var playerUnit in playerUnitList.Where(a => a.unitVO.alive)) CreateDebugSoloCursor(playerUnit);

			this.gameObject.SetActive(true);
		}

		private void CreateDebugSoloCursor(BattleUnitBase unit)
		{
			if (_createdSoloCursorDic == null)
			{
				_createdSoloCursorDic = new Dictionary<BattleUnitBase, TargetCursor>();
			}
			var cursorObj = Instantiate(_soloCursorPrefab, _cursorParent).GetComponent<TargetCursor>();
			var localPos = Jalriren.Util.Utils.WorldToRectanglePos(_camera, unit.transform.position, _camera, _cursorParent);
			(cursorObj.transform as RectTransform).anchoredPosition = localPos;
			cursorObj.Initialize(u => OnClickDebugCursor(u), TargetCursor.RANGE_TYPE.SOLO, unit);
			// The decide callback is cleared, so neither this debug pick nor any later pick runs
			// it until Init sets one again.
			_onDecide = null;
			_createdSoloCursorDic.Add(unit, cursorObj);
		}

		private void OnClickDebugCursor(BattleUnitBase unit)
		{
			if (_createdSoloCursorDic != null && _createdSoloCursorDic.ContainsKey(unit))
			{
				_createdSoloCursorDic[unit].transform.SetParent(transform.parent, true);
				_createdSoloCursorDic.Remove(unit);
			}
			var enemyUnit = unit as EnemyBattleUnit;
			var playerUnit = unit as PlayerBattleUnit;
			var isEnemy = enemyUnit != null;
			// A unit that is not an enemy is treated as a player unit, and its battle_index goes
			// to the command.
			var battleIndex = isEnemy ? enemyUnit.enemyUnitVO.battle_index : playerUnit.unitVO.battle_index;

			switch (_cmdType)
			{
			case ActiveAbilityEffectMasterVO.CmdType.Invincible:
				App.proxy.realtimeBattleProxy.InvincibleCmd(isEnemy, battleIndex);
				break;
			case ActiveAbilityEffectMasterVO.CmdType.UnitDeath:
				App.proxy.realtimeBattleProxy.ForceUnitDeathCmd(isEnemy, battleIndex);
				break;
			case ActiveAbilityEffectMasterVO.CmdType.Recast:
				// Recast takes only the index, since its debug cursors were limited to player
				// units.
				App.proxy.realtimeBattleProxy.ForceRecastCmd(battleIndex);
				break;
			}
			// The reset means the next debug session starts from none.
			_cmdType = ActiveAbilityEffectMasterVO.CmdType.none;
			if (_onDecide != null) _onDecide();
			this.Hide();
		}
	}
}
