/*
 * Builds and drives the world map. Initialize creates one area symbol per open quest area and per
 * open tower area, hands callbacks to the quest and tower list managers, and gives the symbols to
 * the off-screen cursor. Opening a list disables pinch and hides the other symbols, the cursors
 * and the achievement button. Opening an info screen hides the list and the symbols, and closing
 * it shows the list and that area's symbol again. ReturnToWorld restores the full map. The static
 * DeliveryQuestCode remembers the last opened quest with target_kind 2 so that a later quest entry
 * can reopen it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.Core.Tutorial;
using Jalriren.SceneController;
using Jalriren.VO;
using Jalriren.Util;
using Scenes.Shared;
using Scenes.Shared.UnitList;
using Scenes.Home.Achievement;

namespace Scenes.World
{
    public class WorldManager : MonoBehaviour
    {
        [SerializeField] private GameObject _worldAreaSymbolBase;
        [SerializeField] private GameObject _worldTowerAreaSymbolBase;
        [SerializeField] private Transform _areaSymbolsParent;
        [SerializeField] private PinchEventHandler _pinchEventHandler;
        [SerializeField] private WorldQuestListManager _worldQuestListManager;
        [SerializeField] private WorldTowerListManager _worldTowerListManager;
        [SerializeField] private WorldOutDisplayCursor _worldOutDisplayCursor;
        [SerializeField] private GameObject _towerInfoScreenPrefab;
        [SerializeField] private QuestInfoScreenContainer _questInfoScreenContainer;
        [SerializeField] private GameObject _partyEditScreenPrefab;
        [SerializeField] private GameObject _achieveButtonGO;
        [SerializeField] private GameObject _achievementDialogPrefab;

        /// <summary>
        /// Static, so it outlives this instance and a reload of the World scene. OpenQuestInfo sets
        /// it for target_kind 2 quests and clears it for other quests; InitializeWithOpenQuest
        /// clears it once it has used it.
        /// </summary>
        private static string DeliveryQuestCode;

        /// <summary>
        /// Filled by MakeWorldMap and searched by area code to show, hide and refresh symbols.
        /// </summary>
        private List<WorldAreaSymbol> _worldAreaSymbols = new List<WorldAreaSymbol>();

        public void InitializeWithOpenQuest(string questCode, bool isWin, bool isWorldScene)
        {
            //クエストクリア時の演出が表示されている途中にワールドが開いた際の処理
            if (!string.IsNullOrEmpty(DeliveryQuestCode) && !string.IsNullOrEmpty(questCode))
            {
                // A stored code replaces the passed one only when both are non-empty. For example,
                // stored "A" and passed "B" opens quest A and clears the store, while an empty
                // passed code leaves the store untouched.
                questCode = DeliveryQuestCode;
                DeliveryQuestCode = string.Empty;
            }

            //ワールドシーンが表示されている時は初期化はしない
            if (!isWorldScene) Initialize(isWin);

            // The area list opens instantly with the quest's unit code. A target_kind 2 quest then
            // goes on to its info screen, which stores its code again.
            if (!string.IsNullOrEmpty(questCode))
            {
                var master = MasterVO.Instance.QuestMasterDic[questCode];

                OpenQuestList(master.areaMaster.code, true, master.unit_code);
                // 防衛クエストで、クリア時にクエストインフォ画面を開く
                if (master.target_kind == 2)
                    OpenQuestInfo(questCode, false);
            }
        }


        public void InitializeWithOpenTower(string towerCode = "")
        {
            // Tower entry always builds the map. Only the first open area master with kind 2 is
            // opened; if there is none, nothing opens and towerCode is ignored.
            Initialize(false);

            var towerAreaMaster = MasterVO.Instance.area_masters.FirstOrDefault(a => a.kind == 2 && a.isOpen);
            if (towerAreaMaster != null)
            {
                OpenTowerList(towerAreaMaster.code, true);

                if (!string.IsNullOrEmpty(towerCode))
                {
                    OpenTowerInfo(towerCode);
                }
            }
        }

        private void Initialize(bool isWin)
        {
            _pinchEventHandler.Initialize();

            // Both list managers receive the info openers and ReturnToWorld as callbacks, which is
            // how selections and back actions in the lists reach this class.
            _worldQuestListManager.Initialize(OpenQuestInfo, ReturnToWorld, OnAreaRewardReceived, isWin);
            _worldTowerListManager.Initialize(OpenTowerInfo, ReturnToWorld);

            MakeWorldMap();

            // Runs after MakeWorldMap because the cursor creates one entry per symbol already in
            // _worldAreaSymbols; a symbol added later would have no cursor.
            _worldOutDisplayCursor.Initialize(_worldAreaSymbols);
        }

        private void MakeWorldMap()
        {
            //クエスト配置
            foreach (var areaVO in App.core.playerVO.areas.Where(a => a.master.isOpen).ToList())
            {
                // Quest symbols come from the player's areas whose master is open. Each click
                // handler captures its own areaVO and opens that area's list with the normal fade.
                CreateWorldareaSymbolFor(areaVO, () =>
                {
                    OpenQuestList(areaVO.area_code, false);
                });
            }

            //タワー配置
            foreach (var areaMaster in MasterVO.Instance.area_masters.Where(a => a.kind == 2 && a.isOpen))
            {
                // Tower areas come from the master list (kind 2 and open) rather than from player
                // data, so a new AreaVO carrying only the area code is built for each.
                var areaVO = new AreaVO() { area_code = areaMaster.code };
                CreateWorldareaSymbolFor(areaVO, () =>
                {
                    OpenTowerList(areaVO.area_code, false);
                });
            }
        }

        private void CreateWorldareaSymbolFor(AreaVO areaVO, Action onClick)
        {
            WorldAreaSymbol symbol;

            // Any master kind other than 1 takes the tower symbol prefab; kind 1 takes the normal
            // area prefab.
            symbol = Instantiate(areaVO.master.kind != 1 ? _worldTowerAreaSymbolBase : _worldAreaSymbolBase).GetComponent<WorldAreaSymbol>();
            symbol.transform.SetParent(_areaSymbolsParent, false);

            // Every symbol gets OnAreaRewardReceived, so a reward claimed on the map goes through
            // the same path as one claimed from the quest list.
            symbol.Initialize(areaVO, onClick, OnAreaRewardReceived);

            _worldAreaSymbols.Add(symbol);
        }

        private void InActiveOtherAreaSymbol(string code = "")
        {
            // Hides each symbol whose code differs from code. With the default empty string, every
            // symbol with a non-empty code is hidden, which is how the info openers use it.
            var targetSymbols = _worldAreaSymbols.FindAll(a => a.areaMasterVO.code != code);
            foreach (var targetSymbol in targetSymbols) 
            {
                targetSymbol.gameObject.SetActive(false);
             }
        }

        private void ActiveSelectAreaSymbol(string code = "")
        {
            // A code shows only the first symbol with that code and leaves the others as they are;
            // an empty code shows all of them.
            if (!string.IsNullOrEmpty(code))
            {
                var targetSymbol = _worldAreaSymbols.Find(a => a.areaMasterVO.code == code);
                targetSymbol.gameObject.SetActive(true);
            }
            else 
            {
                foreach (var targetSymbol in _worldAreaSymbols)
                {
                    targetSymbol.gameObject.SetActive(true);
                }
            }
        }

        private void OpenQuestList(string areaCode, bool quickFadeIn, int unitCode = 0)
        {
            // While a list is open, pinch is off and the symbol icons, other symbols, cursors and
            // achievement button are hidden. ReturnToWorld undoes each of these steps.
            _pinchEventHandler.enabled = false;

            _worldAreaSymbols.ForEach(a => a.SetDispIcons(false));

            InActiveOtherAreaSymbol(areaCode);

            _worldQuestListManager.gameObject.SetActive(true);
            _worldQuestListManager.Open(areaCode, quickFadeIn, unitCode);

            _worldOutDisplayCursor.Hide();

            _achieveButtonGO.SetActive(false);
        }

        private void OpenTowerList(string areaCode, bool quickFadeIn)
        {
            // Same steps as OpenQuestList, using the tower list manager instead.
            _pinchEventHandler.enabled = false;

            _worldAreaSymbols.ForEach(a => a.SetDispIcons(false));

            InActiveOtherAreaSymbol(areaCode);

            _worldTowerListManager.gameObject.SetActive(true);
            _worldTowerListManager.Open(areaCode, quickFadeIn);

            _worldOutDisplayCursor.Hide();

            _achieveButtonGO.SetActive(false);
        }

        private void OpenQuestInfo(string questCode, bool isDirectOpenPartyEdit)
        {
            var master = MasterVO.Instance.QuestMasterDic[questCode];

            // target_kind 2 opens the delivery screen, whose second callback reports a clear to
            // the quest list, and stores the code for InitializeWithOpenQuest.
            if (master.target_kind == 2)
            {
                // ディフェンスインフォ画面を開く
                _questInfoScreenContainer.OpenDelivery(questCode, () =>
                {
                    CloseQuestInfo(master.area_code);
                },
                () =>
                {
                    _worldQuestListManager.OnClearDeliveryQuest(questCode);
                });

                DeliveryQuestCode = questCode;
            }
            else
            {
                // Any other quest clears the stored code, so only the most recently opened quest
                // info decides what gets reopened.
                DeliveryQuestCode = string.Empty;

                if (!isDirectOpenPartyEdit)
                {
                    _questInfoScreenContainer.Open(questCode, () =>
                    {
                        CloseQuestInfo(master.area_code);
                    },
                    () =>
                    {
                        // The normal info screen's second callback rebuilds the quest list with
                        // argument 0.
                        _worldQuestListManager.CreateQuestList(0);
                    });
                }
                else
                {
                    // クエスト情報画面を飛ばしてパーティー編成を直接開く場合
                    var prefab = Instantiate(_partyEditScreenPrefab).GetComponent<PartyEditScreen>();
                    // The party edit screen is limited to the quest's party_count_limit. On
                    // confirm, the quest is played with the chosen unit and support unit ids;
                    // closing returns to the list, as closing an info screen does.
                    prefab.Initialize(questCode, 0, master.party_count_limit, (unitIds, supportUnitIds) =>
                    {
                        QuestPlayer.Instance.PlayQuest(MasterVO.Instance.QuestMasterDic[master.code], unitIds, supportUnitIds, null, false);
                    },
                    null,
                    null,
                    () =>
                    {
                        CloseQuestInfo(master.area_code);
                    });
                    ScreenManager.Open(prefab, false, true, true);
                }
            }

            // Whichever screen opened, the quest list and the symbols stay hidden until
            // CloseQuestInfo shows the list and that area's symbol.
            _worldQuestListManager.gameObject.SetActive(false);
            InActiveOtherAreaSymbol(string.Empty);
        }

        private void OpenTowerInfo(string towerCode)
        {
            var master = MasterVO.Instance.TowerMasterDic[towerCode];

            // Below tower_useable_rank, only a short message appears, saying the tower unlocks at
            // that player rank. The method returns before the list or the symbols are hidden.
            if (App.core.playerVO.rank < App.core.gameInfoVO.tower_useable_rank)
            {
                ShortMessage.Show($"{master.name}はプレイヤーRANK{App.core.gameInfoVO.tower_useable_rank}になると解放されます");
                return;
            }

            var screen = Instantiate(_towerInfoScreenPrefab).GetComponent<TowerInfoScreen>();
            screen.Initialize(master, () =>
            {
                CloseTowerInfo(master.area_code);
            });
            ScreenManager.Open(screen, true, true, true);

            // As with quests, the tower list and the symbols stay hidden until CloseTowerInfo
            // brings back the list and that area's symbol.
            _worldTowerListManager.gameObject.SetActive(false);
            InActiveOtherAreaSymbol(string.Empty);
        }

        private void OnAreaRewardReceived(string areaCode)
        {
            // The reward request goes through the area proxy. Only in its callback is the received
            // item shown and the reward display refreshed on both the quest list and the matching
            // symbol.
            App.proxy.areaProxy.RewardReceive(areaCode, getitemVO =>
            {
                var getItemDialog = GetItemDialog.Build(new List<ItemVO> { getitemVO }, "クエスト進行報酬として以下のアイテムを入手しました");
                DialogManager.Open(getItemDialog, false, false);

                //各エリアについている報酬アイコンを更新
                _worldQuestListManager.UpdateAreaReward();
                _worldAreaSymbols.Find(a => a.areaMasterVO.code == areaCode).UpdateRewardIcon();
            });
        }

        public void ReturnToWorld()
        {
            // Restores the state left by OpenQuestList or OpenTowerList: both lists are hidden,
            // the icons and every symbol are shown, and pinch, cursors and the achievement button
            // are back on.
            _worldQuestListManager.gameObject.SetActive(false);
            _worldTowerListManager.gameObject.SetActive(false);

            _worldAreaSymbols.ForEach(a => a.SetDispIcons(true));
            ActiveSelectAreaSymbol(string.Empty);

            _pinchEventHandler.enabled = true;

            _worldOutDisplayCursor.Show();

            _achieveButtonGO.SetActive(true);
        }

        private void CloseQuestInfo(string area_code)
        {
            // Undoes the hiding done by OpenQuestInfo, but only for the closed quest's area; other
            // symbols stay hidden while the list is open.
            _worldQuestListManager.gameObject.SetActive(true);
            ActiveSelectAreaSymbol(area_code);
        }
        private void CloseTowerInfo(string area_code)
        {
            _worldTowerListManager.gameObject.SetActive(true);
            ActiveSelectAreaSymbol(area_code);
        }

        public void OnClickAchievementButton()
        {
            // Achievements are loaded first, and the window opens only in the callback. While
            // tutorial 14 is not unlocked, navigation text 0 for ACHIEVEMENT opens on top, and
            // closing it shows tutorial 14.
            App.proxy.achievementProxy.LoadAchievements(() =>
            {
                var prefab = Instantiate(_achievementDialogPrefab).GetComponent<MainAchievementWindow>();
                prefab.Initialize(null);
                DialogManager.Open(prefab, true, false);

                if (!App.core.playerVO.IsUnlockTutorial(14))
                {
                    //ナビメッセージ
                    var nav_message_prefab = Instantiate(DialogManager.navigationMessageDialogPrefab).GetComponent<NavigationMessageDialog>();
                    nav_message_prefab.Initialize(TutorialDatas.naviTextList[TutorialDatas.KIND.ACHIEVEMENT][0], () => App.proxy.tutorialProxy.Show(14, null));
                    DialogManager.Open(nav_message_prefab, true, false);
                }
            });
        }

        public void PlayDecideSE()
        {
            SoundManager.Instance.PlaySharedSE(Jalriren.Sound.SharedSEContainer.KIND.DECIDE);
        }
    }
}
