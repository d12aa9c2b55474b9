/*
 * Runs one battle from its launch until the game leaves the battle scene. The static loaders ask
 * battleProxy to start a battle. In the start callback they fill App.core.currentBattleVO and call
 * StartBattle, which opens the realtime channel and loads this scene through either a new
 * SoloBattle or the current raid battle. Update steps the active battle each frame until it
 * reports an outcome, then a victory or defeat window is shown over a screenshot. That window
 * calls ReturnMapScene, which either queues the next repeat battle or routes back to the earlier
 * scene and then shows reward, unlock and clan dialogs. The flags _inBattle, _isSuspended and
 * _ableToOpenSuspendMenu are shared by the frame loop, the pause dialogs and OnApplicationPause,
 * and they gate stepping and menu access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalriren.Battle;
using Jalriren.Battle.UI;
using Jalriren.Core;
using Jalriren.Core.Tutorial;
using Jalriren.SceneController;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Clan;
using Scenes.ExpeditionMenu.Result;
using Scenes.Matching;
using Scenes.Shared.UnitList;
using UniLinq;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController {

public class SoloBattleScene : SceneControllerBase {

    /// <summary>
    /// Turned on only after a screenshot has been placed in _resultBg, for both the victory and the
    /// defeat window.
    /// </summary>
    [SerializeField]
    GameObject _resultCanvas;

    /// <summary>
    /// Holds the screenshot texture behind the result windows; Return destroys that texture before
    /// leaving the scene.
    /// </summary>
    [SerializeField]
    RawImage _resultBg;

    [SerializeField]
    BattleResult _result;

    [SerializeField]
    Camera _battleCamera;

    [SerializeField]
    Loading _loading;

    [SerializeField]
    MyCanvasScaler _myCanvasScaler;

    [SerializeField]
    DefeatResult _defeatResult;

    /// <summary>
    /// Instantiated after the return only when the battle result carries next_matching and the
    /// matching inspection succeeded.
    /// </summary>
    [SerializeField]
    GameObject _raidLobbyScreenPrefab;

    /// <summary>
    /// Instantiated by OnClickReBattle so the player can re-pick a party without leaving the battle
    /// scene first.
    /// </summary>
    [SerializeField]
    PartyEditScreen _partyEditScreenPrefab;

    /// <summary>
    /// True from OnEnable until an outcome is reached or the defeat window opens; Update steps the
    /// battle only while it is true.
    /// </summary>
    bool _inBattle;

    /// <summary>
    /// Cleared once the battle reports CANNOT_PAUSE or the player confirms retiring. After that
    /// every Open*Menu method returns at once and OnApplicationPause only calls the base handler.
    /// </summary>
    bool _ableToOpenSuspendMenu = true;

    /// <summary>
    /// Set by Suspend and cleared by Resume; while it is set, Update returns early so no battle
    /// frame runs behind a pause dialog.
    /// </summary>
    bool _isSuspended;

    public override string sceneName {
        get {
            return "SoloBattle";
        }
    }

    public override string bgmName {
        get {
            return bgmNone;
        }
    }

    public override SceneControllerBase.DisplayType displayType {
        get {
            return SceneControllerBase.DisplayType.Battle;
        }
    }

    /// <summary>
    /// Yields the stop speed only while menus may still open and neither the load-tips overlay nor
    /// _loading is visible; in every other case it yields the normal speed.
    /// </summary>
    protected override float unSuspendedTime {
        get {
            return _ableToOpenSuspendMenu && 
                !SceneLoader.Instance.battleloadtipscontrol.gameObject.activeSelf &&
                !_loading.isActiveAndEnabled
                ? BattleSpeed.stop
                : BattleSpeed.normal;
        }
    }

    /// <summary>
    /// Resets both flags on every entry, so a scene reloaded for a repeat battle starts stepping
    /// again even if the last run ended with the flags cleared.
    /// </summary>
    protected override void OnEnable() {
        base.OnEnable();
        SceneLoader.Instance.globalMenuGO.SetActive(false);
        _inBattle = true;
        _ableToOpenSuspendMenu = true;
    }

    public void SetOverlayCanvasCamera() {
        SceneLoader.Instance.SetOverlayCanvasCamera(_battleCamera);
    }

    /// <summary>
    /// Fades the BGM over one second before the request. Because of the &amp;&amp; short-circuit,
    /// TipsViewDecision, which also initialises the tips overlay and sets the time scale, runs only
    /// for partyKind 0. The repeat counters are written into currentBattleVO only after the server
    /// start succeeds, and RepeatBattle later reads them back from there.
    /// </summary>
    public static void Load(string kindCode, int partyKind, List<int> unitIds, List<int> supportUnitIds, int a_repeatNum = 0, int a_currentRepeatNum = 0)
    {
        SoundManager.Instance.bgmPlayer.FadeOutAll(1f);
        bool viewTips = partyKind == 0 && TipsViewDecision(kindCode);
        App.proxy.battleProxy.Start(kindCode, partyKind, unitIds, supportUnitIds, viewTips, () => {
            DialogManager.DestroyChildObjects();
            App.core.currentBattleVO.quest_code = kindCode;
            App.core.currentBattleVO.repeatNum = a_repeatNum;
            App.core.currentBattleVO.currentRepeatNum = a_currentRepeatNum;
            StartBattle(false);
        });
    }

    /// <summary>
    /// Never shows load tips. towerVO must be non-null, and its current floor must hold a step
    /// whose code equals kindCode, because First throws inside the callback otherwise. That step
    /// supplies the background and BGM paths for the battle.
    /// </summary>
    public static void LoadAsTower(string kindCode, int partyKind, List<int> unitIds, List<int> supportUnitIds, int a_repeatNum = 0, int a_currentRepeatNum = 0, TowerVO towerVO = null)
    {
        SoundManager.Instance.bgmPlayer.FadeOutAll(1.0f);
        App.proxy.battleProxy.Start(kindCode, partyKind, unitIds, supportUnitIds, false, delegate
        {
            DialogManager.DestroyChildObjects();
            TowerStepMasterVO towerStepMasterVO = towerVO.currentTowerFloorMasterVO.steps.First((TowerStepMasterVO a) => a.code == kindCode);
            App.core.currentBattleVO.quest_code = kindCode;
            App.core.currentBattleVO.repeatNum = a_repeatNum;
            App.core.currentBattleVO.currentRepeatNum = a_currentRepeatNum;
            App.core.currentBattleVO.towerVO = towerVO;
            App.core.currentBattleVO.bgPath = towerStepMasterVO.bgPath;
            App.core.currentBattleVO.bgm_path = towerStepMasterVO.bgm_name;
            StartBattle(false);
        });
    }

    /// <summary>
    /// raidCode is sent as the kind code and also parsed as the party kind, so a non-numeric code
    /// throws before any request is made. The start counts as successful only if the call left
    /// App.core.currentRaidBattle set. Otherwise onError runs, and a request failure also ends in
    /// onError.
    /// </summary>
    public static void LoadAsRaid(string raidCode, List<int> unitIds, List<int> supportUnitIds, Action onStartApiCallBack, Action onError, string questCode = null) {
        App.proxy.battleProxy.Start(raidCode, int.Parse(raidCode), unitIds, supportUnitIds, false, delegate {
            if (App.core.currentRaidBattle != null) {
                onStartApiCallBack();
                App.proxy.realtimeBattleProxy.OpenBattleCh(App.core.currentBattleVO, null);
                // quest_code is assigned after onStartApiCallBack has run, so StartBattle sees the
                // questCode given here, which can be null.
                App.core.currentBattleVO.quest_code = questCode;
                SoloBattleScene.StartBattle(true);
            }
            else {
                onError();
            }
        }, delegate (WWW www) {
            onError();
        });
    }

    public static void LoadAsSpeedRun(SpeedRunVO speedRunVO, int[] partyIndexes) {
        App.proxy.battleProxy.EnterSpeedRun(speedRunVO.code, partyIndexes, delegate {
        });
    }

    public static void LoadAsHunting(HuntingVO huntingVO, int[] partyIndexes) {
        App.proxy.battleProxy.Hunt(partyIndexes, delegate {
        });
    }

    /// <summary>
    /// Marks the battle as SOLO or RAID and then loads the scene. A raid reuses
    /// App.core.currentRaidBattle. A solo battle always gets a fresh SoloBattle built from the
    /// enemy group codes in currentBattleVO. The scene's Initialize is called from the LoadScene
    /// callback.
    /// </summary>
    private static void StartBattle(bool raid) {
        App.proxy.realtimeBattleProxy.OpenBattleCh(App.core.currentBattleVO, null);
        App.core.currentBattleVO.battleType = (!raid) ? BattleVO.BattleType.SOLO : BattleVO.BattleType.RAID;
        // Records whether the quest was already cleared before this battle; ReturnMapScene later
        // treats a false value as a first clear. Codes that are null or not found leave the flag
        // unchanged.
        if (App.core.currentBattleVO.quest_code != null && MasterVO.Instance.QuestMasterDic.ContainsKey(App.core.currentBattleVO.quest_code))
        {
                App.core.currentBattleVO.isClearQuest = MasterVO.Instance.QuestMasterDic[App.core.currentBattleVO.quest_code].isCleared;
                Debug.Log(App.core.currentBattleVO.isClearQuest);
        }

            if (raid) {
            App.core.currentRaidBattle.LoadScene(delegate (SoloBattleScene c) {
                c.Initialize();
            });
        }
        else {
            App.core.currentSoloBattle = new SoloBattle() { enemy_group_codes = App.core.currentBattleVO.iEnemyGroupCodes };
            App.core.currentSoloBattle.LoadScene(delegate (SoloBattleScene c) {
                c.Initialize();
            });
        }
    }

    public void Initialize() {
    }

    /// <summary>
    /// A suspended scene skips the step entirely. When both a solo and a raid battle are set, the
    /// solo battle is chosen by ??. The cast to BaseBattle is what lets ?? combine the two
    /// different types.
    /// </summary>
    protected override void Update() {
        if (_isSuspended) {
            return;
        }
        BaseBattle currentBattle = (BaseBattle)App.core.currentSoloBattle ?? App.core.currentRaidBattle;
        if (currentBattle != null && _inBattle) {
            OnEnterFrameFor(currentBattle);
        }
    }

    /// <summary>
    /// STAY lets the battle keep running. The first CANNOT_PAUSE closes all dialogs, blocks the
    /// menus and restores normal speed; later CANNOT_PAUSE frames do nothing. Any other status ends
    /// stepping, and only WON opens the victory window while every other outcome opens the defeat
    /// window.
    /// </summary>
    void OnEnterFrameFor(BaseBattle currentBattle) {
        BaseBattle.ReturnStatus returnStatus = currentBattle.OnEnterFrame();
        switch (returnStatus) {
            case BaseBattle.ReturnStatus.STAY:
                break;
            case BaseBattle.ReturnStatus.CANNOT_PAUSE:
                if (_ableToOpenSuspendMenu) {
                    _ableToOpenSuspendMenu = false;
                    DialogManager.DestroyChildObjects();
                    Time.timeScale = BattleSpeed.normal;
                }
                break;
            default:
                Time.timeScale = BattleSpeed.normal;
                _inBattle = false;
                if (returnStatus == BaseBattle.ReturnStatus.WON) {
                    QuestPlayer.Instance.isWon = true;
                    OpenBattleResultWindow();
                }
                else {
                    OpenBattleDefeatResultWindow();
                }
                break;
        }
    }

    /// <summary>
    /// The time scale is restored first because WaitForSeconds counts scaled time; with the battle
    /// stopped, the one-second wait could otherwise last far longer.
    /// </summary>
    IEnumerator ReturnMapOperation(bool isWin) {
        Time.timeScale = BattleSpeed.normal;
        _inBattle = false;
        yield return new WaitForSeconds(1f);
        ReturnMapScene(isWin);
    }

    /// <summary>
    /// Pushes the result to battleProxy and collects the first-clear data. It then builds
    /// afterLoadingCallback, which the next scene's loader runs. Finally it either starts another
    /// repeat battle or calls Return.
    /// </summary>
    private void ReturnMapScene(bool isWin) {
        BattleResultVO battleResultVO = App.core.currentBattleVO.battleResultVO;
        App.proxy.battleProxy.UpdateAfterBattleResult(battleResultVO);
        bool isFirstCleared = (!App.core.currentBattleVO.isClearQuest);
        ItemVO firstRewardItemVO = null;
        UnitVO firstRewardUnitVO = null;
        // Only questResultVO.reward counts as a first reward, and from it only the first item and
        // the first unit are kept.
        RewardItemVO firstReward = ((battleResultVO.questResultVO != null) ? battleResultVO.questResultVO.reward : null);
        if (firstReward != null)
        {
            firstRewardItemVO = firstReward.GetItemVO(0);
            firstRewardUnitVO = ((firstReward.units != null && firstReward.units.Count != 0) ? firstReward.units[0] : null);
        }
        // Read now because the callback runs after the scene change, when QuestPlayer may hold a
        // different code.
        string currentQuestCode = QuestPlayer.Instance.questCode;
        // Runs after the next scene has loaded. It fades in, enters the global menu, may open the
        // raid lobby, shows the result dialogs and finally clears both battle references.
        Action afterLoadingCallback = delegate
        {
            Action<string> callbackAction = delegate (string raidErrorMessage)
            {
                SceneLoader.Instance.blackOutInLayer.BlackIn();
                SceneLoader.Instance.EnterGrobalMenu(false);
                // The lobby opens only when the inspection of next_matching gave an empty message.
                // A failed inspection passes its message in, and ShowDialogs then shows that
                // message as a confirmation dialog.
                if (battleResultVO.next_matching != null && string.IsNullOrEmpty(raidErrorMessage))
                {
                    Utils.NextFrameCall(delegate
                    {
                        // Expects a quest master with target_kind 3 whose first target code equals
                        // the next raid code; Find gives null when none exists.
                        QuestMasterVO nextRaidQuest = MasterVO.Instance.quest_masters.Find((QuestMasterVO a) =>
                        {
                            return a.target_kind == 3 && a.target_codes[0] == battleResultVO.next_matching.raid_code.ToString();
                        });
                        RaidLobbyScreen component = UnityEngine.Object.Instantiate(_raidLobbyScreenPrefab).GetComponent<RaidLobbyScreen>();
                        component.Initialize(nextRaidQuest.code);
                        ScreenManager.Open(component);
                    });
                }
                // Quest 11019 gets no result dialogs here, but the battle references are still
                // cleared below.
                if (currentQuestCode != "11019")
                {
                    ShowDialogs(battleResultVO.won, firstRewardItemVO, firstRewardUnitVO, isFirstCleared, raidErrorMessage, battleResultVO.clanAchievements);
                }
                App.core.currentSoloBattle = null;
                App.core.currentRaidBattle = null;
            };
            // On success Inspect's callback passes an empty string. The failure path is
            // callbackAction itself, so the string it receives becomes raidErrorMessage.
            if (battleResultVO.next_matching != null)
            {
                App.proxy.matchingProxy.Inspect(battleResultVO.next_matching, delegate
                {
                    callbackAction(string.Empty);
                }, callbackAction);
            }
            else
            {
                callbackAction(string.Empty);
            }
        };

        // Replaces the tower captured at battle start with the player's current entry of the same
        // tower_code, so the chest and step checks below read refreshed data. First throws if the
        // player no longer has that tower.
        if (App.core.currentBattleVO.towerVO != null) {
            App.core.currentBattleVO.towerVO = App.core.playerVO.towers.First((TowerVO a) => a.tower_code == App.core.currentBattleVO.towerVO.tower_code);
        }
        // Example: repeatNum 3 with currentRepeatNum 1 becomes 2; a win passing every check starts
        // another battle. The next run makes 3, which equals repeatNum and stops. When repeatNum
        // is 0 this branch never runs. The checks go in a fixed order: defeat, count reached,
        // weapon cap, tower chest cap, tower step kind 2, tower unit dead. Each stop shows a
        // confirmation dialog whose button calls Return.
        if (App.core.currentBattleVO.repeatNum > App.core.currentBattleVO.currentRepeatNum) {
            App.core.currentBattleVO.currentRepeatNum++;
            bool isTower = App.core.currentBattleVO.towerVO != null;
            string reason;
            if (!isWin) {
                // The tower and non-tower cases differ only in the wording of the message.
                reason = "戦闘に敗北したため、" + ((!isTower) ? "自動周回を停止します。" : "連戦を終了します");
                ConfirmDialog dialog = ConfirmDialog.Build("確認", reason, delegate {
                    Return(battleResultVO, isWin, afterLoadingCallback);
                }, "決定");
                DialogManager.Open(dialog);
            }
            else if (App.core.currentBattleVO.repeatNum == App.core.currentBattleVO.currentRepeatNum) {
                reason = (!isTower) ? "指定戦闘回数に達したため、自動周回を停止します。" : "塔を登りきったため、連戦を終了します。";
                ConfirmDialog dialog2 = ConfirmDialog.Build("確認", reason, delegate {
                    Return(battleResultVO, isWin, afterLoadingCallback);
                }, "決定");
                DialogManager.Open(dialog2);
            }
            else if (App.core.playerVO.weapons.Count >= App.core.playerVO.max_weapon_count) {
                reason = "装備品の所持数上限に達したため、" + ((!isTower) ? "自動周回を停止します。" : "連戦を終了します。");
                ConfirmDialog dialog3 = ConfirmDialog.Build("確認", reason, delegate {
                    Return(battleResultVO, isWin, afterLoadingCallback);
                }, "決定");
                DialogManager.Open(dialog3);
            }
            else if (App.core.currentBattleVO.towerVO != null && App.core.currentBattleVO.towerVO.chests.Count >= App.core.gameInfoVO.max_tower_chest_count) {
                reason = "宝箱が一杯のため、連戦を終了します。";
                ConfirmDialog dialog4 = ConfirmDialog.Build("確認", reason, delegate {
                    Return(battleResultVO, isWin, afterLoadingCallback);
                }, "決定");
                DialogManager.Open(dialog4);
            }
            else if (App.core.currentBattleVO.towerVO != null && App.core.currentBattleVO.towerVO.currentTowerStepMasterVO.kind == 2) {
                reason = "壁にぶつかったため、連戦を終了します。";
                ConfirmDialog dialog5 = ConfirmDialog.Build("確認", reason, delegate {
                    Return(battleResultVO, isWin, afterLoadingCallback);
                }, "決定");
                DialogManager.Open(dialog5);
            }
            else if (App.core.currentBattleVO.towerVO != null && App.core.currentBattle.uiManager.IsUnitDead) {
                reason = "ユニットが倒されたため、連戦を終了します。";
                ConfirmDialog dialog6 = ConfirmDialog.Build("確認", reason, delegate {
                    Return(battleResultVO, isWin, afterLoadingCallback);
                }, "決定");
                DialogManager.Open(dialog6);
            }
            else {
                // Only this path skips afterLoadingCallback, so no dialogs are shown and the
                // battle references are not cleared between repeats.
                RepeatBattle();
            }
        }
        else {
            Return(battleResultVO, isWin, afterLoadingCallback);
        }
    }

    /// <summary>
    /// Opens the party edit screen over the battle. It turns off the battle camera, detaches the
    /// overlay canvas camera and shows the global menu, and the close callback reverses all three.
    /// A quest found in the master table takes the quest path; otherwise selectedPartyKind 1 takes
    /// the tower path.
    /// </summary>
    public void OnClickReBattle() {
        Transform transform = UnityEngine.Object.Instantiate<PartyEditScreen>(_partyEditScreenPrefab).transform;
        PartyEditScreen partyEditScreen = transform.GetComponent<PartyEditScreen>();
        if (MasterVO.Instance.QuestMasterDic.ContainsKey(App.core.currentBattleVO.quest_code)) {
            QuestMasterVO tappedQuestMaster = MasterVO.Instance.QuestMasterDic[App.core.currentBattleVO.quest_code];
            // Confirming replays the quest through QuestPlayer with the newly chosen unit lists
            // after a pass through DummySceneController.
            partyEditScreen.Initialize(tappedQuestMaster.code, 0, tappedQuestMaster.party_count_limit, delegate (List<int> unitIds, List<int> supportUnitIds) {
                DummySceneController.Load(delegate {
                    QuestPlayer.Instance.PlayQuest(MasterVO.Instance.QuestMasterDic[tappedQuestMaster.code], unitIds, supportUnitIds, null, true);
                });
            }, null, null, delegate {
                _battleCamera.gameObject.SetActive(true);
                SceneLoader.Instance.SetOverlayCanvasCamera(_battleCamera);
                SceneLoader.Instance.globalMenuGO.SetActive(false);
            });
            ScreenManager.Open(partyEditScreen);
            _battleCamera.gameObject.SetActive(false);
            SceneLoader.Instance.SetOverlayCanvasCamera(null);
            SceneLoader.Instance.globalMenuGO.SetActive(true);
        }
        else if (App.core.selectedPartyKind == 1) {
            TowerVO tower = App.core.currentBattleVO.towerVO;
            // Both confirm callbacks ignore the lists they receive and rebuild the units from
            // App.core.selectedPartyVOs. The second callback also passes num as the repeat count,
            // with the counter starting at 0.
            partyEditScreen.InitializeAsTower(tower, delegate (List<int> unitIds, List<int> supportUnitIds) {
                DummySceneController.Load(delegate {
                    LoadAsTower(App.core.currentBattleVO.towerVO.currentTowerStepMasterVO.code, App.core.selectedPartyKind, (from a in App.core.selectedPartyVOs
                                                                                                                              from b in a.unitIdsFillZero
                                                                                                                              select b).ToList(), App.core.selectedSupporterIds, 0, 0, App.core.currentBattleVO.towerVO);
                });
            }, delegate (int num, List<int> unitIds, List<int> supportUnitIds) {
                DummySceneController.Load(delegate {
                    LoadAsTower(App.core.currentBattleVO.towerVO.currentTowerStepMasterVO.code, App.core.selectedPartyKind, (from a in App.core.selectedPartyVOs
                                                                                                                              from b in a.unitIdsFillZero
                                                                                                                              select b).ToList(), App.core.selectedSupporterIds, num, 0, App.core.currentBattleVO.towerVO);
                });
            }, delegate {
                _battleCamera.gameObject.SetActive(true);
                SceneLoader.Instance.SetOverlayCanvasCamera(_battleCamera);
                SceneLoader.Instance.globalMenuGO.SetActive(false);
            });
            ScreenManager.Open(partyEditScreen);
            _battleCamera.gameObject.SetActive(false);
            SceneLoader.Instance.SetOverlayCanvasCamera(null);
            SceneLoader.Instance.globalMenuGO.SetActive(true);
        }
    }

    /// <summary>
    /// Goes through DummySceneController.Load so the current battle scene is left before the next
    /// one starts. The party is flattened in order into one list of unitIdsFillZero entries. The
    /// carried repeatNum and currentRepeatNum let ReturnMapScene continue the count in the next
    /// battle. Tower runs reuse the current step code of the refreshed tower.
    /// </summary>
    private void RepeatBattle() {
        DummySceneController.Load(delegate {
            if (App.core.selectedPartyKind == 1) {
                TowerVO towerVO = App.core.currentBattleVO.towerVO;
                LoadAsTower(App.core.currentBattleVO.towerVO.currentTowerStepMasterVO.code, App.core.selectedPartyKind, (from a in App.core.selectedPartyVOs
                                                                                                                          from b in a.unitIdsFillZero
                                                                                                                          select b).ToList(), App.core.selectedSupporterIds, App.core.currentBattleVO.repeatNum, App.core.currentBattleVO.currentRepeatNum, towerVO);
            }
            else {
                Load(App.core.currentBattleVO.quest_code, App.core.selectedPartyKind, (from a in App.core.selectedPartyVOs
                                                                                       from b in a.unitIdsFillZero
                                                                                       select b).ToList(), App.core.selectedSupporterIds, App.core.currentBattleVO.repeatNum, App.core.currentBattleVO.currentRepeatNum);
            }
        });
        return;
    }

    /// <summary>
    /// Destroys the screenshot texture first. It then picks the next scene: a win with a stored
    /// unit code goes to the unit scene, and otherwise the choice follows preSceneName. For unknown
    /// or null scene names, afterLoadingCallback runs before the default scene loads, while the
    /// other branches hand it to the loader.
    /// </summary>
    private void Return(BattleResultVO battleResultVO, bool isWin, Action afterLoadingCallback) {
        UnityEngine.Object.Destroy((UnityEngine.Object)this._resultBg.texture);
        // A defeat discards the stored unit code, so a lost battle always falls through to the
        // routing by the earlier scene.
        if (!string.IsNullOrEmpty(App.core.returnUnitCodeFromBattle) && !isWin) {
            App.core.returnUnitCodeFromBattle = string.Empty;
        }
        if (!string.IsNullOrEmpty(App.core.returnUnitCodeFromBattle)) {
            if (isWin) {
                // Mode 2 is passed when the battle came from enhancing and 3 otherwise; the code
                // is cleared so the next battle does not return to the unit scene.
                UnitSceneController.Load(App.core.returnUnitCodeFromBattle, !App.core.isFromEnhance ? 3 : 2, afterLoadingCallback);
                App.core.returnUnitCodeFromBattle = string.Empty;
                return;
            }
        }
        string preSceneName = SceneLoader.Instance.preSceneName;
        if (preSceneName != null) {
            switch (preSceneName) {
                case "World":
                    if (isWin) {
                        string questCode;
                        // With tutorial 13 still locked, quest 21801 reopens no quest. Otherwise
                        // the quest reopens only when there is no next raid match.
                        if (!App.core.playerVO.IsUnlockTutorial(13) && App.core.currentBattleVO.quest_code == "21801")
                        {
                            questCode = string.Empty;
                        }
                        else
                        {
                            questCode = ((battleResultVO.next_matching == null) ? App.core.currentBattleVO.quest_code : string.Empty);
                        }
                        WorldSceneController.LoadWithOpenQuest(afterLoadingCallback, questCode, isWin, false);
                        break;
                    }
                    HomeSceneController.Load(false, afterLoadingCallback);
                    break;
                case "PlayerCreate":
                case "WorldStory":
                    // A win on quest 11019 goes to the asset download scene, whose callbacks both
                    // lead home; the first of them does so without afterLoadingCallback. Except
                    // for quest 11069, a win, or a loss before the story tutorial is cleared,
                    // reloads the story scene. Everything else goes home.
                    if (isWin && App.core.currentBattleVO.quest_code == "11019") {
                        AssetBundleDownloadSceneController.Load(delegate {
                            HomeSceneController.Load(false, null);
                        }, delegate {
                            HomeSceneController.Load(false, afterLoadingCallback);
                        }, afterLoadingCallback);
                    }
                    else if (App.core.currentBattleVO.quest_code != "11069" && (isWin || !App.core.playerVO.clearTutorialStory)) {
                        QuestMasterVO currentQuestMaster = null;
                        // A non-empty quest code must exist in QuestMasterDic, because the indexer
                        // throws otherwise.
                        currentQuestMaster = ((string.IsNullOrEmpty(App.core.currentBattleVO.quest_code)) ? null : MasterVO.Instance.QuestMasterDic[App.core.currentBattleVO.quest_code]);
                        // No quest master gives 0 and target_kind 7 gives 1. Any other kind gives
                        // 2 on a win and 0 on a loss; for example, target_kind 4 with a won battle
                        // gives 2.
                        int scenarioWaveKind = (currentQuestMaster != null) ? ((currentQuestMaster.target_kind != 7) ? ((!battleResultVO.won) ? 0 : 2) : 1) : 0;
                        WorldStorySceneController.ReLoad(afterLoadingCallback, scenarioWaveKind);
                    }
                    else {
                        HomeSceneController.Load(false, afterLoadingCallback);
                    }
                    break;
                case "MageWars":
                    MageWarsSceneController.Load(afterLoadingCallback);
                    break;
                case "Tower":
                    // Clears the quest and tower references before the tower scene loads. A forced
                    // reload happens when at least one repeat ran: a single battle with repeatNum
                    // 0 leaves currentRepeatNum at 0 and does not force one.
                    App.core.currentBattleVO.quest_code = null;
                    App.core.currentBattleVO.towerVO = null;
                    bool reload = App.core.currentBattleVO.currentRepeatNum > 0;
                    bool forceReload = reload;
                    TowerSceneController.Load(null, forceReload, afterLoadingCallback);
                    break;
                case "Home":
                    HomeSceneController.Load(false, afterLoadingCallback);
                    break;
                default:
                    afterLoadingCallback();
                    App.LoadDefaultScene(false, false);
                    break;
            }
        }
        else {
            afterLoadingCallback();
            App.LoadDefaultScene(false, false);
        }
    }

    /// <summary>
    /// Collects dialogs in a fixed order: area unlock, quest unlocks, first reward, tutorial
    /// navigation, raid error message and clan points. They are opened together through
    /// OpenMultiple, and nothing opens when the list is empty. A non-empty quest code must be in
    /// QuestMasterDic.
    /// </summary>
    private void ShowDialogs(bool isWin, ItemVO firstRewardItemVO, UnitVO firstRewardUnitVO, bool isFirstCleared, string raidErrorMessage, List<ClanAchievement> clanAchievements) {
        QuestMasterVO currentQuestMaster = null;
        currentQuestMaster = ((string.IsNullOrEmpty(App.core.currentBattleVO.quest_code)) ? null : MasterVO.Instance.QuestMasterDic[App.core.currentBattleVO.quest_code]);
        List<DialogBase> dialogList = new List<DialogBase>();
        if (currentQuestMaster != null) {
            if (isWin) {
                // Unlock dialogs appear only on a first-clear win, and never for quest 11011.
                if (isFirstCleared && currentQuestMaster.code != "11011") {
                    NewReleaseDialog release;
                    if (isWin && MasterVO.Instance.AreaMasterDic.ContainsKey(currentQuestMaster.release_area_code)) {
                        release = UnityEngine.Object.Instantiate(DialogManager.unlockQuestDialogPrefab).GetComponent<NewReleaseDialog>();
                        release.SetAria(MasterVO.Instance.AreaMasterDic[currentQuestMaster.release_area_code]);
                        dialogList.Add(release);
                    }
                    List<QuestMasterVO> questToBeRelease = new List<QuestMasterVO>();
                    // Candidates are quests of kind 2 or 6 that require this quest. Example: a
                    // quest requiring A and B is released when both are cleared, since the count 2
                    // equals 2. Each required code must exist in QuestMasterDic.
                    var list = from a in MasterVO.Instance.QuestMasterDic.Values
                               where a.required_quest_codes.Contains(currentQuestMaster.code) && (a.kind == 2 || a.kind == 6)
                               select a;
                    foreach (QuestMasterVO questMaster in list) {
                        if ((from a in questMaster.required_quest_codes
                             where MasterVO.Instance.QuestMasterDic[a].isCleared
                             select a).Count() == questMaster.required_quest_codes.Count) {
                            questToBeRelease.Add(questMaster);
                        }
                    }
                    // Unlocks are split into two dialogs. Eleven quests give one dialog of 8 and
                    // one of 3. Above 16, the second dialog still holds everything past the first
                    // eight.
                    if (questToBeRelease.Count > 0) {
                        release = UnityEngine.Object.Instantiate(DialogManager.unlockQuestDialogPrefab).GetComponent<NewReleaseDialog>();
                        release.SetQuest(questToBeRelease.Take(8).ToList());
                        dialogList.Add(release);
                        if (questToBeRelease.Count > 8) {
                            release = UnityEngine.Object.Instantiate(DialogManager.unlockQuestDialogPrefab).GetComponent<NewReleaseDialog>();
                            release.SetQuest(questToBeRelease.Skip(8).ToList());
                            dialogList.Add(release);
                        }
                    }
                }
            }
        }
        // When no unit is rewarded the unit list is null, while a missing item gives an empty item
        // list.
        if (firstRewardItemVO != null || firstRewardUnitVO != null) {
            GetItemDialog getItemDialog = GetItemDialog.Build((firstRewardItemVO != null) ? new List<ItemVO> {
                firstRewardItemVO
            } : new List<ItemVO>(), "初回報酬として以下のアイテムを入手しました", null, (firstRewardUnitVO != null) ? new List<UnitVO> {
                firstRewardUnitVO
            } : null, false, true);
            dialogList.Add(getItemDialog);
        }
        else {
            // The rank-up check runs here only when no first-reward dialog was queued.
            App.CheckRankUp(null, false);
        }
        if (!App.core.playerVO.IsUnlockTutorial(13) && currentQuestMaster != null && currentQuestMaster.code == "21801") {
            if (isWin) {
                NavigationMessageDialog nav = UnityEngine.Object.Instantiate(DialogManager.navigationMessageDialogPrefab).GetComponent<NavigationMessageDialog>();
                nav.Initialize(TutorialDatas.naviTextList[TutorialDatas.KIND.END][0], delegate {
                    TutorialPlayer.instance.modal.Set(TutorialDatas.targetName[TutorialDatas.KIND.END][0]);
                });
                dialogList.Add(nav);
            }
        }
        if (!string.IsNullOrEmpty(raidErrorMessage)) {
            ConfirmDialog dialog = ConfirmDialog.Build("確認", raidErrorMessage, null, "決定");
            dialogList.Add(dialog);
        }
        // clanAchievements must be non-null; the dialog is added only when the list has at least
        // one entry.
        if (clanAchievements.Count != 0) {
            ClanPtGotDialog dialog2 = UnityEngine.Object.Instantiate(DialogManager.clanPtGotDialogPrefab).GetComponent<ClanPtGotDialog>();
            dialog2.Initialize(clanAchievements);
            dialogList.Add(dialog2);
        }
        if (dialogList.Count > 0) {
            DialogManager.OpenMultiple(dialogList);
        }
    }

    /// <summary>
    /// The party list is read before the asynchronous steps. The tower refresh is requested only
    /// for party kind 1. After the screenshot, the next frame shows it as the background and hides
    /// the battle managers. The result window opens with the repeat flag on whenever repeatNum is
    /// non-zero, and its callback leads to ReturnMapScene.
    /// </summary>
    private void OpenBattleResultWindow() {
        List<BattlePartyVO> partyVOs = App.core.currentBattleVO.battle_partyVOs;
        if (App.core.selectedPartyKind == 1) {
            App.proxy.towerProxy.UpdateTowerVO(App.core.currentBattleVO.towerVO.masterVO.code);
        }
        StartCoroutine(ScreenShot.Take(delegate (Texture2D tex) {
            Utils.NextFrameCall(delegate {
                this._resultBg.texture = tex;
                this._resultBg.GetRectTransform().sizeDelta = this._myCanvasScaler.GetRectTransform().sizeDelta;
                // The background takes the canvas scaler's size and is offset by the negated panel
                // position; a panel at (0, 40) puts the background at (0, -40).
                this._resultBg.GetRectTransform().anchoredPosition = this._myCanvasScaler.panelRT.anchoredPosition * -1f;
                this._resultCanvas.SetActive(true);
                App.core.currentBattle.HideManagers();
                _result.Initialize(App.core.currentBattleVO, partyVOs, App.core.currentBattleVO.battleType == BattleVO.BattleType.RAID, delegate (bool isWin) {
                    ReturnMapScene(isWin);
                });
                _result.Show(App.core.currentBattleVO.repeatNum != 0);
            });
        }));
    }

    /// <summary>
    /// Stops stepping at once. One random tip of kind 1 supplies the background image, and when
    /// there are no tips a null background is used. The screenshot is taken 0.1 seconds after the
    /// asset arrives. The retry button of the defeat window reuses OnClickReBattle.
    /// </summary>
    private void OpenBattleDefeatResultWindow() {
        Time.timeScale = BattleSpeed.normal;
        _inBattle = false;
        List<TipsMasterVO> tipsMasterVOList = MasterVO.Instance.tips_masters.Where(a => a.kind == 1).Shuffle().ToList();
        Action<UnityEngine.Object> setTexture = delegate(UnityEngine.Object obj)
        {
            Utils.DelayCall(0.1f, delegate ()
            {
                StartCoroutine(ScreenShot.Take(delegate (Texture2D tex)
                {
                    _resultBg.texture = tex;
                    _resultBg.GetRectTransform().sizeDelta = _myCanvasScaler.GetRectTransform().sizeDelta;
                    _resultBg.GetRectTransform().anchoredPosition = _myCanvasScaler.panelRT.anchoredPosition * -1f;
                    _resultCanvas.SetActive(true);
                    App.core.currentBattle.HideManagers();
                    // The loaded object is cast straight to Texture2D, so an asset of any other
                    // type throws here.
                    Texture2D background = ((obj != null) ? (Texture2D)obj : null);
                    _defeatResult.Initialize(App.core.currentBattleVO, delegate (bool isWin)
                    {
                        ReturnMapScene(isWin);
                    }, background, App.core.currentBattleVO.battleType == BattleVO.BattleType.RAID, delegate ()
                    {
                        OnClickReBattle();
                    });
                    _defeatResult.gameObject.SetActive(true);
                }));
            }, false);
        };
        if (tipsMasterVOList.Count > 0) {
            SceneLoader.Instance.LoadAssetBundleAsync(tipsMasterVOList[0].image_path, setTexture);
        }
        else {
            setTexture(null);
        }
    }

    /// <summary>
    /// Both hooks fire back to back, so entering and quitting this scene involve no waiting step of
    /// their own.
    /// </summary>
    public override void Enter() {
        CallOnBeforeEnter();
        CallOnEnterComplete();
    }

    public override void Quit() {
        CallOnBeforeQuit();
        CallOnQuitComplete();
    }

    /// <summary>
    /// A solo battle does nothing extra while menus are blocked, the tips overlay is showing or
    /// Time.timeScale is under 0.99. Otherwise pausing opens the suspend menu. On resume the base
    /// callback reopens the realtime channel and asks for a full sync, or loads the default scene
    /// when no battle data is left.
    /// </summary>
    protected override void OnApplicationPause(bool pauseStatus) {
        if (App.core.currentBattleVO.battleType == BattleVO.BattleType.SOLO) {
            if (!_ableToOpenSuspendMenu || SceneLoader.Instance.battleloadtipscontrol.gameObject.activeSelf || Time.timeScale < 0.99f) {
                base.OnApplicationPause(pauseStatus);
                return;
            }
            if (pauseStatus) {
                OpenSuspendMenu();
            }
            base.OnApplicationPause(pauseStatus, delegate {
                if (App.core.currentBattleVO == null) {
                    App.LoadDefaultScene();
                }
                else {
                    App.proxy.realtimeBattleProxy.OpenBattleCh(App.core.currentBattleVO, delegate {
                        App.proxy.realtimeBattleProxy.BattleSyncAllCmd();
                    });
                }
            });
        }
        else {
            // Raid battles ignore the pause itself. On resume they ask the server for the battle
            // status, and only None or Finished leads on: to the raid result when a raid battle
            // still exists, and to the default scene otherwise.
            if (pauseStatus) {
                return;
            }
            App.proxy.battleProxy.Status(delegate (BattleStatusVO battleStatusVO) {
                BattleStatusVO.Status status = (BattleStatusVO.Status)battleStatusVO.status;
                if (status != BattleStatusVO.Status.Battling) {
                    switch (status) {
                        case BattleStatusVO.Status.None:
                        case BattleStatusVO.Status.Finished:
                            // The raw status 0 is logged as an error, and any other value reaching
                            // this case is logged as finished.
                            if (battleStatusVO.status == 0) {
                                Utils.LogError("ResumeRaidBattle: none");
                            }
                            else {
                                Debug.Log("ResumeRaidBattle: finished");
                            }
                            if (App.core.currentRaidBattle == null) {
                                App.LoadDefaultScene();
                            }
                            else {
                                App.core.currentRaidBattle.StartLoadResult();
                            }
                            break;
                    }
                }
                else {
                    Debug.Log("ResumeRaidBattle: battling");
                }
            });
        }
    }

    /// <summary>
    /// Suspends before the dialog opens. Retiring blocks further menus and calls Resume before
    /// Surrender, so the pause command is lifted and _isSuspended is cleared before the defeat
    /// window takes over.
    /// </summary>
    public void OpenSuspendMenu() {
        if (!_ableToOpenSuspendMenu) {
            return;
        }
        Suspend();
        YesNoDialog dialog = YesNoDialog.Build("一時停止", "リタイアしますか？", delegate {
            _ableToOpenSuspendMenu = false;
            Resume();
            Surrender();
        }, delegate {
            Resume();
        }, "リタイア", "再開");
        DialogManager.Open(dialog);
    }

    public void OpenStopRepeatMenu() {
        if (!_ableToOpenSuspendMenu) {
            return;
        }
        Suspend();
        bool isTower = App.core.currentBattleVO.towerVO != null;
        string title = (!isTower) ? "自動周回の停止" : "連戦の終了";
        string text = (!isTower) ? "自動周回を停止しますか？" : "連戦を終了しますか？";
        // Stopping the repeat resumes the running battle; only the repeat chain ends, through the
        // UI manager.
        YesNoDialog dialog = YesNoDialog.Build(title, text, delegate {
            Resume();
            App.core.currentBattle.uiManager.StopRepeat();
        }, delegate {
            Resume();
        }, (!isTower) ? "停止" : "終了", "戻る");
        DialogManager.Open(dialog);
    }

    public void OpenTutorialList() {
        if (!_ableToOpenSuspendMenu) {
            return;
        }
        Suspend();
        var list = TutorialListDialog.Build("SoloBattle", delegate
        {
            Resume();
        });
        DialogManager.Open(list);
    }

    /// <summary>
    /// Unlike OpenSuspendMenu, this does not suspend, so the battle keeps running behind the
    /// dialog, and it leaves _ableToOpenSuspendMenu unchanged.
    /// </summary>
    public void OpenRetireMenu() {
        if (!_ableToOpenSuspendMenu) {
            return;
        }
        YesNoDialog dialog = YesNoDialog.Build("確認", "リタイアしますか？", delegate {
            Surrender();
        }, null, "リタイア", "再開");
        DialogManager.Open(dialog);
    }

    /// <summary>
    /// Stops time first, then sends the force-win command over the realtime channel.
    /// </summary>
    public void ForceWin() {
        Time.timeScale = BattleSpeed.stop;
        App.proxy.realtimeBattleProxy.ForceWinCmd();
    }

    public void ForceUnitDeath() {
        // This and the next two methods put a debug cursor on the panel manager for one command
        // type and leave the target to the player.
        App.core.currentBattle.uiManager.panelManager.CreateDebugCursor(ActiveAbilityEffectMasterVO.CmdType.UnitDeath);
    }

    public void ForceInvincible() {
        App.core.currentBattle.uiManager.panelManager.CreateDebugCursor(ActiveAbilityEffectMasterVO.CmdType.Invincible);
    }

    public void ForceTpMax() {
        App.proxy.realtimeBattleProxy.TpMaxCmd();
    }

    public void ForceRecast() {
        App.core.currentBattle.uiManager.panelManager.CreateDebugCursor(ActiveAbilityEffectMasterVO.CmdType.Recast);
    }

    /// <summary>
    /// Pauses the battle, turns off tap effects, sets the stop speed and raises _isSuspended so
    /// Update skips frames.
    /// </summary>
    private void Suspend() {
        App.core.currentBattle.BattlePauseCmd(true);
        SceneLoader.Instance.SetTapEffectEnable(false);
        Time.timeScale = BattleSpeed.stop;
        _isSuspended = true;
    }

    /// <summary>
    /// Restores the speed the player chose in BattleSpeed rather than the normal speed, then hides
    /// the loading overlay and sets its alpha back to full.
    /// </summary>
    private void Resume() {
        App.core.currentBattle.BattlePauseCmd(false);
        Time.timeScale = BattleSpeed.Instance.scale;
        _isSuspended = false;
        SceneLoader.Instance.SetTapEffectEnable(true);
        _loading.Hide();
        _loading.SetAlphaColor(1f);
    }

    /// <summary>
    /// A solo battle takes precedence over a raid. The defeat window opens even when neither battle
    /// is set.
    /// </summary>
    public void Surrender() {
        if (App.core.currentSoloBattle != null) {
            App.core.currentSoloBattle.Surrender();
        }
        else if (App.core.currentRaidBattle != null) {
            App.core.currentRaidBattle.Surrender();
        }
        OpenBattleDefeatResultWindow();
    }

    /// <summary>
    /// Disposes the current battle and clears the battle assets, then shows the global menu again,
    /// which OnEnable hid.
    /// </summary>
    public override void Dispose() {
        base.Dispose();
        if (App.core.currentBattle != null) {
            App.core.currentBattle.Dispose();
        }
        BattleAssets.Instance.Clear();
        SceneLoader.Instance.globalMenuGO.SetActive(true);
    }

    /// <summary>
    /// Only a quest of kind 1 with first-contact enemies shows tips; in that case it also
    /// initialises the tips overlay and sets normal speed. The code must exist in QuestMasterDic,
    /// because the indexer throws otherwise.
    /// </summary>
    private static bool TipsViewDecision(string quetcode) {
        QuestMasterVO qm = MasterVO.Instance.QuestMasterDic[quetcode];
        if (qm.kind == 1 && qm.sarchFirstContactEnemies != null) {
            SceneLoader.Instance.battleloadtipscontrol.Initialize(qm.sarchFirstContactEnemies);
            Time.timeScale = BattleSpeed.normal;
            return true;
        }
        return false;
    }
}

}
