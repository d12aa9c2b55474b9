/*
 * Runs the home screen: Initialize picks one of three paths (the clan battle result screen, clan
 * selection, or straight to the face scene), then sets up the story banner, the debug toggle,
 * banners, clan info, the background, the clan achievement button and the vote button. The button
 * handlers either load another scene or create a dialog or screen from a prefab and open it
 * through DialogManager or ScreenManager. The clan screen paths defer the face scene and tutorial
 * checks to a callback that runs when the screen closes. A debug toggle listener is added in
 * Initialize and removed in OnDestroy, and fayeProxy's home banner event is pointed at the banner
 * module.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.Core.Tutorial;
using Jalriren.Proxy.Faye;
using Jalriren.SceneController;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Clan;
using Scenes.Home;
using Scenes.Home.BlackSmith;
using Scenes.Shared;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UniLinq;
using Scenes.Home.Achievement;

namespace Scenes.Home
{
	//****************************************************************
	// Scenes.Home.Homeのスクリプト担当
	//****************************************************************
	public class HomeManager : MonoBehaviour
	{
		[SerializeField]
		GameObject _presentBoxDialogPrefab;
		[SerializeField]
		GameObject _clanSelectScreenPrefab;
        [SerializeField]
		GameObject _clanResultScreenPrefab;
		[SerializeField]
		HomeFaceSceneGroup _facesceneGroup;
		[SerializeField]
		GameObject _achievementDialogPrefab;
		[SerializeField]
		StoryBanner _storyBanner;
		[SerializeField]
		BeginnerMissionGuideModule _beginnerMissionGuideModule;
		[SerializeField]
		MainMenu _mainMenu;

		[SerializeField]
		BannerModule _bannerModule;
		/// <summary>
		/// Read-only access to the serialized banner module.
		/// </summary>
		public BannerModule bannerModule { get { return _bannerModule; }	}

		[SerializeField]
		Transform _bgParent;

		[SerializeField]
		GameObject _blackSmithDialog;
		[SerializeField]
		GameObject _inventoryDialogPrefab;
		SystemEventHandler _systemEventHnadler;
		[SerializeField]
		GameObject _debugEnablePartyEditButton;
		[SerializeField]
		ClanInfo _clanInfo;
		[SerializeField]
		GameObject _clanBonusGO;

		[SerializeField]
		GameObject _clanAchievementButtonGO;

		//クラバト達成度一覧の画面オブジェクト
		[SerializeField]
		GameObject _clanAchievementScreenPrefab;

		/// <summary>
		/// Shown or hidden by Initialize, depending on whether any vote master is available.
		/// </summary>
		[SerializeField]
		GameObject _valentineButton;

		/// <summary>
		/// Removes the listener only in development builds, matching the AddListener in Initialize,
		/// so the app-wide toggle drops its reference to this destroyed manager.
		/// </summary>
		public void OnDestroy()
		{
			if (App.Instance.IsDevelopmentBuild)
			{
				App.Instance.debugModeToggle.onValueChanged.RemoveListener(OnDebugModeChanged);
			}
		}

		// ワールドボタンを押した
		public void OnClickWorldButton()
		{
			WorldSceneController.LoadWithOpenQuest(null);
		}

		// ルームボタンを押した
		public void OnClickRoomButton()
		{
			GardenSceneController.LoadMyGarden(null);
		}

		// 魔戦ボタンを押した
		public void OnClickMageWarsButton()
		{
			MageWarsSceneController.Load(null);
		}

		// ショップボタンを押した
		public void OnClickShopButton()
		{
			ShopSceneController.Load(null);
		}

		// ガチャボタンを押した
		public void OnClickGachaButton()
		{
			GachaSceneController.Load();
		}

		// ユニットボタンを押した
		public void OnClickUnitButton()
		{
			UnitSceneController.Load();
		}

		// 討伐ボタンを押した
		public void OnClickBountyButton()
		{
			// The achievement list is loaded before the dialog is built, and badges are refreshed
			// first so their counts match the freshly loaded data.
			App.proxy.achievementProxy.LoadAchievements(()=>
			{
				App.core.badgeVO.UpdateAll();
				var dialog = UnityEngine.Object.Instantiate(_achievementDialogPrefab).GetComponent<MainAchievementWindow>();
				dialog.Initialize(() =>
					{
						// Run from the dialog's Initialize callback. If the player has not picked
						// a clan yet, the clan selection screen opens first and this refresh runs
						// after it; otherwise it runs at once.
						Action openDialogFunc = () =>
						{
							SetClanInfo();
							_beginnerMissionGuideModule.Initialize();
						};
						if (App.core.playerVO.notSelectCurrentClanYet)
						{
							// OpenClanSelectScreen reads story_code_before_select from this
							// master, so this path needs a matching entry.
							var currentClanBattleMaster = MasterVO.Instance.clan_battle_masters.Find(a => a.IsAvailable(DateTime.MinValue));
							OpenClanSelectScreen(currentClanBattleMaster, openDialogFunc);
						}
						else
						{
							openDialogFunc();
						}
					});
				DialogManager.Open(dialog);

				// 未チュートリアルの場合
				if (!App.core.playerVO.IsUnlockTutorial((int)TutorialDatas.KIND.ACHIEVEMENT))
				{
					// ナビメッセージ
					var navigationMessageDialog = UnityEngine.Object.Instantiate(DialogManager.navigationMessageDialogPrefab).GetComponent<NavigationMessageDialog>();
					// Shown only while the achievement tutorial is locked; closing the navigation
					// message starts that tutorial.
					navigationMessageDialog.Initialize(
						TutorialDatas.naviTextList[TutorialDatas.KIND.ACHIEVEMENT][0],
						() => {
							App.proxy.tutorialProxy.Show((int)TutorialDatas.KIND.ACHIEVEMENT);
					});
					DialogManager.Open(navigationMessageDialog);
				}
			});
		}

		//「HOMEボタン」＞「達成度」ボタンを押した
		public void OnClickAchievementButton()
		{
			BookSceneController.Load();
		}

		// 装備ボタンを押した
		public void OnClickWarehouseButton()
		{
			// The dialog is opened and then initialized, the same order as the inventory dialog;
			// the present box dialog does the reverse.
			var menu = UnityEngine.Object.Instantiate(_blackSmithDialog).GetComponent<BlackSmithDialog>();
			DialogManager.Open(menu);
			menu.Initialize();
		}

		// メノウボタンを押した
		public void OnClickInventoryButton()
		{
			var dialog = UnityEngine.Object.Instantiate(_inventoryDialogPrefab).GetComponent<InventoryDialog>();
			DialogManager.Open (dialog);
			dialog.Initialize();
		}

		// お知らせボタンを押した
		public void OnClickNotificationButton()
		{
			// Records the time notices were last viewed, then opens the site host's /informations
			// page in the in-app web view.
			LoginID.Instance.TouchLastSeenInformationAt();
			App.webView.Show(ServerConfig.Instance.siteHost + "/informations", "お知らせ");
		}
		
		// ギフトボタンを押した
		public void OnClickPresentBoxButton()
		{
			// Requests page 1 (the trailing argument); the callback receives max_page, which the
			// dialog needs for paging.
			App.proxy.presentBoxProxy.UpdatePresentBox(max_page =>
			{
				App.core.badgeVO.UpdateAll();
				var presentBox = UnityEngine.Object.Instantiate(_presentBoxDialogPrefab).GetComponent<PresentBoxDialog>();
				presentBox.Initialize(max_page);
				DialogManager.Open(presentBox);
			}, 1);
		}
		
		public void OnClickClanInfo()
		{
			ClanSceneController.Load(true);
		}
		
		/// <summary>
		/// loginVoiceMaster reaches the face scene only on the direct path, because both clan
		/// screen paths pass null. It also gates the automatic opening of the clan achievement
		/// screen further down.
		/// </summary>
		public void Initialize(NpcMasterVO npcMasterVO, NpcMasterVO subNpcMasterVO,VoiceMasterVO loginVoiceMaster)
		{
			//バッジ更新
			App.core.badgeVO.UpdateAll();

			_beginnerMissionGuideModule.Initialize();

			// Looked up here but used only when the clan selection branch is taken.
			var currentClanBattleMaster = MasterVO.Instance.clan_battle_masters.Find(a => a.IsAvailable(DateTime.MinValue));
			// クラバトの結果発表画面表示
			if (App.core.playerVO.clan_result_flg == true)
			{
				// The result screen takes priority over clan selection. OpenClanRankingScreen
				// clears clan_result_flg, so the result screen will not open again on a later
				// Initialize.
				OpenClanRankingScreen(() => {
					// フェイスシーン
					_facesceneGroup.Initialize(npcMasterVO, subNpcMasterVO, null);
					
					// チュートリアル判定
					CheckTutorial();
				});
			}
			// 所属クランを決めていなければ
			else if (App.core.playerVO.notSelectCurrentClanYet == true)
			{
				OpenClanSelectScreen(currentClanBattleMaster, () => {
					// フェイスシーン
					_facesceneGroup.Initialize(npcMasterVO, subNpcMasterVO, null);
					
					// チュートリアル判定
					CheckTutorial();
				});
			}
			else
			{
				// フェイスシーン
				_facesceneGroup.Initialize(npcMasterVO, subNpcMasterVO, loginVoiceMaster);
				
				// チュートリアル判定
				CheckTutorial();
			}
			
			// ストーリーバナー
			InitializeStoryBanner();

			// デバッグビルドだったら
			if (App.Instance.IsDevelopmentBuild)
			{
				// AddListener reacts only to later changes, so a toggle that is already on is
				// applied here by hand.
				if (App.Instance.debugModeToggle.isOn)
				{
					OnDebugModeChanged(true);
				}
				// デバッグモードが切り替わったら、パーティ変更ボタンの表示を変える
				App.Instance.debugModeToggle.onValueChanged.AddListener(OnDebugModeChanged);
			}
			
			// バナーモジュール
			_bannerModule.Initialize(App.core.homeBannerVOs.FindAll(a => a.isShow));
			//バナーの表示を変更イベントをセット
			App.proxy.fayeProxy.onHomeBannerChange = _bannerModule.Initialize;

			// Runs immediately, even on the clan screen paths; the clan selection path runs it
			// again after a clan is chosen.
			SetClanInfo();

			// 背景固有情報
			var homeMasterVO = MasterVO.Instance.home_masters.FirstOrDefault(a => a.IsAvailable(DateTime.MinValue));
			// With no available home master, no background is created. bgPath must be a key in
			// assetBundleNameToAssetMap.
			if (homeMasterVO != null)
			{
				UnityEngine.Object.Instantiate(SceneLoader.Instance.assetBundleNameToAssetMap[homeMasterVO.bgPath], _bgParent);
			}

			// クラバトの達成度一覧を表示するかの判断
			var now = App.Now;
			// The button appears only when the player belongs to a clan and a clan period is
			// active at App.Now. The automatic opening happens only when a login voice was passed
			// in.
			if (App.core.playerVO.belongToClan && MasterVO.Instance.clan_period_masters.Exists(a => a.IsAvailable(now)))
			{
				_clanAchievementButtonGO.SetActive(true);
				if (loginVoiceMaster != null)
				{
					AutoOpenClanAchievement();
				}
			}
			else
			{
				_clanAchievementButtonGO.SetActive(false);
			}

			// Exists yields a bool that drives visibility directly; ToValentineButton looks the
			// master up again when clicked.
			var valentineMaster = MasterVO.Instance.vote_masters.Exists(a => a.IsAvailable(DateTime.MinValue));
			_valentineButton.gameObject.SetActive(valentineMaster);
		}

		//クランの達成度ランキングを初回ログイン時に出す
		void AutoOpenClanAchievement()
		{
			// Opens the achievement screen at most once per clan period: the period code is stored
			// in ShownData and saved. For example, if the active period's code is already in
			// period_codes, nothing opens. Every caller first checks that a clan period is active,
			// so currentPeriod is set there.
			var now = App.Now;
			if (MasterVO.Instance.clan_battle_masters.Exists(a => a.IsAvailable(now)))
			{
				var currentPeriod = MasterVO.Instance.clan_period_masters.FirstOrDefault(a => a.IsAvailable(now));
				if (!ShownData.Instance.period_codes.Exists(a => a == currentPeriod.code))
				{
					OnClickClanAchievementButton();
					ShownData.Instance.period_codes.Add(currentPeriod.code);
					ShownData.Instance.Save();
				}
			}
		}

		/// <summary>
		/// clan_buff_ratio is a percentage. A value of 150 shows "×1.5"; a value of 100 or less
		/// hides the bonus.
		/// </summary>
		public void SetClanInfo()
		{
			if (App.core.playerVO.belongToClan)
			{
				_clanInfo.gameObject.SetActive(true);
				_clanInfo.Set(App.core.playerVO.clan_code);

				if (App.core.playerVO.clan_buff_ratio > 100){
					_clanBonusGO.FindDeep("BonusText", true).GetComponent<Text> ().text = "獲得貢献ポイントボーナス中 ×" + (App.core.playerVO.clan_buff_ratio * 0.01f).ToString();
					_clanBonusGO.SetActive(true);
				}else{
					_clanBonusGO.SetActive(false);
				}
			}
			else
			{
				_clanInfo.gameObject.SetActive(false);
			}
		}

		// デバッグビルド中の切り替えトグルのイベント
		void OnDebugModeChanged(bool value)
		{
			// The party edit button follows the debug toggle.
			_debugEnablePartyEditButton.SetActive(value);
		}

		// パーティ変更ボタンを押した
		public void OnClickDebugEnablePartyEdit()
		{
			// Showing the party edit tutorial is how this debug button unlocks the feature.
			App.proxy.tutorialProxy.Show((int)TutorialDatas.KIND.EDIT_PARTY);
			ShortMessage.Show("使えるようになったぞ");
		}
		
		// チュートリアル判定
		void CheckTutorial()
		{
			// メインメニュー
			_mainMenu.Initialize();

			// ホームをタップするまでのチュートリアル
			if (!App.core.playerVO.IsUnlockTutorial((int)TutorialDatas.KIND.GACHA))
			{
				var dialog = UnityEngine.Object.Instantiate(DialogManager.navigationMessageDialogPrefab).GetComponent<NavigationMessageDialog>();
				dialog.Initialize(
					TutorialDatas.naviTextList[TutorialDatas.KIND.GACHA][0],
					() => {
						// GACHA highlights target index 0, while WORLD_MAP below uses index 1.
						TutorialPlayer.instance.modal.Set(TutorialDatas.targetName[TutorialDatas.KIND.GACHA][0]);
				});
				DialogManager.Open(dialog);
			}
			else if (!App.core.playerVO.IsUnlockTutorial((int)TutorialDatas.KIND.WORLD_MAP))
			{
				var dialog = UnityEngine.Object.Instantiate(DialogManager.navigationMessageDialogPrefab).GetComponent<NavigationMessageDialog>();
				dialog.Initialize(
					TutorialDatas.naviTextList[TutorialDatas.KIND.WORLD_MAP][0],
					() => {
						TutorialPlayer.instance.modal.Set(TutorialDatas.targetName[TutorialDatas.KIND.WORLD_MAP][1]);
				});
				DialogManager.Open(dialog);
			}
			else if (!App.core.playerVO.IsUnlockTutorial((int)TutorialDatas.KIND.END))
			{
				var dialog = UnityEngine.Object.Instantiate(DialogManager.navigationMessageDialogPrefab).GetComponent<NavigationMessageDialog>();
				dialog.Initialize(
						TutorialDatas.naviTextList[TutorialDatas.KIND.END][1],
						() => {
							// When the END tutorial finishes, the login story and login bonus flow
							// starts.
							App.proxy.tutorialProxy.Show((int)TutorialDatas.KIND.END, OnEndTutorialKindEnd);
					});
				DialogManager.Open(dialog);
			}
			else if (MasterVO.Instance.QuestMasterDic["11069"].isCleared && !App.core.playerVO.IsUnlockTutorial((int)TutorialDatas.KIND.PART_TWO))
			{
				//チュートリアル完了
				AppsFlyerManager.Instance.trackTutorialCompletion();

				// Deferred until no dialog is open. CanvasModal stays up while the tutorial plays
				// and is hidden through the tutorial's callback; the final callback plays the room
				// unlock animation.
				StartCoroutine(WaitCloseDialog(() =>
				{
					CanvasModal.Instance.Show();
					TutorialPlayer.instance.Play(TutorialDatas.KIND.PART_TWO, true, CanvasModal.Instance.Hide, () =>
					{
						_mainMenu.PlayUnLockRoomAnim();
					});
				}));
			}
		}

		void OnEndTutorialKindEnd()
		{
			// The login bonus request runs after an unseen login story, or at once if there is
			// none. The bonus scene loads only when at least one bonus is common or available now;
			// an empty list loads nothing.
			Action afterLoginBonus = () => {
				App.proxy.userProxy.LoginBonus(() => {
					var list = App.core.loginBonusVOs.FindAll(a => a.master.isCommon || a.master.IsAvailable(App.Now));
					if (list.Count > 0)
					{
						// ログインボーナス
						LoginBonusSceneController.Load(list);
					}
				});
			};

			var loginStoryMaster = MasterVO.Instance.login_story_masters.FirstOrDefault(a => a.IsAvailable(App.Now));
			if (loginStoryMaster != null && !ShownData.Instance.login_story_codes.Contains(loginStoryMaster.code))
			{
				App.proxy.storyProxy.PlayLoginStory(loginStoryMaster, afterLoginBonus);
			}
			else
			{
				afterLoginBonus();
			}
		}

		/// <summary>
		/// Control passes through four steps: an optional pre-selection story, the selection
		/// screen, an optional login story, and finally closeStoryCallBack.
		/// </summary>
		void OpenClanSelectScreen(ClanBattleMasterVO clanBattleMaster, Action callback)
		{
			var screen = UnityEngine.Object.Instantiate(_clanSelectScreenPrefab).GetComponent<ClanSelectScreen>();
			screen.gameObject.SetActive(true);
			var story_code = clanBattleMaster.story_code_before_select;
			// The chat channel closed here is reopened in closeStoryCallBack once the selection
			// finishes.
			var acterStoryAction = new Action(()=>{
				// HomeのUIをリフレッシュ
				screen.gameObject.Refresh();
				
				// 魔戦用チャットチャンネルを閉じる
				App.proxy.fayeProxy.CloseChatCh();
				
				// In the completion handler, the caller's callback runs before the screen is
				// returned and before the clan info is refreshed.
				screen.Initialize(clanBattleMaster, () => {
					Action closeStoryCallBack = () => {
						if (callback != null)
						{
							callback();
						}
						
						screen.onReturnClick();
						
						// 魔戦用チャットチャンネルを開く
						App.proxy.fayeProxy.OpenChatCh();
						
						// クラン情報更新
						SetClanInfo();
						_mainMenu.PlayUnLockMageAnim();

						// Visibility is recomputed here because the player may have just joined a
						// clan.
						var now = App.Now;
						if (App.core.playerVO.belongToClan && MasterVO.Instance.clan_period_masters.Exists(a => a.IsAvailable(now)))
						{
							_clanAchievementButtonGO.SetActive(true);
						}
						else
						{
							_clanAchievementButtonGO.SetActive(false);
						}

						//未再生であればクラバトの達成度の画面を出す
						if (App.core.playerVO.belongToClan && MasterVO.Instance.clan_period_masters.Exists(a => a.IsAvailable(now)))
						{
							AutoOpenClanAchievement();
						}
					};
					
					// Uses the same unseen login story check as OnEndTutorialKindEnd.
					var loginStoryMaster = MasterVO.Instance.login_story_masters.FirstOrDefault(a => a.IsAvailable(App.Now));
					if (loginStoryMaster != null && !ShownData.Instance.login_story_codes.Contains(loginStoryMaster.code))
					{
						App.proxy.storyProxy.PlayLoginStory(loginStoryMaster, closeStoryCallBack);
					}
					else
					{
						closeStoryCallBack();
					}
				});
				
				ScreenManager.Open(screen, false, true);
			});
			
			// A story_code of 0 means no pre-selection story, so the screen opens straight away.
			if (story_code != 0){
				App.proxy.storyProxy.StoryScenes(story_code, (storyVO)=>{
					StoryManager.Instance.StoryPlay(storyVO, StoryManager.AfterBgmType.NONE, acterStoryAction);	
				}, AppLoader.MODAL_TYPE.TIPS);
			}else{
				acterStoryAction();
			}
		}

        void OpenClanRankingScreen(Action callback)
        {
            // The flag is cleared before the screen is built, so the result screen shows only
            // once.
            App.core.playerVO.clan_result_flg = false;
            var screen = UnityEngine.Object.Instantiate(_clanResultScreenPrefab).GetComponent<ClanResultScreen>();
			screen.gameObject.SetActive(true);
			
			// クラバトBGM
			Utils.DelayCall(0.1f, () =>
			{
				// Called after a 0.1 second delay; it replaces the current BGM with the clan
				// battle title track.
				SoundManager.Instance.StopBGM();
				SoundManager.Instance.LoadAndPlayBGM("bgm_ev_clan_title");
			});
			
			// On close, the caller's callback runs, the screen is returned, and the BGM is set
			// back to the current scene controller's track.
			screen.Initialize(()=>{
				if (callback != null){
					callback();
				}
				
				screen.onReturnClick();
				
				SoundManager.Instance.StopBGM();
				SceneLoader.Instance.GetCurrentController().PlayBGM();
			});
			ScreenManager.Open(screen, false, true);
		}

		/// <summary>
		/// クラバトの達成度ランキング画面を開くボタン
		/// </summary>
		public void OnClickClanAchievementButton()
		{
			// Both dictionary lookups need a valid clan_code; the automatic caller only reaches
			// this point when the player belongs to a clan.
			var clanMaster = MasterVO.Instance.ClanMasterDic[App.core.playerVO.clan_code];
			var clanBattleMaster = MasterVO.Instance.ClanBattleMasterDic[clanMaster.clan_battle_code];
			var screen = UnityEngine.Object.Instantiate(_clanAchievementScreenPrefab).GetComponent<Scenes.Home.ClanAchievement.ClanAchievementScreen>();
			screen.Initialize(clanBattleMaster.code);
			
			ScreenManager.Open(screen, false, true);
		}

		/// <summary>
		/// バレンタイン画面
		/// </summary>
		public void ToValentineButton()
		{
			// If no vote master is available, the click does nothing.
			var voteMasterVO = MasterVO.Instance.vote_masters.FirstOrDefault(a => a.IsAvailable(DateTime.MinValue));
			if (voteMasterVO == null)
			{
				return;
			}

			ValentineSceneController.Load(voteMasterVO.code);
		}

		IEnumerator WaitCloseDialog(Action callback)
		{
			// Waiting one frame lets any dialogs opened in this frame register before
			// isOpenAnyDialog is polled.
			yield return null;
			yield return new WaitWhile(() => DialogManager.isOpenAnyDialog == true);
			callback();
		}
		
		void InitializeStoryBanner()
		{
			// Wraps the story banner setup that Initialize calls.
			_storyBanner.Initialize();
		}
	}
}
