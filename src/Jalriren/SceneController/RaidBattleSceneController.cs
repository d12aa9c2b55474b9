/*
 * Runs the raid battle scene. When enabled, it makes the retire button pressable only for the
 * player who owns the battle, sets the overlay canvas to use the battle camera, hides the global
 * menu and sets up the retire menu. Each frame it steps the current raid battle and acts on the
 * returned status. A win opens the result window; a loss or a surrender waits one second and then
 * returns to the default scene. The shared inRaidBattle flag makes sure each outcome is handled
 * once. When the app resumes, it asks the server for the battle status and loads the results if
 * the battle has finished.
 */
using System.Collections;
using Scenes.ExpeditionMenu.Result;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared;
using Jalriren.Battle;

namespace Jalriren.SceneController
{
	//レイドバトル画面のシーンコントローラ
	public class RaidBattleSceneController : SceneControllerBase
	{
		// --------------------------------------------------
		// define
		// --------------------------------------------------
		public override string sceneName { get { return "RaidBattle"; } }
		public override SceneControllerBase.DisplayType displayType { get { return DisplayType.Battle; } }

		// --------------------------------------------------
		// define
		// --------------------------------------------------
		[SerializeField]
		private BattleResult _result;
		[SerializeField]
		private Battle.UI.RaidRetireMenu _raidRetireMenu;
		[SerializeField]
		private Button _raidRetireButton;
		[SerializeField]
		private Camera _battleCamera;

		// --------------------------------------------------
		// private
		// --------------------------------------------------
		private bool ableToOpenRetireMenu = true;
		/// <summary>
		/// Set in OnEnable and cleared on a win, a loss or ReturnDefaultSceneAfterWait; while it is
		/// false, Update stops stepping the battle.
		/// </summary>
		private bool inRaidBattle;

		// --------------------------------------------------
		// MonoBehaviour functions
		// --------------------------------------------------
		protected override void OnEnable()
		{
			base.OnEnable();

			inRaidBattle = true;

			// Players who do not own the battle get a retire button that cannot be pressed.
			_raidRetireButton.interactable = (App.core.currentBattleVO.owner_id == App.core.playerVO.id);

			SceneLoader.Instance.SetOverlayCanvasCamera(_battleCamera);
			SceneLoader.Instance.globalMenuGO.SetActive(false);

			// The first callback only hides the menu; the second hides it and then surrenders.
			_raidRetireMenu.Initialize(() =>											//プレイ継続ボタン（閉じる）
			{
				_raidRetireMenu.gameObject.SetActive(false);
			},
			() =>																				//リタイアボタン(確認で直閉)
			{
				_raidRetireMenu.gameObject.SetActive(false);
				Surrender();
			});
		}

		protected override void Update()
		{
			if (App.core.currentRaidBattle == null || inRaidBattle == false) return;
			switch (App.core.currentRaidBattle.OnEnterFrame())
			{ //バトルのステップ実行
			case Battle.BaseBattle.ReturnStatus.STAY:
				break;
			// Only the first CANNOT_PAUSE frame hides the menu and locks it; later frames do
			// nothing because the flag is already false.
			case Battle.BaseBattle.ReturnStatus.CANNOT_PAUSE://バトルが許容していないとき(訓練所演出など)
				if (ableToOpenRetireMenu == true)
				{
					ableToOpenRetireMenu = false;
					_raidRetireMenu.gameObject.SetActive(false);
				}
				break;
			case Battle.BaseBattle.ReturnStatus.WON:
				// Clearing the flag before showing the window stops the next frame from reaching
				// WON again and reopening the result.
				inRaidBattle = false;
				OpenBattleResultWindow();
				break;
			case Battle.BaseBattle.ReturnStatus.LOSE :
				inRaidBattle = false;
                // A loss ends the battle locally and then takes the same delayed return used by
                // Surrender.
                App.core.currentRaidBattle.ExitWithLost();
				StartCoroutine(ReturnDefaultSceneAfterWait());
				break;
			}
		}

		protected override void OnApplicationPause(bool pauseStatus)
		{
			// Callback given to the base class: with no battle data it goes to the default scene;
			// otherwise it reopens the realtime channel and asks for a full sync once connected.
			base.OnApplicationPause(pauseStatus, () =>
				{
					if(App.core.currentBattleVO == null)									//バトルが無い場合はデフォルトシーンへ
					{
						App.LoadDefaultScene(false);
						return;
					}
					App.proxy.realtimeBattleProxy.OpenBattleCh(App.core.currentBattleVO, () =>//チャンネル接続
						{
							App.proxy.realtimeBattleProxy.BattleSyncAllCmd();				//バトル情報の更新
						});
				});

			// The status check runs only on resume. None and Battling are just logged; Finished
			// loads the result if a raid battle is still held, and otherwise goes to the default
			// scene.
			if(pauseStatus == false)//復帰時
			{
				App.proxy.battleProxy.Status((battleStatusVO) =>
					{
						switch ( (BattleStatusVO.Status) battleStatusVO.status )
						{
						case BattleStatusVO.Status.None:
							Utils.Log("ResumeRaidBattle: none", Utils.LogLevel.INFO);
							break;
						case BattleStatusVO.Status.Battling:
							Utils.Log("ResumeRaidBattle: battling", Utils.LogLevel.INFO);
							break;
						case BattleStatusVO.Status.Finished:
							Utils.Log("ResumeRaidBattle: finished", Utils.LogLevel.INFO);
							if(App.core.currentRaidBattle == null)
							{
								App.LoadDefaultScene(false);//バトルが無い場合はデフォルトシーンへ
							}
							else
							{
								App.core.currentRaidBattle.StartLoadResult ();
							}
							break;
						}
					});
			}
		}

		// --------------------------------------------------
		// Private method
		// --------------------------------------------------
		private void OpenBattleResultWindow(){
			_result.Show ();
		}
	
		private void ReturnDefaultScene()
		{
			// The global menu hidden in OnEnable is restored, and the raid battle reference is
			// cleared so Update returns early before the scene loads.
			SceneLoader.Instance.blackOutInLayer.BlackOut(null);
			SceneLoader.Instance.EnterGrobalMenu (false);
			App.core.currentRaidBattle = null;
			App.LoadDefaultScene(login: false);
		}

		// --------------------------------------------------
		// Public method
		// --------------------------------------------------
		public void OnClickRaidRetireMenu()
		{
			// Ignored once the battle has reported CANNOT_PAUSE.
			if(ableToOpenRetireMenu == false) return;

			_raidRetireMenu.gameObject.SetActive(true);
		}

		public void Surrender()
		{
			App.core.currentRaidBattle.Surrender();
			StartCoroutine(ReturnDefaultSceneAfterWait());
		}

		// --------------------------------------------------
		// enumerator
		// --------------------------------------------------
		IEnumerator ReturnDefaultSceneAfterWait()
		{
			// WaitForSeconds runs on scaled time, so resetting the time scale makes the one-second
			// wait last its normal length.
			Time.timeScale = BattleSpeed.normal;
			// Clearing this here also stops Update from stepping the battle during the wait on the
			// surrender path.
			inRaidBattle = false;
			yield return new WaitForSeconds(1f);
			ReturnDefaultScene();
		}

		// --------------------------------------------------
		// GUI method
		// --------------------------------------------------
		public override void Enter()
		{
			// Enter and Quit fire their before and complete callbacks one after the other, with no
			// transition in between.
			CallOnBeforeEnter();

			CallOnEnterComplete();
		}

		public override void Quit()
		{
			//表示を消すことはできない
			CallOnBeforeQuit();

			CallOnQuitComplete();
		}
	}
}
