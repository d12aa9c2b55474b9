/*
 * Runs the battle screen's overlay UI, tying face portraits, enemy status panels, skill panels,
 * buff cursors, the header timer, the special gauge and the menu toggles to the current battle
 * held in App.core. Initialize needs the battle's unit manager to exist, because every setup call
 * reads its unit lists. CreateStageIntroAndEffect starts the stage intro. When the intro finishes,
 * a coroutine shows each party's entry in turn, then slides the UI in and may start a tutorial.
 * During play the battle calls back into the defeat, reraise, buff, gauge and stamp handlers,
 * which pass the event on to the sub-managers. _selectedUnitID keeps the action panel and face
 * highlight on one unit at a time.
 */
using System;
using System.Linq;
using UnityEngine.UI;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using Jalriren.Battle.Unit;
using Scenes.ExpeditionMenu.Battle;

namespace Jalriren.Battle.UI
{
	public class BattleUIManager : MonoBehaviour
	{
		public PanelManager					panelManager;  			// ヘッダーの下にあるスキルパネル
		public BuffEffectManager			buffEffectManager;			// バフ・デバフのエフェクト管理
		public UpperUnitInfoManager			upperUnitInfoManager; 	// 敵ユニットのタップ時に表示されるステータス

		/// <summary>
		/// メインメニューの各ボタン
		/// </summary>
		[SerializeField]
		private	Toggle						_battleSpeedToggle;
		[SerializeField]
		private	Toggle						_autoToggle;
		[SerializeField]
		private	GameObject					_pauseButtonGO;
		[SerializeField]
		private	GameObject					_tutorialButtonGO;
		[SerializeField]
		private	GameObject					_repeatButtonGO;
		[SerializeField]
		private	Text						_repeatButtonText;
		[SerializeField]
		private	GameObject					_retireButton;
		[SerializeField]
		private	GameObject					_stampButton;

		[SerializeField]
		FaceManager							faceManager;				// バトル時に表示される敵及び味方側の顔
		[SerializeField]
		private	Scenes.Matching.StampModule	stampModule;			// スタンプのモジュール
		[SerializeField]
		Loading								loading;					// ローディング

		/// <summary>
		/// Reads App.core.currentBattle on every access and caches nothing, so it is valid only
		/// while a battle is current.
		/// </summary>
		public  Unit.BattleUnitManager unitManager
		{
			get { 
				return  App.core.currentBattle.unitManager;
			}
		}

		/// <summary>
		/// バトルヘッダー
		/// </summary>
		[SerializeField]
		private BattleHeader            _battleHeader;              // 残り敵数
		[SerializeField]
		private	Button						reconnectButton;

		[SerializeField]
		ChainCutinManager					chainCutinManager;		        // 必殺技時の演出管理

		/// <summary>
		/// Returns false when there is no battle or no party list. Otherwise it is true only if
		/// some party flagged inBattle has the local player's id.
		/// </summary>
		public bool inBattle {
			get {
				if (App.core.currentBattleVO == null)                              return false;
				if (App.core.currentBattleVO.battle_partyVOs == null)              return false;

				var inBattleVOs = App.core.currentBattleVO.battle_partyVOs.Where(partyVO => partyVO.inBattle);
				return inBattleVOs.Any(partyVO => partyVO.player_id == App.core.playerVO.id);
			}
		}

		/// <summary>
		/// Has no null guards, unlike inBattle, so currentBattleVO and its party list must already
		/// be set.
		/// </summary>
		public bool isDestruction {
			//味方の全滅判定
			get {
				var escapeOrDestructionVOs = App.core.currentBattleVO.battle_partyVOs.Where(partyVO => partyVO.isDestruction);
				return escapeOrDestructionVOs.Any(partyVO => partyVO.player_id == App.core.playerVO.id);
			}
		}

		/// <summary>
		/// True as soon as any one player unit is not alive, not only when all of them are down.
		/// </summary>
		public bool IsUnitDead {
			get {
				return unitManager.playerBattleUnitList.Any(a => !a.unitVO.alive);
			}
		}

		/// <summary>
		/// -1 means no unit is selected. ShowActionPanel and HideActionPanel keep it in step with
		/// the panel and the face highlight.
		/// </summary>
		int _selectedUnitID = -1;

		[SerializeField]
		RectTransform _menuGroupRT;

		[SerializeField]
		StageIntroAndEffect introAndEffect;

		[SerializeField]
		SpecialGauge specialGauge;

		public BattleEffectManager battleEffectManager;

		/// <summary>
		/// Holds the menu slide tween so it can be destroyed before a new one starts, when it
		/// completes, or on Dispose.
		/// </summary>
		GoTween _currentMenuTween = null;
		const float RECONNECT_LIMIT = 10.0f;
		/// <summary>
		/// Reconnect sets this to RECONNECT_LIMIT, and Update counts it down by Time.deltaTime.
		/// That countdown follows Time.timeScale, so it lasts ten scaled seconds.
		/// </summary>
		float _reconnectElapseTime;

		/// <summary>
		/// The debug toggle's current state is applied once, then a listener is added. OnDestroy
		/// removes that listener again.
		/// </summary>
		public void Initialize()
		{
			faceManager.Initialize (unitManager.ownBattleUnitList);
			upperUnitInfoManager.CreateUppderUnitInfos (unitManager.playerBattleUnitList, unitManager.enemyBattleUnitList);
			panelManager.Init ();
			buffEffectManager.CreateCursor (unitManager.playerBattleUnitList, unitManager.enemyBattleUnitList);
			_battleHeader.StartTimer (App.core.currentBattleVO.limit_time);

			InitMainMenuButtons ();

			if (stampModule != null) {
				stampModule.Initialize (App.core.stampMasters.Values.ToList (), SendStamp);
			}
			specialGauge.Init (OnMaxSpecialPoint, OnUseSpecialSkill);

			if (App.Instance.IsDevelopmentBuild) {
				if (App.Instance.debugModeToggle.isOn) {
					OnDebugModeChanged(true);
				}
				App.Instance.debugModeToggle.onValueChanged.AddListener(OnDebugModeChanged);
			}
		}

		public void OnDestroy () 
		{
			// App.Instance may already be gone when this object is destroyed, so returning here
			// avoids touching its toggle.
			if (App.Instance == null) {
				return;
			}
			if (App.Instance.IsDevelopmentBuild) {
				App.Instance.debugModeToggle.onValueChanged.RemoveListener(OnDebugModeChanged);
			}
		}
		void OnDebugModeChanged (bool value) 
		{
			// Each debug button is looked up by name and skipped if it is not found, so a layout
			// can leave any of them out.
			GameObject button = gameObject.FindDeep("ForceWinButton", true);
			if (button != null) { button.SetActive(value); }
			button = gameObject.FindDeep("InvincibleButton", true);
			if (button != null) { button.SetActive(value); }
			button = gameObject.FindDeep("ForceDeathButton", true);
			if (button != null) { button.SetActive(value); }
			button = gameObject.FindDeep("ForceTpMaxButton", true);
			if (button != null) { button.SetActive(value); }
			button = gameObject.FindDeep("ForceRecastButton", true);
			if (button != null) { button.SetActive(value); }
		}

		void InitMainMenuButtons()
		{
			// Raid battles hide the speed, pause and tutorial buttons and show the stamp button.
			// The retire button is shown only to the raid owner.
			var isRaid = App.core.currentBattleVO.battleType == BattleVO.BattleType.RAID;

			//------------------
			// バトル速度
			//------------------
			_battleSpeedToggle.gameObject.SetActive(!isRaid);

			//------------------
			// 一時停止ボタン
			//------------------
			_pauseButtonGO.SetActive(!isRaid);

			//------------------
			// チュートリアルボタン
			//------------------
			_tutorialButtonGO.SetActive(!isRaid);

			//------------------
			// 自動周回ボタン
			//------------------
			_repeatButtonGO.SetActive(!isRaid && App.core.currentBattleVO.repeatNum != 0);
			if( _repeatButtonGO.activeSelf == true ) {
				// currentRepeatNum is zero-based, so the label adds one: current 0 with repeatNum
				// 3 reads "自動周回中:1/3回". A tower battle switches to a round count with no total.
				var repeatText = "自動周回中:" + ( App.core.currentBattleVO.currentRepeatNum + 1 ) + "/" + App.core.currentBattleVO.repeatNum + "回";
				if (App.core.currentBattleVO.towerVO != null) {
					repeatText = "連戦中:" + ( App.core.currentBattleVO.currentRepeatNum + 1 ) + "戦目";
				}
				_repeatButtonText.text = repeatText;
			}

			//------------------
			// 撤退ボタン
			//------------------
			_retireButton.gameObject.SetActive(isRaid && App.core.currentBattleVO.owner_id == App.core.playerVO.id);

			//------------------
			// スタンプボタン
			//------------------
			_stampButton.SetActive(isRaid);

			//--------------------
			// 「×2」ボタン
			//--------------------
			if(_battleSpeedToggle.gameObject.activeSelf == true) {
				// isOn is set before the listener is attached, so restoring the saved value does
				// not fire the listener here. The listener is added only when the toggle is shown,
				// which means outside raids.
				_battleSpeedToggle.isOn = SavableSingleton<BattleSpeed>.Instance.is_speedx2;
				_battleSpeedToggle.onValueChanged.AddListener((bool is_speedx2) => {
					// The new scale takes effect at once. The choice is then saved and forwarded
					// to the battle.
					Time.timeScale = (is_speedx2 == true) ? BattleSpeed.speedx2 : BattleSpeed.normal;
					SavableSingleton<BattleSpeed>.Instance.is_speedx2 = is_speedx2;

					SoundManager.Instance.PlaySharedSE(Sound.SharedSEContainer.KIND.SELECT);
					SavableSingleton<BattleSpeed>.Instance.Save();

					App.core.currentBattle.BattleSpeedCmd(SavableSingleton<BattleSpeed>.Instance.is_speedx2);
				});
			}

			//--------------------
			// オートボタン
			//--------------------
			_autoToggle.isOn = SavableSingleton<BattleAuto>.Instance.is_auto;
			// Restoring isOn does not reach the battle, because the listener is attached
			// afterwards. So the saved auto state is sent explicitly.
			App.core.currentBattle.SetAICmd(SavableSingleton<BattleAuto>.Instance.is_auto);
			_autoToggle.onValueChanged.AddListener((bool isAuto) => {
				SavableSingleton<BattleAuto>.Instance.is_auto = isAuto;
				
				SoundManager.Instance.PlaySharedSE(Sound.SharedSEContainer.KIND.SELECT);
				SavableSingleton<BattleAuto>.Instance.Save();

				App.core.currentBattle.SetAICmd(SavableSingleton<BattleAuto>.Instance.is_auto);
			});
		}

		public GameObject CreateStageIntroAndEffect (GameObject bgPrefab)
		{
			// The completion callback starts the coroutine on this MonoBehaviour, so Unity stops
			// it if this object is destroyed.
			var bg = introAndEffect.CreateAndPlay(bgPrefab, ()=>StartCoroutine(PartyAndUIEntryOperation()));
			return bg;
		}

		IEnumerator PartyAndUIEntryOperation()
		{
			var selectedParties = App.core.selectedPartyVOs;

			var currentBattleVO = App.core.currentBattleVO;
			bool isRaid = currentBattleVO.battleType == BattleVO.BattleType.RAID;

			// Raids use the battle's party count. Other battles use the selected parties and skip
			// any that have no units.
			int partiesNum = isRaid ? currentBattleVO.partiesNum : selectedParties.Count;

			SoundManager.Instance.PlaySE(BattleSEAsset.Instance.unitAppear);

			for(int i = 0; i < partiesNum; i++) {
				if(isRaid == false && selectedParties[i].unitVOs.Count == 0) {
					continue;
				}

				// Each slot uses its own prefab by index. Slots 0–2 get fixed anchored positions,
				// and slot 0 moves when there is more than one party. Higher slots keep the
				// prefab's position.
				RectTransform partyIntro = Instantiate(EffectPrefabAsset.Instance.partyIntroPrefabs[i], introAndEffect.transform).transform as RectTransform;
				if(i == 0) {
					if(App.core.currentBattleVO.partiesNum > 1) {
						partyIntro.anchoredPosition = new Vector2(202f, -58f);
					} else {
						partyIntro.anchoredPosition = new Vector2(202f, 4f);
					}
				} else if(i == 1) {
					partyIntro.anchoredPosition = new Vector2(43f, 167f);
				} else if(i == 2) {
					partyIntro.anchoredPosition = new Vector2(378f, 119f);
				}

				// レイドの場合のパーティ名
				if(isRaid == true) {
					// In a raid, the default name image is swapped for the player name of the
					// party at the same index.
					Text name = partyIntro.FindDeep("EntryName", false).FindDeep("Text", true).GetComponent<Text>();
					GameObject defaultName = partyIntro.FindDeep("EntryName", false).FindDeep("Image", true);
					name.text = App.core.currentBattleVO.battle_partyVOs[i].player_name;
					name.gameObject.SetActive(true);
					defaultName.SetActive(false);
				}

				// Unit effects run in their own coroutine so banners keep coming. With three
				// parties, banners appear at 0, 0.3 and 0.6 s and units at 0.4, 0.7 and 1.0 s.
				// After the loop ends at 0.9 s, the extra 0.5 s wait brings TweenIn to 1.4 s, all
				// in scaled time.
				StartCoroutine(UnitsEntryEffectOperation(i));

				Destroy(partyIntro.gameObject, 2);
				yield return new WaitForSeconds(0.3f);
			}

			yield return new WaitForSeconds(0.5f);

			unitManager.gameObject.Refresh();

			TweenIn ();
		}

		IEnumerator UnitsEntryEffectOperation (int partyOrder)
		{
			yield return new WaitForSeconds (0.4f);

			// Only player units whose partyOrder matches are activated. Each unit's world position
			// is mapped into the intro canvas and shifted 50 units down for its effect.
			unitManager.playerBattleUnitList.Where (a => a.partyOrder == partyOrder).ForEach (a => {
				a.SetObjectActivation();

				var effect = Instantiate (EffectPrefabAsset.Instance.unitIntroPrefab, introAndEffect.transform).transform as RectTransform;
				var pos = Utils.WorldToRectanglePos (Camera.main, a.posAndScale.pos, Camera.main, introAndEffect.transform as RectTransform) + Vector2.down * 50;
				effect.anchoredPosition = pos;
				Destroy (effect.gameObject, 2);
			});
		}

		private void TweenIn()
		{
			faceManager.TweenIn ();
			_battleHeader.TweenIn ();

			DisposeMenuGroupTween ();
			// Slides the menu group to y 196 over 0.25 s. The tutorial check waits until the slide
			// has finished.
			_currentMenuTween = _menuGroupRT.anchoredPositionTo (0.25f, Vector2.up * 196, GoEaseType.CubicOut, false);
			_currentMenuTween.setOnCompleteHandler ((t) => {
				DisposeMenuGroupTween ();
				CheckAndPlayTutorial ();
			});
			_currentMenuTween.play ();
		}

		void DisposeMenuGroupTween()
		{
			if (_currentMenuTween != null) {
				_currentMenuTween.destroy ();
				_currentMenuTween = null;
			}
		}

		private void CheckAndPlayTutorial()
		{
			Jalriren.Core.Tutorial.TutorialDatas.KIND tutorialId;

			// Only these quest codes pick a tutorial kind. Any other code returns here, so no
			// tutorial is played.
			if (App.core.currentBattleVO.quest_code == "11011") {
				// 友情バトルの後ろ1
				tutorialId = Jalriren.Core.Tutorial.TutorialDatas.KIND.FIRST_BATTLE;
			} else if (App.core.currentBattleVO.quest_code == "11012") {
				// 友情バトルの後ろ2 リミットゲージの説明
				tutorialId = Jalriren.Core.Tutorial.TutorialDatas.KIND.SECOND_BATTLE;
			} else if (App.core.currentBattleVO.quest_code == "11019") {
				// 友情バトルの後ろ 覚醒の説明
				tutorialId = Jalriren.Core.Tutorial.TutorialDatas.KIND.LIMIT_BREAK;
			} else {
				return;
			}
			
			// The start callback freezes time, pauses the battle and disables tap effects. The end
			// callback resumes the header timer, unpauses the battle and restores the saved speed
			// scale.
			Jalriren.Core.Tutorial.TutorialPlayer.instance.Play (tutorialId, true,
				() => {
					Time.timeScale = BattleSpeed.stop;
					App.core.currentBattle.BattlePauseCmd (true);
					SceneLoader.Instance.SetTapEffectEnable (false);
				},
				() => {
					_battleHeader.PlayBattleTimer();

					App.core.currentBattle.BattlePauseCmd (false);
					Time.timeScale = SavableSingleton<BattleSpeed>.Instance.scale;
					SceneLoader.Instance.SetTapEffectEnable (true);
				}
			);
		}

		public void SetUIActive (bool active, List<PlayerBattleUnit> notRelatedPlayerUnits, List<EnemyBattleUnit> notRelatedEnemyUnits)
		{
			faceManager.gameObject.SetActive (active);
			_battleHeader.gameObject.SetActive(active);
			_menuGroupRT.gameObject.SetActive (active);
			panelManager.gameObject.SetActive (active);
			buffEffectManager.gameObject.SetActive (active);

			if (active) {
				upperUnitInfoManager.gameObject.SetActive (true);

				// Enemy info panels are shown or hidden only for living enemies with pos above
				// zero. The other units passed in do not affect this.
				notRelatedEnemyUnits.Where (a => a.enemyUnitVO.alive && a.enemyUnitVO.pos > 0).ForEach (a => {
					upperUnitInfoManager.Show (a);
				});
			} else {
				upperUnitInfoManager.gameObject.SetActive(false);

				notRelatedEnemyUnits.Where (a => a.enemyUnitVO.alive && a.enemyUnitVO.pos > 0).ForEach (a => {
					upperUnitInfoManager.Hide(a);
				});
			}
		}

		public void Dispose()
		{
			loading.Show();

			faceManager.Dispose ();
			_battleHeader.Dispose ();
			upperUnitInfoManager.Dispose ();
			buffEffectManager.Dispose ();
			introAndEffect.Dispose ();

			DisposeMenuGroupTween ();
		}

		void Update()
		{
			if (reconnectButton == null) {
				return;
			}

			if (App.core.currentBattleVO != null && App.core.currentBattleVO.battleType == BattleVO.BattleType.RAID) {
				if (_reconnectElapseTime > 0) {
					_reconnectElapseTime -= Time.deltaTime;
					reconnectButton.interactable = false;
				} else {
					reconnectButton.interactable = true;
				}
			}
		}

		/// <summary>
		/// Groups other players' units by partyOrder, leaving out the local player's units.
		/// Ordering first means keys are added in ascending order. For example, orders 2, 1, 1 give
		/// {1: two units, 2: one unit}.
		/// </summary>
		private Dictionary<int, List<PlayerBattleUnit>> CreatePlayerBattleUnitDic(List<PlayerBattleUnit> playerBattleUnitList)
		{
			var playerBattleUnitDic = new Dictionary<int, List<PlayerBattleUnit>>();
			var orderUnit =
				playerBattleUnitList.Where(a => a.unitVO.player_id != App.core.playerVO.id).OrderBy(a => a.partyOrder);
			foreach (var unit in orderUnit)
			{
				if (playerBattleUnitDic.Keys.Contains(unit.partyOrder))
				{
					playerBattleUnitDic[unit.partyOrder].Add(unit);
				}
				else
				{
					var unitList = new List<PlayerBattleUnit>();
					unitList.Add(unit);
					playerBattleUnitDic.Add(unit.partyOrder, unitList);

				}
			}
			return playerBattleUnitDic;
		}

		public void InitRestEnemyNum(int num)
		{
			_battleHeader.InitRestEnemyNum (num);
		}

		/// <summary>
		/// Clears the panel, buff cursor, info panel and buff selection for the fallen unit. Only
		/// enemy defeats lower the remaining-enemy count.
		/// </summary>
		public void OnDefeat(BattleUnitBase unit)
		{
			panelManager.OnDefeat (unit);

			buffEffectManager.SetCursorActive (unit, false);

			upperUnitInfoManager.Hide (unit);

			buffEffectManager.DiedSelectUnit (unit);

			if(unit is EnemyBattleUnit) {
				DecrimentEnemyNum();
			}
		}

		public void OnGush(BattleUnitBase unit)
		{
			panelManager.OnGush (unit);
		}

		/// <summary>
		/// Turns back on the buff cursor that OnDefeat switched off.
		/// </summary>
		public void OnReraise(BattleUnitBase unit)
		{
			panelManager.OnReraise (unit);

			buffEffectManager.SetCursorActive (unit, true);
		}

		/// <summary>
		/// 敵の残り数の減算
		/// </summary>
		private void DecrimentEnemyNum()
		{
			// When the header reports the enemy count has run out, the battle timer is paused.
			var endOfNum = _battleHeader.DecrimentEnemyText();

			// バトルタイマー 一時停止
			if(endOfNum == true) {
				_battleHeader.PauseBattleTimer ();
			}
		}

		public void PlayBattleTimer()
		{
			_battleHeader.PlayBattleTimer ();
		}

		public void PauseBattleTimer()
		{
			_battleHeader.PauseBattleTimer ();
		}

		/// <summary>
		/// スタンプボタン押下時
		/// </summary>
		public void OnClickStampButton()
		{
			// The argument selects the battle sound effect for the stamp window.
			stampModule.OnClickOpenStampButton(2);   // バトル用のSEを指定する
		}

		/// <summary>
		/// スタンプを送信
		/// </summary>
		private void SendStamp(StampMasterVO master)
		{
			// Stamp module callback set up in Initialize. Only raids send stamps, and the sender
			// is taken from the local player's own party.
			BattleVO battleVO = App.core.currentBattleVO;
			if(battleVO.battleType == BattleVO.BattleType.RAID)
			{
                // stampをお送りするparty
                BattlePartyVO myParty = BattlePartyVO.FindMyParty();

                var stamp = new Battle.BattleInfo.Stamp();
                stamp.stamp_name = master.name;
                stamp.player_id = myParty.player_id;
                stamp.in_battle = myParty.inBattle;
                App.proxy.realtimeBattleProxy.BattleNotifyStampCmd(stamp);
            }
        }

		public void UpdateSpecialPoint(float point) {
			specialGauge.UpdatePoint(point);
		}

		public void OnUseSpecialSkill() {
			faceManager.OnUseSpecialSkill();
			panelManager.ReturnToNormalSkill ();
		}

		public void OnUIUpdateBuff (Battle.BattleInfo.Buff buff)
		{
			panelManager.OnUIUpdateBuff (buff);
			faceManager.OnUIUpdateBuff (buff);
		}

		public void NotifyStamp(Battle.BattleInfo.Stamp stamp)
		{
			BattleVO battleVO = App.core.currentBattleVO;
			if(battleVO.battleType == BattleVO.BattleType.RAID)
			{
				var myPartyVO = battleVO.battle_partyVOs.FirstOrDefault(vo => vo.player_id == stamp.player_id);
				// all_party_order is turned into a zero-based balloon slot, so order 2 shows in
				// slot 1.
				var battleOrder = myPartyVO.all_party_order - 1;
                stampModule.ShowStampBalloon(stamp.player_id, stamp.stamp_name, battleOrder);
            }
		}

		public void SetAICmd()
		{
		}
		public void UnsetAICmd()
		{
		}

		public void HideLoading()
		{
			loading.Hide();
		}
		public void Reconnect()
		{
			// With no network, only a message is shown and no cooldown starts. Otherwise the
			// button is disabled for RECONNECT_LIMIT and a full sync is requested.
			if(Application.internetReachability == NetworkReachability.NotReachable) {
				SceneController.ShortMessage.Show("ネットワークに接続できません。\n接続状態を確認してください。");
			} else {
				_reconnectElapseTime = RECONNECT_LIMIT;

				App.proxy.realtimeBattleProxy.BattleSyncAllCmd();
			}
		}

		public void ShowActionPanel(int selectedUnitID, bool force)
		{
            // Reselecting the same unit does nothing. Without force, an existing selection blocks
            // the change. For example, with 5 selected, (7, false) is ignored but (7, true)
            // switches to 7.
            if(_selectedUnitID == selectedUnitID) {
                return;
            }
			if(!force && _selectedUnitID != -1){
				return;
			}
			_selectedUnitID = selectedUnitID;

			PlayerBattleUnitInfo model = unitManager.ownBattleUnitList.FirstOrDefault(a => a.unitVO.id == selectedUnitID).info;
			panelManager.UpdateSelectedUnit(model);
			faceManager.UpdateSelected(_selectedUnitID);
		}
		public void HideActionPanel(int unitID)
		{
			// Clears the selection only if the given unit is the one selected, so hiding some
			// other unit leaves the panel as it is.
			if(_selectedUnitID == unitID){
				panelManager.UpdateSelectedUnit(null);
				faceManager.UpdateSelected(-1);
				_selectedUnitID = -1;
			}
		}

		/// <summary>
		/// Passed to specialGauge.Init as its full-gauge callback. It switches the panel to the
		/// special skill, and OnUseSpecialSkill switches it back.
		/// </summary>
		public void OnMaxSpecialPoint() {
			faceManager.OnMaxSpecialPoint ();
			panelManager.ChangeToSpecialSkill ();
		}

		public void StopRepeat() {
			_repeatButtonGO.SetActive(false);
			// Setting repeatNum to zero ends repeating for the rest of the battle data. The
			// message depends on whether this is a tower battle.
			App.core.currentBattleVO.repeatNum = 0;
			var message = App.core.currentBattleVO.towerVO != null ? "連戦を終了しました" : "自動周回を停止しました。";
			SceneController.ShortMessage.Show(message);
		}

		public void PlayLimitBreakCutIn(PlayerBattleUnit unit, string skillName, Action onEnd) {
			chainCutinManager.Play(unit, skillName, onEnd);
		}

		public void HideLimitBreakName() {
			chainCutinManager.HideLimitBreakName();
		}

		/// <summary>
		/// Passes the flag straight to the panel manager's stop field.
		/// </summary>
		public void SetStopAbilityATB(bool stop) {
			panelManager.stop = stop;
		}
	}
}
