/*
 * Runs a single-player battle in the SoloBattle scene. Loading the scene, then the asset bundle,
 * leads to Initialize. The one exception is when the load-tips screen is showing: the bundle
 * completion is then reported to that screen, and the screen's callback performs initialization.
 * Exiting, aborting or surrendering sets SOLO_CONTINUE_NO and closes the realtime channel.
 */
using UnityEngine;
using System;
using Scenes.Shared;
using LitJson;
using System.Collections.Generic;
using Jalriren.Util;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;

namespace Jalriren.Battle {
	public class SoloBattle : BaseBattle {
		public List<int> enemy_group_codes;

		public SoloBattle() {
			_realtimeBattleProxy = App.proxy.realtimeBattleProxy;
		}

        public override void ExitPross()
        {
            base.ExitPross();
			if(_realtimeBattleProxy != null) {
				_realtimeBattleProxy.CloseBattleCh();
            }
            _realtimeBattleProxy = null;
        }

		public void LoadScene(System.Action<SoloBattleScene> onLoad) {
			SoundManager.Instance.bgmPlayer.FadeOutAll(2);
			SceneLoader.Instance.LoadSceneAsync("SoloBattle", (c) => {
				onLoad(c as SoloBattleScene);
				OnLoadScene(c);
			});
			_mode = BattleMode.LOAD_SCENE_WAIT;
		}

		protected override void OnLoadScene(SceneControllerBase controllerBase)
		{
			base.OnLoadScene(controllerBase);
			
			var solobattleController = controllerBase as SoloBattleScene;

			// With the tips screen active, bundle completion only notifies the screen, and setting
			// the speed, initializing and setting the camera all wait for its callback. Otherwise
			// the speed and camera are set immediately, and Initialize waits for the bundle.
			if (SceneLoader.Instance.battleloadtipscontrol.gameObject.activeSelf) {
				SceneLoader.Instance.battleloadtipscontrol.SetCallBack (() => {
					//バトル初期化
					Time.timeScale = SavableSingleton<BattleSpeed>.Instance.scale;
					Initialize (PlayBattleStartSound);
					solobattleController.SetOverlayCanvasCamera();
				});

				BattleAssets.Instance.LoadAssetBundle (() => {
					SceneLoader.Instance.battleloadtipscontrol.SendLoadComplete ();
				});
			} else {
				Time.timeScale = SavableSingleton<BattleSpeed>.Instance.scale;
				solobattleController.SetOverlayCanvasCamera();
				BattleAssets.Instance.LoadAssetBundle (() => {
					Initialize (PlayBattleStartSound);
				});
			}
		}

		protected override void StartSyncAll() {
			base.StartSyncAll();
			// Action inquiry is disabled before the full sync is requested.
			BattlePartyVO.DisableActionInquiry();
            _realtimeBattleProxy.BattleSyncAllCmd();
		}


		public void AbortContinue() {
			_mode = BattleMode.SOLO_CONTINUE_NO;
			ExitPross();
		}

		/// <summary>
		/// Ends in the same state as AbortContinue, after sending a surrender without waiting for a
		/// reply.
		/// </summary>
		public void Surrender() {
			App.proxy.battleProxy.Surrender(null);
			_mode = BattleMode.SOLO_CONTINUE_NO;
			ExitPross();
		}
	}
}
