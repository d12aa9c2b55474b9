/*
 * Runs a matched battle in the SoloBattle scene. After the scene and asset bundle load, the owner
 * or a restarted battle initializes at once. Any other player waits in WAIT_BATTLE_START and later
 * joins through MatchJoin. A timestamp reset by StartSyncAll and UpdateNoResTime lets NoResponse
 * move the mode to JOIN_FAILD once too much timer time has passed. Surrendering or losing sets
 * SOLO_CONTINUE_NO and exits. Exiting clears battle assets and closes the realtime channel.
 */
using System;
using UniRx;
using Scenes.Shared;
using LitJson;
using UnityEngine;
using Jalriren.Util;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using Jalriren.Battle.Unit;

namespace Jalriren.Battle {
	public class RaidBattle : BaseBattle {
		/// <summary>
		/// This is compared with differences of Utils.GetTimer values, so its unit is whatever that
		/// timer counts in.
		/// </summary>
		public const int NO_RESPONSE_TIME = 200000;
		private int _nores_time;

		/// <summary>
		/// Stays -1 when no matching existed when this object was constructed.
		/// </summary>
		private int _matchingId = -1;
		public int matchingId { get { return _matchingId; } }
		public bool isBattleJoined { get; private set; }

		public bool isBattleStarted;
		public bool isBattleRestarted;

		private int _waitingBattleStartCmdTime;
		public int waitingBattleStartCmdTime {
			get { return _waitingBattleStartCmdTime; }
		}

		public RaidBattle() {
            _realtimeBattleProxy = App.proxy.realtimeBattleProxy;
			if(App.core.currentMatchingVO != null) {
				_matchingId = App.core.currentMatchingVO.id;
			}
		}

		public override void ExitPross() {
			base.ExitPross();
			BattleAssets.Instance.Clear();
			if(_realtimeBattleProxy != null) {
				_realtimeBattleProxy.CloseBattleCh();
            }
            _realtimeBattleProxy = null;
		}

		public void LoadScene(System.Action<SoloBattleScene> onLoad) {
			SoundManager.Instance.bgmPlayer.FadeOutAll(2);
			Utils.Log("RaidBattle.LoadScene()");

			// The caller's onLoad gets the scene before OnLoadScene runs, so the caller's setup
			// comes first.
			SceneLoader.Instance.LoadSceneAsync("SoloBattle", (c) => {
				onLoad(c as SoloBattleScene);
				OnLoadScene(c);
			});
			_mode = BattleMode.LOAD_SCENE_WAIT;
		}

		public void TryLoadScene() {
			Utils.Log("RaidBattle.TryLoadScene1");
			// Where drops false values, so the scene load starts only once the join-room scene
			// reports that it has loaded.
			App.core.currentMatchingVO.isJoinRoomSceneLoaded.Where(b => b).Subscribe(_ => {
				_mode = BattleMode.LOAD_SCENE_WAIT;
				SoundManager.Instance.bgmPlayer.FadeOutAll(2);
				Utils.Log("RaidBattle.TryLoadScene2");
				SceneLoader.Instance.LoadSceneAsync("SoloBattle", (c) => {
					(c as SoloBattleScene).Initialize();
				}, OnLoadScene);
			});
		}

		protected override void OnLoadScene(SceneControllerBase controllerBase) {
			base.OnLoadScene(controllerBase);
			
			BattleAssets.Instance.LoadAssetBundle(() => {
				// The owner, or a restarted battle, initializes and counts as joined right away.
				// Everyone else records when waiting began and waits for the start command.
				if(App.core.currentBattleVO.owner_id == App.core.playerVO.id || App.core.currentRaidBattle.isBattleRestarted) {
					Initialize(PlayStartSouds);
					isBattleJoined = true;
				} else {
					OnLoadSceneFinish();
				}
			});
			
			var controller = controllerBase as SoloBattleScene;
			controller.SetOverlayCanvasCamera ();
		}

		private void OnLoadSceneFinish() {
			_mode = BattleMode.WAIT_BATTLE_START;
			_waitingBattleStartCmdTime = Utils.GetTimer();
		}

		public void StartBattleJoin() {
			Utils.Log("RaidBattle.StartBattleJoin");
			StartJoin(() => {
				Initialize(PlayStartSouds);
			});
		}

		private void PlayStartSouds()
		{
			PlayBattleStartSound();
		}

		private void StartJoin(System.Action onFinished) {
			// The owner skips MatchJoin and runs onFinished directly; on this path isBattleJoined
			// is not set and no start motion is played.
			if(App.core.currentBattleVO.owner_id == App.core.playerVO.id) {
				if(onFinished != null) {
					onFinished();
				}
				return;
			}
			App.proxy.battleProxy.MatchJoin(() => {
				if(onFinished != null) {
					onFinished();
				}
				// For a non-owner, onFinished runs first, and only then is the battle marked
				// joined and start motions played.
				isBattleJoined = true;
				unitManager.PlayStartMotionForOwnUnits();
			});
		}

		protected override void StartSyncAll() {
			base.StartSyncAll();
            _realtimeBattleProxy.BattleSyncAllCmd();
			_nores_time = Utils.GetTimer();
		}

		protected override bool NoResponse() {
			var curTimer = Utils.GetTimer();
			// For example, with _nores_time at 1000 and the current timer at 201000, the
			// difference is exactly 200000 and the battle fails.
			if(curTimer - _nores_time >= NO_RESPONSE_TIME) {
				Debug.unityLogger.LogError("Error", "[RaidBattle.NoResponse] NoResponse occured");
				// Resetting the stamp means the error is logged at most once per NO_RESPONSE_TIME.
				_nores_time = curTimer;
				_mode = BattleMode.JOIN_FAILD;
				return true;
			}
			return false;
		}

		public void UpdateNoResTime() {
			_nores_time = Utils.GetTimer();
		}

		public void Surrender() {
			// Sends the surrender with no callback and exits at once, without waiting for a reply.
			App.proxy.battleProxy.Surrender(null);
			ExitWithLost();
		}

		public void ExitWithLost() {
			_mode = BattleMode.SOLO_CONTINUE_NO;
			ExitPross();
		}
	}
}
