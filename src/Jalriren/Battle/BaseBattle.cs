/*
 * Runs the client side of a battle as a state machine that advances once per frame. OnEnterFrame
 * moves _mode through loading, unit creation, a full sync with the server, the battle loop and the
 * win, lose or finish states, and returns a ReturnStatus to its caller. Server notifications
 * arrive through public methods, which find the player or enemy unit by unit type and battle index
 * and push the received data into it. Special abilities are queued and played one at a time, with
 * the timer and ATB paused until the queue empties. OnLoadScene must run first, because every
 * frame returns STAY while the manager container is null.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using Jalriren.Sound;
using Jalriren.Battle.BattleInfo;
using Jalriren.Battle.UI;
using Jalriren.Battle.Unit;
using Jalriren.Proxy;
using Jalriren.SceneController;
using Scenes.ExpeditionMenu.Battle;

namespace Jalriren.Battle {

	/// <summary>
	/// _realtimeBattleProxy is not assigned in this class, so the code that builds a battle must
	/// set it before any command or sync-all retry is sent. ExitPross, Action, OnLoadScene,
	/// StartSyncAll and NoResponse are virtual so derived battles can extend them.
	/// </summary>
	public abstract class BaseBattle {
		/// <summary>
		/// One queued special ability: the server action, the player unit that used it, the
		/// resolved target units, its master data, and the callback that applies the hit results
		/// once the effect ends.
		/// </summary>
		public class SpecialActionInfo {
			public ActionInfo actionInfo;
			public PlayerBattleUnit user;
			public List<BattleUnitBase> targets;
			public ActiveAbilityMasterVO specialAbilityMaster;
			public Action actionEffect;
			public SpecialActionInfo(ActionInfo a_actionInfo, PlayerBattleUnit a_user, List<BattleUnitBase> a_targets, ActiveAbilityMasterVO a_specialAbilityMaster, Action a_actionEffect) {
				actionInfo = a_actionInfo;
				user = a_user;
				targets = a_targets;
				specialAbilityMaster = a_specialAbilityMaster;
				actionEffect = a_actionEffect;
			}
		}
		/// <summary>
		/// Polling intervals in milliseconds, compared with differences of Utils.GetTimer in
		/// BATTLE_LOOP. The shorter interval is used only until the first player-id request goes
		/// out.
		/// </summary>
		public const int BATTLE_PLAYERS_POLLING_FIRST_TIME = 2000;
		public const int BATTLE_PLAYERS_POLLING_TIME = 10000;
		/// <summary>
		/// Values of unit_type in the server's unit data; any other value matches no unit here.
		/// </summary>
		private const int UNIT_TYPE_PLAYER = 1;
		private const int UNIT_TYPE_ENEMY = 2;
		/// <summary>
		/// RetrySyncAll counts this many frames in SYNC_ALL_WAIT before each resend or failure
		/// check.
		/// </summary>
		private const int SYNC_ALL_RETRY_FRAME = 150;
		/// <summary>
		/// Holds the time of the last player-id request; it starts at 0, so the first check
		/// compares the current timer against 0.
		/// </summary>
		int battle_players_polling_timer;
		bool battle_players_polling_first_time = true;
		//---------------------
		// 変数
		//---------------------

		// スタート
		private bool _startPross = false;

		// 全更新
		private bool _syncAllPross = false;
		/// <summary>
		/// Counts expired retry windows. Windows 1 to 3 resend the sync-all command and window 4
		/// fails the join, so failure comes 600 frames after the counters were reset.
		/// </summary>
		private int _syncAllRetry = 0;
		private int _syncAllRetryFrameNum = 0;

		// 戦闘終了
		protected bool _battleFinished = false;
		/// <summary>
		/// Set by BattleResult, then read in LOAD_RESULT_WAIT to pick WON or LOSE and copied into
		/// the result VO by BattleProxyFinishCallback.
		/// </summary>
		private bool _won = false;
		/// <summary>
		/// Cleared when LOAD_RESULT calls the battle proxy's Finish and set by
		/// BattleProxyFinishCallback; LOAD_RESULT_WAIT waits on it.
		/// </summary>
		private bool _battleProxyFinish;

		// サーバ戦闘終了
		private bool _battleServerFinished = false;

		// **************************
		// フレンドのサポート要請用
		// **************************
		private Action _sortieCmdAcceptCallback;
		/// <summary>
		/// Both sortie callbacks are held only until SortieCmdResponse calls one of them, after
		/// which both are cleared.
		/// </summary>
		private Action _sortieCmdRjectCallback;

		// プロキシ
		protected RealtimeBattleProxy _realtimeBattleProxy;

		//ゲームサーバとクライアントの時間のズレ
		double _unixTimeOffset;
		/// <summary>
		/// Client UNIX time minus the server's, fixed by the first SyncUnixTimOffset call that
		/// finds it still zero.
		/// </summary>
		public  double unixTimeOffset { get { return _unixTimeOffset; } }

		// マネージャ
		protected ManagerContainer _managers;
		/// <summary>
		/// Each manager accessor returns null until OnLoadScene has fetched the ManagerContainer.
		/// </summary>
		public BattleUIManager uiManager {
			get { return _managers != null ? _managers.uiManager : null; }
		}
		public BattleUnitManager unitManager {
			get { return _managers != null ? _managers.unitManager : null; }
		}
		public BackgroundField background {
			get { return _managers != null ? _managers.backGround : null; }
		}
		public BattleEffectManager effectManager {
			get { return _managers != null ? _managers.effectManager : null; }
		}
		/// <summary>
		/// Codes of special abilities used by the local player, appended once per use, so repeats
		/// appear more than once; cleared in Dispose.
		/// </summary>
		List<int> _usedLimitAbilityCode = new List<int>();
		public List<int> usedLimitAbilityCode {
			get { return _usedLimitAbilityCode; }
		}
		/// <summary>
		/// FIFO queue of special abilities: index 0 is the one playing, and it is removed only when
		/// its effect finishes.
		/// </summary>
		List<SpecialActionInfo> _stackSpecialActionInfos = new List<SpecialActionInfo>();

		/// <summary>
		/// Seconds spent in the current mode, accumulated from Time.deltaTime in OnEnterFrame and
		/// reset by the _mode setter.
		/// </summary>
		private float _modeTime;
		private bool IsModeTimeOut { get { return _modeTime >= 5f; } }
		private bool IsOverWaitTimeInRaid { get { return _modeTime >= 3f; } }

		// モード切り替え処理
		protected BattleMode __mode;
		/// <summary>
		/// Every assignment logs the mode and restarts _modeTime, even when the same mode is set
		/// again, which also restarts the 5 s and 3 s timeouts.
		/// </summary>
		protected BattleMode _mode {
			get {
				return __mode;
			}
			set {
				Debug.unityLogger.Log("mode = " + value);
				__mode = value;
				_modeTime = 0f;
			}
		}

		/// <summary>
		/// Stored by Initialize and invoked by BattleStart once the full sync has completed.
		/// </summary>
		private Action _onBattleStart; // 演出終わり時に実行する処理

		/// <summary>
		/// Resets the sync, start and finish flags for a new battle. It leaves _battleProxyFinish
		/// and the polling fields as they are.
		/// </summary>
		private void InitStateFlag() {
			_syncAllRetryFrameNum = 0;
			_syncAllRetry = 0;
			_syncAllPross = false;
			_startPross = false;
			_won = false;
			_battleFinished = false;
			_battleServerFinished = false;
		}
        //---------------------
        // 終了前処理
        //---------------------

        public virtual void ExitPross() {
			// Fades out all sound effects over one second; the win, lose, home and exit paths call
			// it before returning their final status.
			SoundManager.Instance.sePlayer.FadeOutAll( 1f );
		}

		//---------------------
		// バフ通知
		//---------------------

		public void BuffNotify(Buff a_info) {

			BattleInfo.Unit actor = a_info.actor;

			// 通知のあったユニットを取得
			int unitType = actor.unit_type;
			// An unknown unit type or index yields null, and the notification is then dropped
			// without a log.
			BattleUnitBase battleUnit = unitManager.GetBattleUnit(unitType,actor.battle_index);

			// 通知を反映
			if (battleUnit != null) {

				// The buff is applied first, then the unit is refreshed from the actor data
				// carried with it.
				battleUnit.BuffNotify(a_info);
				battleUnit.SyncUnit(actor);

				string unit = battleUnit.unitVOBase.name;
				string start = a_info.start ? "開始" : "終了";
				Debug.unityLogger.Log("BUFF: " + unit + "が" + a_info.kindName + start );
			}
		}

		//---------------------
		// 全更新
		//---------------------

		public void SyncAll(List<PlayerDetail> a_info) {

			// Applies a full server snapshot. Null player entries are skipped, every unit list is
			// synced, and only the local player's entry updates the target button and special
			// point gauge.
			foreach (var player in a_info) {

				if ( player == null ) continue;

				// 更新
				if (player.units != null) {
					SyncAllUnits(player.units);
				}

				int player_id = player.player_id;
				// Player id equality with the logged-in player identifies the local player's
				// entry.
				if (player_id == App.core.playerVO.id) {

					// ターゲットボタンを更新
					SetTargetButtonSelect(player.target_index);

				}
				
				
				if ( player.player_id == App.core.playerVO.id ) {
					uiManager.UpdateSpecialPoint((float)player.special_point);
				}
				
			}

			// 必要があるか分からないがユーザ情報も更新
			App.core.currentBattleVO.FromBattleServerSyncAll(a_info);
			// Player positions are laid out after the VO update. _syncAllPross is set next so
			// SYNC_ALL_WAIT can move on, and enemy positions are refreshed last.
			unitManager.SetPositionUnitPlayer();
			
			// 全更新が完了
			_syncAllPross = true;

			// 死んでたらプレイヤーがいるところを隠す
			unitManager.InitPositionUnitEnemy();
		}

		/// <summary>
		/// Unlike SyncUnit, units that are not found are skipped without logging, and enemy
		/// positions are not refreshed per unit.
		/// </summary>
		private void SyncAllUnits(List<BattleInfo.Unit> a_units) {
			foreach (var unit in a_units) {
				int unitType = unit.unit_type;
				int battleIndex = unit.battle_index;
				if (unitType == UNIT_TYPE_PLAYER) {
					PlayerBattleUnit pUnit = unitManager.GetUnitPlayer(battleIndex);
					if (pUnit != null) {
						pUnit.SyncUnit(unit);
					}
				}
				if (unitType == UNIT_TYPE_ENEMY) {
					EnemyBattleUnit eUnit = unitManager.GetUnitEnemy(battleIndex);
					if (eUnit != null) {
						eUnit.SyncUnit(unit);
					}
				}
			}
		}

		//---------------------
		// 更新
		//---------------------

		public void SyncUnit(BattleInfo.Unit a_info) {
			// Syncs a single unit. A missing unit is logged and nothing else changes; otherwise
			// enemy positions are recomputed after every call.
			BattleUnitBase unit = null;

			int unitType = a_info.unit_type;
			int battleIndex = a_info.battle_index;

			if ( unitType == UNIT_TYPE_PLAYER ) {
				unit = unitManager.GetUnitPlayer(battleIndex);
			}
			else if (unitType == UNIT_TYPE_ENEMY) {
				unit = unitManager.GetUnitEnemy(battleIndex);
			}

			if (unit == null) {

				Utils.LogError("[BaseBattle::Syncunit] battleUnit == null, unit_type:" + unitType + " battle_index:" + battleIndex);

				return;
			}

			unit.SyncUnit(a_info);

			unitManager.InitPositionUnitEnemy();
		}

		//---------------------
		// 敵出現
		//---------------------

		public void PopEnemy(BattleInfo.Unit a_info) {
			// Only enemy entries are looked up, so a player-type entry stays null and takes the
			// error path.
			BattleUnitBase unit = null;
			if (a_info.unit_type == UNIT_TYPE_ENEMY) unit = unitManager.GetUnitEnemy(a_info.battle_index);
			if (unit == null) {
				Utils.LogError("[BaseBattle::Pop Enemy]");
				return;
			}

			unit.SyncUnit(a_info);

			unitManager.InitPositionUnitEnemy();
		}

		//---------------------
		// 敵変身
		//---------------------

		public void MutateEnemy(List<BattleInfo.Unit> units) {
			// Syncs every enemy in the mutation list. Enemies whose real_hp is 0 afterwards are
			// hidden for the mutation, and enemy positions are laid out once after the loop.
			EnemyBattleUnit enemyBattleUnit = null;
			foreach (var u in units) {
				if (u.unit_type == UNIT_TYPE_ENEMY) enemyBattleUnit = unitManager.GetUnitEnemy(u.battle_index);
				if (!enemyBattleUnit) continue;
				enemyBattleUnit.SyncUnit(u);
				if (u.real_hp == 0) {
					enemyBattleUnit.HideForMutate();
				}
			}
			unitManager.InitPositionUnitEnemy();
		}

		//---------------------
		// 敵復活
		//---------------------

		public void GushEnemy( BattleInfo.Unit unitInfo ) {
			// Revives an enemy: non-enemy data is ignored, the pop sound plays, the unit is
			// synced, faded in and repositioned, and the UI is told about the revival.
			if (unitInfo.unit_type != UNIT_TYPE_ENEMY) return;
			EnemyBattleUnit enemyBattleUnit = unitManager.GetUnitEnemy(unitInfo.battle_index);
			if (enemyBattleUnit == null) {
				Utils.LogError("[BaseBattle#GushEnemy] EnemyUnit not found!");
				return;
			}
			SoundManager.Instance.PlaySE(BattleSEAsset.Instance.enemyPop);
			enemyBattleUnit.SyncUnit(unitInfo);
			// The object is shown only when the synced enemy has pos above 0, so an enemy with pos
			// 0 or below stays inactive.
			enemyBattleUnit.SetObjectActive((enemyBattleUnit.enemyUnitVO.pos > 0));
			enemyBattleUnit.FadeIn();
			unitManager.InitPositionUnitEnemy();
			uiManager.OnReraise(enemyBattleUnit);
		}

		//---------------------
		// 反撃封印解除
		//---------------------

		public void BreakAbilityBarrier( int battle_index ) {
			// A missing enemy is logged and the barrier stays as it is.
			EnemyBattleUnit enemyBattleUnit = unitManager.GetUnitEnemy(battle_index);
			if (enemyBattleUnit == null) {
				Utils.LogError("[BaseBattle#BreakAbilityBarrier] EnemyUnit not found!");
				return;
			}
			enemyBattleUnit.BreakAbilityBarrier();
		}

		//---------------------
		// アビリティ失敗
		//---------------------
		public void CommandFailed(FailedInfo info) {
			// A rejected command is only logged at INFO level; no unit or UI state changes.
			Utils.Log( string.Format("failed: {0} ,cmd: {1}, msg: {2}", info.actor.battle_index, info.rejected_cmd, info.message ), Utils.LogLevel.INFO );
		}

		//---------------------
		// ターゲット更新
		//---------------------
		public void NextAutoTarget(NextAutoTargetInfo a_info) {
			SetTargetButtonSelect(a_info.target_index);
		}

		/// <summary>
		/// Clears the selection on every enemy, enables the button only for living ones, then
		/// selects the target. An index with no enemy leaves nothing selected.
		/// </summary>
		private void SetTargetButtonSelect(int target_index) {
			foreach (var eUnit in unitManager.enemyBattleUnitList) {
				if (eUnit.enemyUnitVO.alive) eUnit.SetTargetButtonDisable(false);
				else eUnit.SetTargetButtonDisable(true);
				eUnit.SetTargetButtonSelect(false);
			}
			EnemyBattleUnit eUnitNext = unitManager.GetUnitEnemy(target_index);
			if (eUnitNext != null) eUnitNext.SetTargetButtonSelect(true);
		}

		public void PrepareStance(StancePrepareInfo a_info) {
			// PrepareStance and PreventStance ignore notifications for enemies that cannot be
			// found.
			EnemyBattleUnit enemyUnit = unitManager.GetUnitEnemy(a_info.battle_index);
			if (enemyUnit == null) {
				return;
			}
			enemyUnit.PrepareStance(a_info);
		}

		public void PreventStance(StancePreventInfo a_info) {
			EnemyBattleUnit enemyUnit = unitManager.GetUnitEnemy(a_info.battle_index);
			if (enemyUnit == null) {
				return;
			}
			enemyUnit.PreventStance(a_info);
		}

		//---------------------
		// チャージアビリティ
		//---------------------

		public virtual void Action(ActionInfo a_info) {
			// Returns early when the managers, the actor or its unit are missing. The actor is
			// synced immediately, while target updates are put into a closure that runs only when
			// the animation or special effect reaches the hit.
			BattleInfo.Unit actor = a_info.actor;

			if (uiManager == null || unitManager == null) return;

			// アビリティを使用するユニットを確定
			if (actor == null) {
				Debug.unityLogger.LogError("Error", "BaseBattle.Action actor == null");
				return;
			}
			// 通知のあったユニットを取得
			int unitType = actor.unit_type;
			BattleUnitBase actorUnit = unitManager.GetBattleUnit(unitType, actor.battle_index);
			if (actorUnit == null) {
				Debug.unityLogger.LogWarning("Warning", "BaseBattle.Action actorUnit == null, unit_type:" + actor.unit_type + "battle_index:" + actor.battle_index);
				return;
			}

			// アビリティを使用するユニットを更新
			actorUnit.SyncUnit(actor);

			ActiveAbilityMasterVO actionAbilityMaster;
			// An action code missing from the master dictionary leaves the master null, and the
			// action is then played as a normal one.
			MasterVO.Instance.ActiveAbilityMasterDic.TryGetValue(a_info.action.code, out actionAbilityMaster);

			// Runs after the visual action. Each target is synced, its buffs are checked and its
			// attack-wait flag is cleared, so HP changes appear when the hit lands rather than
			// when the notification arrives.
			Action ActionAfterEffect = () => {

				// ターゲットとなるユニットを確定
				foreach (var ta in a_info.targets) {

					// 通知のあったユニットを取得
					int u_type = ta.unit_type;
					BattleUnitBase targetUnit = unitManager.GetBattleUnit(u_type, ta.battle_index);
					if (targetUnit == null) {
						Debug.unityLogger.LogWarning("Warning", "BaseBattle.Action targetUnit == null, unit_type:" + ta.unit_type + "battle_index:" + ta.battle_index);
						continue;
					}

					// ユニット更新
					if (actorUnit is PlayerBattleUnit && !MasterVO.Instance.ActiveAbilityLevelMasterDic.ContainsKey(a_info.action.code)) {
						SEData attackSE = BattleSEAsset.Instance.GetNormalAttackSE((actorUnit as PlayerBattleUnit).info.unit_vo.unitMaster.kind);
						SoundManager.Instance.PlaySE(attackSE);
					}
					targetUnit.SyncUnit(ta);
					targetUnit.BuffCheck();
					targetUnit.SetAttackWaitCount(false);
				}
			};

			// Marks every resolved target as waiting for an attack; ActionAfterEffect clears the
			// mark, so both loops must resolve the same targets.
			foreach (var tUnitInfo in a_info.targets) {
				BattleUnitBase targetUnit = unitManager.GetBattleUnit(tUnitInfo.unit_type, tUnitInfo.battle_index);
				if (targetUnit == null) {
					Debug.unityLogger.LogWarning("Warning", "BaseBattle.Action targetUnit == null, unit_type:" + tUnitInfo.unit_type + "battle_index:" + tUnitInfo.battle_index);
					continue;
				}
				targetUnit.SetAttackWaitCount(true);
			}

			// アビリティ実行
			if (actionAbilityMaster != null && actionAbilityMaster.special) {
				OnUseSpecialSkill(actorUnit as PlayerBattleUnit, actionAbilityMaster);
				// Targets that cannot be resolved remain in the list as null entries.
				var targetList = a_info.targets.Select(a => unitManager.GetBattleUnit(a.unit_type, a.battle_index)).ToList();
				SpecialActionInfo specialActionInfo = new SpecialActionInfo(a_info, actorUnit as PlayerBattleUnit, targetList, actionAbilityMaster,ActionAfterEffect);
				_stackSpecialActionInfos.Add(specialActionInfo);
				if (_stackSpecialActionInfos.Count <= 1) StartSpecialSkill();
			}
			else {
				actorUnit.Action(a_info, ActionAfterEffect);
			}
		}
		/// <summary>
		/// Effect path of the special ability being loaded; DisposeWaitLoadSpecialSkillEnumerator
		/// resets it to empty.
		/// </summary>
		string _loadingSpecialSkillAssetName = string.Empty;

		/// <summary>
		/// Plays the head of the queue: it pauses the battle timer and both ATB gauges, starts
		/// loading the effect bundle, and plays the cut-in, after which a coroutine waits for the
		/// asset.
		/// </summary>
		public void StartSpecialSkill() {
			if (_stackSpecialActionInfos.Count == 0) return;
			SpecialActionInfo specialActionInfo = _stackSpecialActionInfos[0];
			App.core.currentBattle.uiManager.PauseBattleTimer();
			uiManager.SetStopAbilityATB(true);
			unitManager.SetStopATB(true);
			// Dequeues the finished entry, shows the user's effects and applies the hit results.
			// It then either starts the next queued entry or, when the queue is empty, resumes
			// timer and ATB; only the battle owner reports the finish to the server.
			Action onFinishSpecial = () => {
				_stackSpecialActionInfos.RemoveAt(0);

				specialActionInfo.user.ShowSpecialSkillEffects(specialActionInfo.actionInfo);
				specialActionInfo.actionEffect();

				if (_stackSpecialActionInfos.Count > 0) {
					StartSpecialSkill();
				}
				else {
					if (App.core.currentBattleVO.IsOwner) _realtimeBattleProxy.FinishSpecialAbilityCmd();
					uiManager.SetStopAbilityATB(false);
					unitManager.SetStopATB(false);
					App.core.currentBattle.uiManager.PlayBattleTimer();
				}
			};
			// Any previous wait is cancelled before the new asset name is stored, because disposal
			// clears the name.
			DisposeWaitLoadSpecialSkillEnumerator();
			_loadingSpecialSkillAssetName = specialActionInfo.specialAbilityMaster.effect_path;
			// No completion callback is passed; the coroutine polls GetAsset each frame instead,
			// so loading overlaps with the cut-in.
			BattleAssets.Instance.LoadAssetBundleAsync(_loadingSpecialSkillAssetName, null);
			uiManager.PlayLimitBreakCutIn(specialActionInfo.user, specialActionInfo.specialAbilityMaster.name, () => {
				// The enumerator is stored before StartCoroutine so
				// DisposeWaitLoadSpecialSkillEnumerator can stop it later.
				_waitloadSpecialSkillEnumerator = WaitLoadSpecialEffectOperation(specialActionInfo.actionInfo, specialActionInfo.user, specialActionInfo.targets, onFinishSpecial);
				App.Instance.StartCoroutine(_waitloadSpecialSkillEnumerator);
			});
		}

		/// <summary>
		/// Waits, one frame per check, until the effect asset can be fetched. It then plays the
		/// user's special action, fades the uninvolved units, and plays the effect; the effect's
		/// callback restores the units and calls onFinishSpecialSkill.
		/// </summary>
		private IEnumerator WaitLoadSpecialEffectOperation(ActionInfo a_info, PlayerBattleUnit user, List<BattleUnitBase> targets, Action onFinishSpecialSkill) {
			if (string.IsNullOrEmpty(_loadingSpecialSkillAssetName)) {
				DisposeWaitLoadSpecialSkillEnumerator();
			}
			while (BattleAssets.Instance.GetAsset<GameObject>(_loadingSpecialSkillAssetName) == null) {
				if (string.IsNullOrEmpty(_loadingSpecialSkillAssetName)) {
					DisposeWaitLoadSpecialSkillEnumerator();
				}
				yield return null;
			}
			// Action queues an entry only after finding this code in the same dictionary, so the
			// indexer lookup is expected to succeed.
			ActiveAbilityMasterVO abilityMaster = MasterVO.Instance.ActiveAbilityMasterDic[a_info.action.code];
			user.SpecialAction(a_info);
			unitManager.FadeUnrelatedSpecialSkillUnit(abilityMaster, user, targets, true);
			effectManager.PlaySpecialSkillEffect(BattleAssets.Instance.GetAsset<GameObject>(_loadingSpecialSkillAssetName), abilityMaster.effect, () => {
				uiManager.HideLimitBreakName();
				unitManager.FadeUnrelatedSpecialSkillUnit(abilityMaster, user, targets, false);
				onFinishSpecialSkill();
			});
			// Clears the name and the stored handle once the effect has started; the rest is
			// driven by the effect callback.
			DisposeWaitLoadSpecialSkillEnumerator();
		}

		IEnumerator _waitloadSpecialSkillEnumerator;
		/// <summary>
		/// Clears the pending asset name first, then stops and forgets the stored coroutine if
		/// there is one.
		/// </summary>
		void DisposeWaitLoadSpecialSkillEnumerator() {
			_loadingSpecialSkillAssetName = string.Empty;
			if (_waitloadSpecialSkillEnumerator != null) {
				Jalriren.Core.App.Instance.StopCoroutine(_waitloadSpecialSkillEnumerator);
				_waitloadSpecialSkillEnumerator = null;
			}
		}

		/// <summary>
		/// Only the local player's specials are recorded and reported to the UI.
		/// </summary>
		void OnUseSpecialSkill(PlayerBattleUnit user, ActiveAbilityMasterVO abilityMaster) {
			if (user.unitVO.player_id == App.core.playerVO.id) {
				_usedLimitAbilityCode.Add(abilityMaster.code);
				uiManager.OnUseSpecialSkill();
			}
		}
		//---------------------
		// 全更新再送
		//---------------------

		private void RetrySyncAll() {
			// 全更新リトライ
			_syncAllRetryFrameNum++;
			// Example: each 150 frames in SYNC_ALL_WAIT increments _syncAllRetry. Counts 1 to 3
			// resend BattleSyncAllCmd, and count 4 switches to JOIN_FAILD.
			if (_syncAllRetryFrameNum >= SYNC_ALL_RETRY_FRAME) {
				_syncAllRetryFrameNum = 0;
				_syncAllRetry++;
				if (_syncAllRetry >= 4) {
					_mode = BattleMode.JOIN_FAILD;
				} else {
					_realtimeBattleProxy.BattleSyncAllCmd();
				}
			}
		}

		//---------------------
		// 戦闘結果
		//---------------------
		public void StartLoadResult() {
			// Skips the finish states and goes straight to sending the result request on the next
			// frame.
			_mode = BaseBattle.BattleMode.LOAD_RESULT;
		}

		public bool IsBattleServerFinished {
			get { return _battleServerFinished; }
		}

		/// <summary>
		/// Restores normal time scale, records the outcome, selects the win or lose wait mode and
		/// marks the server battle as finished.
		/// </summary>
		public void BattleResult(bool isWon) {

			Time.timeScale = BattleSpeed.normal;
			if (isWon) {
				// 勝利
				_won = true;

				// 勝利のモードへ
				_mode = BaseBattle.BattleMode.WON_UNIT_START_WAIT;

			}
			else {
				// 敗北
				_won = false;

				// 負けモードへ
				_mode = BaseBattle.BattleMode.LOST_UNIT_WAIT;

			}

			// サーバで戦闘が終わった
			_battleServerFinished = true;
		}

		//---------------------
		// プレイヤー更新
		//---------------------

		public void ChangeMode( List<PlayerDetail> players ) {
			// Updates the battle VO from every player first and disables action inquiry. Player
			// positions are then laid out before each player's units are synced.
			foreach (var player in players) App.core.currentBattleVO.FromBattleServerPlayer(player);
			BattlePartyVO.DisableActionInquiry();
			unitManager.SetPositionUnitPlayer();
			// ユニットを画面に配置する
			foreach (var player in players) {
				List<BattleInfo.Unit> units = player.units;
				foreach (var uInfo in units) {
					PlayerBattleUnit playerBattleUnit = unitManager.GetUnitPlayer(uInfo.battle_index);
					if (playerBattleUnit != null) {
						playerBattleUnit.SyncUnit(uInfo);
					}
				}
			}
		}

		//---------------------
		// HP Hot
		//---------------------

		public void HpHot(HotDotInfo a_info) {
			// HpHot, MpHot, HpBurst and Dot pass the notification directly to the unit manager.
			unitManager.HpHot(a_info);
		}

		//---------------------
		// Mp Hot
		//---------------------

		public void MpHot(HotDotInfo a_info) {
			unitManager.MpHot(a_info);
		}

		public void HpBurst(HpBurstInfo a_info) {
			unitManager.HpBurst(a_info);
		}


		//---------------------
		// Dot
		//---------------------

		public void Dot(HotDotInfo a_info) {
			unitManager.Dot(a_info);
		}

		//---------------------
		// 勝利時のサウンド再生
		//---------------------
		void FadeOutBGM() {
			// Fades out the current battle BGM over 2 seconds; called when result loading starts
			// and when going home.
			BGMPlayer player = SoundManager.Instance.bgmPlayer;
			player.FadeOut(App.core.currentBattleVO.bgm_path,2f);
		}

		void PlayWinSound() {
			SoundManager.Instance.LoadAndPlayBGM("bgm_battle_win01");
		}

		void MusicResultLose() {

		}

		//--------------
		// バトル開始BGMの再生
		//--------------
		protected void PlayBattleStartSound() {

			// Starts the battle BGM. When a start voice is configured, its asset is fetched from
			// the loaded battle assets and played as a voice.
			SoundManager.Instance.LoadAndPlayBGM(App.core.currentBattleVO.bgm_path);

			// BGM起動時ボイス
			if (BattleAssets.Instance.startVoice != null) {

				GameObject voice = BattleAssets.Instance.GetAsset<GameObject>(BattleAssets.Instance.startVoice.voice_path);
				SoundManager.Instance.PlayVoice(voice.GetComponent<VoiceData>());
			}
		}

		//---------------------
		// マネージャ参照確定
		//---------------------
		protected virtual void OnLoadScene( Jalriren.SceneController.SceneControllerBase battleScene ) {
			// Stores the scene's manager container and enters LOAD_ASSET_BUNDLE_WAIT, which does
			// nothing in OnEnterFrame, so another call has to change the mode.
			battleScene.ClearEventOnEnterComplete();
			_managers = battleScene.GetComponent<ManagerContainer>();
			_mode = BattleMode.LOAD_ASSET_BUNDLE_WAIT;
		}

		/// <summary>カメラのサイズを拡張スケールに応じて調整</summary>
		private void FixWorldCameraSize() {
			// バトル画面のスケールを変更したときの対応
			var c = _managers.FindDeep("ScalerCanvas", false);
			// rate is screen height over the scaler canvas height. Example: a canvas twice the
			// screen height gives rate 0.5, and the camera scale becomes 2.
			float rate = GameInfoVO.SCREEN_HEIGHT / (c.transform as RectTransform).sizeDelta.y;
			effectManager.InitCameraScale((1f / rate) );
		}

		//---------------------
		// 初期化
		//---------------------
		public void Initialize( Action onBattleStart ) {

			// Needs the managers from OnLoadScene. It sets CREATE_UNIT_WAIT, scales the camera,
			// resets flags and starts unit creation, which OnEnterFrame then waits on.
			_onBattleStart = onBattleStart;

			// モード切り替え
			_mode = BattleMode.CREATE_UNIT_WAIT;

			FixWorldCameraSize();
			InitStateFlag();

			unitManager.CreateUnit();
			uiManager.Initialize();
		}

		/// <summary>
		/// Builds the stage intro from the battle's background asset and hands the resulting object
		/// to the background field.
		/// </summary>
		void StartStageIntro() {
			string bgpath = App.core.currentBattleVO.bgPath;
			GameObject bgAsset = BattleAssets.Instance.GetAsset<GameObject>(bgpath);
			GameObject bg = uiManager.CreateStageIntroAndEffect(bgAsset);
			background.Init(bg);
		}

		/// <summary>
		/// Clears the completion flag so SYNC_ALL_WAIT waits for a fresh SyncAll; overrides can add
		/// the request itself.
		/// </summary>
		protected virtual void StartSyncAll() {
			_syncAllPross = false;
		}

		/// <summary>
		/// Runs after the full sync: stage intro, hiding the loading screen, then the caller's
		/// start callback.
		/// </summary>
		private void BattleStart() {
			StartStageIntro();
			uiManager.HideLoading();
			if (_onBattleStart != null) _onBattleStart();
		}

		/// <summary>
		/// Called once per frame. It returns STAY while the battle continues, CANNOT_PAUSE during
		/// the win-start and lose unit waits, and WON or LOSE when the battle is over.
		/// </summary>
		public ReturnStatus OnEnterFrame() {
			_modeTime += Time.deltaTime;
			if (_managers == null) return ReturnStatus.STAY;
			switch (_mode) {
				//-----------------
				// アセットぶんどりのみ
				//-----------------
				case BattleMode.LOAD_SCENE_WAIT:
				// 初期化のみ
				break;
			//-----------------
			// アセットぶんどりのみ
			//-----------------
			case BattleMode.LOAD_ASSET_BUNDLE_WAIT:

				// 初期化のみ
				break;

			// The owner or a restarted raid proceeds at once, a joiner proceeds once the raid has
			// started, and otherwise the join fails after 30000 ms.
			case BattleMode.WAIT_BATTLE_START:
				if (
					App.core.currentBattleVO.owner_id == App.core.playerVO.id
					|| App.core.currentRaidBattle.isBattleRestarted
					) {
					// 攻略主の場合、リブートの場合
					_mode = BattleMode.CREATE_UNIT_WAIT;
				} else if (App.core.currentRaidBattle.isBattleStarted) {
					// 非攻略主の場合
					App.core.currentRaidBattle.StartBattleJoin();
					_mode = BattleMode.CREATE_UNIT_WAIT;
				} else if (Utils.GetTimer() - App.core.currentRaidBattle.waitingBattleStartCmdTime > 30000) {
					// 30秒たっても戦闘が始まらない＝攻略主がバトルに参加していない
					_mode = BattleMode.JOIN_FAILD;
				}
				break;
			//-----------------
			// ユニット生成待ち
			//-----------------
			case BattleMode.CREATE_UNIT_WAIT:
					// Waits until the unit manager reports that unit creation is done before
					// requesting the full sync.
					if (unitManager.IsCreatedUnit()) {
						StartSyncAll();
						_mode = BattleMode.SYNC_ALL_WAIT;
					}
				break;

			//-----------------
			// バトル全更新待ち
			//-----------------
			case BattleMode.SYNC_ALL_WAIT:

					// Only raids retry the full sync; other battle types wait for it without
					// limit.
					if (App.core.currentBattleVO.battleType == BattleVO.BattleType.RAID) {
						RetrySyncAll();
					}

					if (_syncAllPross) {
						// The start command goes to the server only from the owner or when there
						// is no raid, and _startPross keeps it from being sent twice.
						bool hasOwner = App.core.currentBattleVO.owner_id == App.core.playerVO.id || App.core.currentRaidBattle == null;
						if (hasOwner && !_startPross) {
							_realtimeBattleProxy.BattleStartCmd();
							_startPross = true;
						}

						_mode = BattleMode.BATTLE_LOOP;
						BattleStart();
					}
				break;

			//-----------------
			// バトルループ
			//-----------------
			case BattleMode.BATTLE_LOOP:
					// NoResponse is false here, so base battles always loop; overrides can move to
					// ERROR_WAIT.
					if (NoResponse()) {
						// 戦闘終了が来なかった場合の処理
						_mode = BattleMode.ERROR_WAIT;

					} else {

						// 更新処理

						// 通常のループ
						BattleLoop();
						int now = Utils.GetTimer();
						// After the first send the interval becomes 10000 ms, so the player-id
						// request is repeated at that period while BATTLE_LOOP lasts.
						int polling_time = battle_players_polling_first_time ? BATTLE_PLAYERS_POLLING_FIRST_TIME : BATTLE_PLAYERS_POLLING_TIME;
						if (now - battle_players_polling_timer > polling_time) {
							battle_players_polling_first_time = false;
							battle_players_polling_timer = now;
							_realtimeBattleProxy.BattlePlayerIdsCmd();
						}
					}
				break;

			// Each frame asks units to prepare their finish; when all are done or 5 s have passed,
			// the win BGM plays and every player unit plays its win.
			case BattleMode.WON_UNIT_START_WAIT:
				BattleLoop();
				unitManager.PrepareUnitFinish();
				if (unitManager.AllUnitFinish() || IsModeTimeOut) {
					PlayWinSound();
					unitManager.playerBattleUnitList.ForEach(player => player.Won());
					_mode = BattleMode.WON_UNIT_WAIT;
				}
				return ReturnStatus.CANNOT_PAUSE;

			//-----------------
			// 勝利待ち
			//-----------------
			case BattleMode.WON_UNIT_WAIT:

				// 通常のループ
				BattleLoop();

				// 敵全員が死亡ホーションが終わったら
				if (unitManager.AllUnitFinish() || IsModeTimeOut) {

					// 次のモードへ
					if (this is RaidBattle) {
						// Raids also need 3 s in this mode. Example: if all units finish after 1
						// s, FINISH is entered only once _modeTime reaches 3.
						if (IsOverWaitTimeInRaid) {
							// 襲撃では、終了フレームを受けとるまで少しウェイトを入れる
							_mode = BattleMode.FINISH;
						}
					} else {
						_mode = BattleMode.FINISH;
					}
				}

				break;

			//-----------------
			// 勝利ループ
			//-----------------
			case BattleMode.WON_LOOP:
				BattleLoop();
						
				break;
			//-----------------
			// 負け待ち
			//-----------------
			case BattleMode.LOST_UNIT_WAIT:

				// 通常のループ
				BattleLoop();

				// 敵全員が死亡ホーションが終わったら
				if (unitManager.AllUnitFinish() || IsModeTimeOut) {
					// Moves to LOST after all unit finishes or 5 s, and LOST then goes straight on
					// to LOAD_RESULT.
					_mode = BattleMode.LOST;
				}
				return ReturnStatus.CANNOT_PAUSE;


			//-----------------
			// 負け
			//-----------------
			case BattleMode.LOST:
					// 負け音楽
					MusicResultLose();

					// リザルトロード画面へ
					_mode = BattleMode.LOAD_RESULT;
				break;
			//-----------------
			// 負けループ
			//-----------------
			case BattleMode.LOST_LOOP:

				BattleLoop();
						
				break;

			//-----------------
			// 終了
			//-----------------
			case BattleMode.FINISH:

				BattleLoop();

				// 終了クリア待ち
				_mode = BattleMode.FINISH_LOOP;

				break;

			//-----------------
			// 終了クリア待ち
			//-----------------
			case BattleMode.FINISH_LOOP:
				BattleLoop();

				// Waits for BattleFinished to be called before loading the result.
				if (_battleFinished) {

					// リザルトロード
					_mode = BattleMode.LOAD_RESULT;
				}
				break;
			//-----------------
			// リザルトロード
			//-----------------
			case BattleMode.LOAD_RESULT:

					// Sends the result request once, because the mode changes in the same frame,
					// and starts the BGM fade.
					BattleLoop();

					// 次の状態へ
					_mode = BattleMode.LOAD_RESULT_WAIT;

					// 戦闘結果通知
					_battleProxyFinish = false;
					App.proxy.battleProxy.Finish(BattleProxyFinishCallback);

					// リザルトのBGMへ移行
					FadeOutBGM();

				break;

			//-----------------
			// リザルトロード完了
			//-----------------
			case BattleMode.LOAD_RESULT_WAIT:
				BattleLoop();
				// Once the proxy callback has fired, ExitPross runs and the outcome stored by
				// BattleResult is returned.
				if (_battleProxyFinish) {
					if (_won) {

						ExitPross();
						return ReturnStatus.WON;

					}
					else {

						ExitPross();
						return ReturnStatus.LOSE;
					}
				}

				break;
						
			//-----------------
			// ソロコンテニューSTOP
			//-----------------
			case BattleMode.SOLO_CONTINUE_WAIT:
				break;

			//-----------------
			// ソロコンテニューYES
			//-----------------
			case BattleMode.SOLO_CONTINUE_YES:
					// Restarts the battle BGM and returns to BATTLE_LOOP with the finish flag
					// cleared.
					SoundManager.Instance.bgmPlayer.StopAll();
					PlayBattleStartSound();
					_battleFinished = false;
					_mode = BattleMode.BATTLE_LOOP;

				break;

			//-----------------
			// ソロコンテニューNO
			//-----------------
			case BattleMode.SOLO_CONTINUE_NO:
				break;

			case BattleMode.GOTO_HOME:
				FadeOutBGM();
				_mode = BattleMode.GOTO_HOME_LOOP;
				break;
			// Returns LOSE on each frame that stays in this mode.
			case BattleMode.GOTO_HOME_LOOP:
				BattleLoop();
				ExitPross();
				return ReturnStatus.LOSE;
			//-----------------
			// リザルト
			//-----------------
			case BattleMode.RESULT:
				// RESULT and EXIT both lead to FADE_OUT, which sets NONE and returns LOSE once.
				_mode = BattleMode.FADE_OUT;
				break;

			//-----------------
			// リザルトループ
			//-----------------
			case BattleMode.RESULT_LOOP:
				BattleLoop();
				break;

			//-----------------
			// 終了
			//-----------------
			case BattleMode.EXIT:
					Debug.unityLogger.LogWarning("Warning", "mode == BattleMode.EXIT");

					ExitPross();
					_mode = BattleMode.FADE_OUT;
				
				break;
				
			//-----------------
			// フェードアウト
			//-----------------
			case BattleMode.FADE_OUT:
					_mode = BattleMode.NONE;
				return ReturnStatus.LOSE;

			// Switches to the wait mode before opening the dialog, so the dialog opens only once;
			// its confirm action returns to the title screen.
			case BattleMode.JOIN_FAILD:
				{
					_mode = BattleMode.JOIN_FAILD_WAIT;

					// 失敗ダイアログ
					string message = "サーバとの接続が切れました。 \nタイトル画面に戻ります。";
					string title = "エラー";
					string okText = message;

					ConfirmDialog d = ConfirmDialog.Build(title, okText, App.ReturnToTitle, "決定");
					DialogManager.Open(d, true, false);
				}
				
				break;
			case BattleMode.JOIN_FAILD_WAIT:

				break;
			case BattleMode.ERROR:
				_mode = BattleMode.ERROR_WAIT;
				break;

			//-----------------
			// エラーまち
			//-----------------
			case BattleMode.ERROR_WAIT:
				break;

			//-----------------
			// APIコール
			//-----------------
			case BattleMode.API_WAIT:
				break;

			}


			return ReturnStatus.STAY;
		}

		/// <summary>
		/// Hook for BATTLE_LOOP; returning true switches to ERROR_WAIT.
		/// </summary>
		protected virtual  bool NoResponse() {
			return false;
		}


		//-----------------
		// バトルループ
		//-----------------
		private void BattleLoop() {

			// Ticks every player unit, then every enemy unit; most active modes call this each
			// frame.
			foreach (var pUnit in unitManager.playerBattleUnitList) pUnit.onEnterFrame();
			foreach (var eUnit in unitManager.enemyBattleUnitList) eUnit.onEnterFrame();
		}

		//-----------------
		// バトルプロキシ進行終了
		//-----------------
		public void BattleProxyFinishCallback ()
		{
			// リザルトロード完了
			_battleProxyFinish = true;

			// Copies the outcome into the battle result VO when the finish request completes.
			BattleResultVO resultvo = App.core.currentBattleVO.battleResultVO;
			resultvo.won = _won;
		}

		public void BattleFinished() {
			_battleFinished = true;
		}

		/// <summary>
		/// Copies each received hate_unit_id onto the enemy with the same battle index.
		/// </summary>
		public void SyncHate( List<BattleInfo.Unit> units ) {
			foreach (var u in units) {
				int batIdx = u.battle_index;

				EnemyBattleUnit enemy = unitManager.GetUnitEnemy(batIdx);
				enemy.enemyUnitVO.hate_unit_id = u.hate_unit_id;
			}
		}

		/// <summary>
		/// Stores the callbacks before sending, so SortieCmdResponse can call one of them.
		/// </summary>
		public void SortieCmd( Action accpetCallback, Action rejectCallback ) {
			_sortieCmdAcceptCallback = accpetCallback;
			_sortieCmdRjectCallback = rejectCallback;
			_realtimeBattleProxy.BattleSortieCmd();
		}

		// フレンド
		public void SortieCmdResponse( bool accept ) {
			// Calls the matching callback if set, then clears both, so a second response does
			// nothing.
			if ( accept ) {
				if ( _sortieCmdAcceptCallback != null ) _sortieCmdAcceptCallback();
			}
			else {
				if ( _sortieCmdRjectCallback != null ) _sortieCmdRjectCallback();
			}
			_sortieCmdAcceptCallback = null;
			_sortieCmdRjectCallback = null;
		}

		//WAITコマンド
		Action _waitCmdAcceptCallback;
		Action<LitJson.JsonData> _waitCmdRjectCallback;
		/// <summary>
		/// Same pattern as SortieCmd; a rejection receives the response body, which may be null.
		/// </summary>
		public void WaitCmd(Action accpetCallback, Action<LitJson.JsonData> rejectCallback) {
			_waitCmdAcceptCallback = accpetCallback;
			_waitCmdRjectCallback = rejectCallback;
			_realtimeBattleProxy.BattleWaitCmd();
		}
		public void WaitCmdResponse(bool accept, LitJson.JsonData a_body=null) {
			if (accept) {
				if (_waitCmdAcceptCallback != null) _waitCmdAcceptCallback();
			}
			else {
				if (_waitCmdRjectCallback != null) _waitCmdRjectCallback(a_body);
			}
			_waitCmdAcceptCallback = null;
			_waitCmdRjectCallback = null;
		}

		//---------------------
		// 全AI自動チェンジ
		//---------------------
		public void SetAICmd(bool isSet) {
			// SetAICmd and SetManualCmd only forward the setting to the server through the proxy.
			_realtimeBattleProxy.SetAICmd(isSet);
		}

		//---------------------
		// 個別AI設定
		//---------------------
		public void SetManualCmd(int battle_index, bool manual) {
			_realtimeBattleProxy.SetManualCmd(battle_index, manual);
		}

		/// <summary>
		/// Each unit goes through SyncUnit, which logs missing units and recomputes enemy positions
		/// per unit; player positions are laid out once at the end.
		/// </summary>
		public void KnockBack(PlayerDetail player_info) {
			App.core.currentBattleVO.FromBattleServerPlayer(player_info);
			if (player_info.units.Count != 0) {
				List<BattleInfo.Unit> units = player_info.units;
				foreach (BattleInfo.Unit u in units) {
					SyncUnit(u);
				}
			}
			unitManager.SetPositionUnitPlayer();
		}

		public void NotifyStamp(Stamp stamp) {
			uiManager.NotifyStamp(stamp);
		}

		//---------------------
		// 倍速変更
		//---------------------
		public void BattleSpeedCmd(bool speed2x) {
			// サーバを叩く
			_realtimeBattleProxy.BattleSpeedCmd(speed2x);
		}

		//---------------------
		// ポーズ
		//---------------------
		public void BattlePauseCmd(bool pause) {
			// Unlike the other commands, pause is sent only when the proxy is set.
			if (_realtimeBattleProxy != null) {
				_realtimeBattleProxy.BattlePauseCmd(pause);
			}
		}

		/// <summary>
		/// Deactivates the unit, UI and background objects without disposing them.
		/// </summary>
		public void HideManagers() {
			unitManager.gameObject.SetActive(false);
			uiManager.gameObject.SetActive(false);
			background.gameObject.SetActive(false);
		}

		//---------------------
		// 終了処理(戦闘終了後)
		//---------------------
		public void Dispose() {
			// Releases the managers and the used-ability list, and stops any pending
			// special-effect wait.
			unitManager.Dispose();
			uiManager.Dispose();
			background.Dispose();
			_usedLimitAbilityCode.Clear();
			DisposeWaitLoadSpecialSkillEnumerator();
		}

		public void SyncUnixTimOffset(double unixTimeOnServer) {
			// Zero means unset, so only the first call stores an offset. Example: client 1000.5
			// and server 1000.0 give 0.5.
			if (_unixTimeOffset != 0) {
				return;
			}
			_unixTimeOffset = Utils.UnixTime() - unixTimeOnServer;
		}

		//---------------------
		// 定数
		//---------------------

		protected enum BattleMode {
			/// <summary>
			/// States that OnEnterFrame switches on; the setter of _mode logs each change.
			/// </summary>
			NONE,
			LOAD_SCENE_WAIT,
			LOAD_ASSET_BUNDLE_WAIT,
			WAIT_BATTLE_START,
			CREATE_UNIT_WAIT,
			SYNC_ALL_WAIT,

			BATTLE_LOOP,

			WON_UNIT_START_WAIT,
			WON_UNIT_WAIT,
			WON_LOOP,

			LOST_UNIT_WAIT,
			LOST,
			LOST_LOOP,

			LOT_RESULT_WAIT,
			LOT,
			LOT_LOOP,

			FINISH,
			FINISH_LOOP,

			LOAD_RESULT,
			LOAD_RESULT_WAIT,

			RESULT,
			RESULT_LOOP,
			EXIT,
			FADE_OUT,
			GOTO_HOME,
			GOTO_HOME_LOOP,
			JOIN_FAILD,
			JOIN_FAILD_WAIT,
			ERROR,
			ERROR_WAIT,
			API_WAIT,
			SOLO_CONTINUE_WAIT,
			SOLO_CONTINUE_YES,
			SOLO_CONTINUE_NO,
		}

		/// <summary>
		/// STAY: continue; CANNOT_PAUSE: continue without pausing; WON or LOSE: the battle has
		/// ended with that outcome.
		/// </summary>
		public enum ReturnStatus {
			STAY,
			CANNOT_PAUSE,
			WON,
			LOSE
		}
	}
}
