/*
 * Runs the raid matching lobby, where up to three players edit a main party and a support party
 * and then start a shared battle. Initialize reads the quest and raid masters, then wires the
 * messaging callbacks, the poll timer and the matching status and member-count subscriptions. It
 * then fills the member slots, the own edit parties, the orb count and the total power. Unit edits
 * go through OnClickPartyUnit, OnClickUnitList, SwapUnitData and SetUnitToInfo, which all end in
 * removeSupportUnit or SetUnitStates to keep support slots consistent with the main party. Ready,
 * decide, close, timeout, pause and server status changes all leave through QuitLobby or the
 * battle loader, after DisposeSubscriptions has dropped the shared subscriptions.
 */
using Jalriren.Core;
using Jalriren.Proxy;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.Util;
using Jalriren.VO;
using LitJson;
using Scenes.Shared;
using Scenes.Shared.UnitList;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Linq;
using System;

namespace Scenes.Matching
{
    public class RaidLobbyScreen : ScreenBase
    {
        /// <summary>
        /// Display state of an edit slot; GetUnitDataState returns it cast to int, so the
        /// declaration order fixes the numbers 0, 1 and 2.
        /// </summary>
        public enum UNIT_STATE
        {
            NORMAL,
            PRIORITY,
            SELECTED
        }
        public const int PARTY_KIND_FOR_RAID = -1; // int.Parse(Q018) でqcode取れるようにしました
        /// <summary>
        /// Lifecycle of the lobby; Update and OnApplicationPause skip their work in SLEEP or
        /// UNCONNECTED.
        /// </summary>
        private enum State
        {
            NORMAL = 1,
            UNCONNECTED,
            SLEEP
        }
        /// <summary>
        /// Sort key shared through the static currentFilterType; NextFilterType cycles it by its
        /// int value, so the order here decides the cycle.
        /// </summary>
        public enum FILTER_TYPE
        {
            COST,
            EXP,
            GROUP,
            HP,
        }

        [SerializeField] private Animator _animator = null;
        [SerializeField] private Animator _partyUnitAnimator = null;
        [SerializeField] private Text _raidPartyNumText = null;
        /// <summary>
        /// Member slots for the three raid players, filled in order with the local player first;
        /// entries may be null and every loop over it skips them.
        /// </summary>
        [SerializeField] private List<RaidLobbyItem> _raidLobbyItemList = null;
        /// <summary>
        /// Own edit parties, read through MAIN_PARTY_INDEX 0 and SUPPORT_PARTY_INDEX 1; most unit
        /// code assumes both exist and hold four slots each.
        /// </summary>
        [SerializeField] private List<RaidLobbyEditItem> _editPartyList = null;
        [SerializeField] private PartyEditUnitListWindow _partyEditUnitListWindow = null;
        [SerializeField] private GameObject _footerGO = null;
        [SerializeField] private Button _helpButton = null;
        [SerializeField] private GameObject _filterButtonGO = null;
        [SerializeField] private Button _startButton = null;
        [SerializeField] private GameObject _readyButton = null;
        [SerializeField] private Text _startButtonLabel = null;
        [SerializeField] private GameObject _waitDialog = null;
        [SerializeField] private ImageNum _remainingMinuteImageNum = null;
        [SerializeField] private ImageNum _remainingSecondImageNum = null;
        [SerializeField] private StampModule _stampModule = null;
        [SerializeField] private RaidComment _raidComment = null;
        [SerializeField] private GameObject _ownerButtonParentGO = null;
        [SerializeField] private GameObject _specialGroupGO = null;
        [SerializeField] private GameObject _unitSpecialOffGO = null;
        [SerializeField] private GameObject _unitSpecialCheckGO = null;
        [SerializeField] private GameObject _weaponSpecialOffGO = null;
        [SerializeField] private GameObject _weaponSpecialCheckGO = null;
        [SerializeField] private GameObject _specialInfoDialogPrefab = null;
        [SerializeField] private Toggle _battlePartyTab = null;
        [SerializeField] private Toggle _supportPartyTab = null;
        [SerializeField] private GameObject _supportPartyLock = null;
        [SerializeField] private GameObject _supportUnitDetailGO = null;
        [SerializeField] private UnitInfoDialog _supportedUnitInfoDialog = null;
        [SerializeField] private SupportUnitInfo _supportUnitInfo = null;
        [SerializeField] private StatusDisplay _statusDisplay = null;
        [SerializeField] private AttrRegistDisplay _attrRegistDisplay = null;
        [SerializeField] private DiffStatusDisplay _diffStatusDisplay = null;
        [SerializeField] private DiffAttrRegistDisplay _diffAttrRegistsDisplay = null;
        [SerializeField] private ImageNum _sumPower = null;
        /// <summary>
        /// Buttons for adding NPC helpers; SetParties shows only the first while one member is
        /// present and only the second while two are.
        /// </summary>
        [SerializeField] private List<GameObject> _npcButtons = null;
        [SerializeField] private RawImage _orbImage = null;
        [SerializeField] private Text _orbPossessionNum = null;
        [SerializeField] private SEData _matchSE = null;

        private State _state = State.NORMAL;
        /// <summary>
        /// Set only after the server confirms SetReady; once true, OnClickPartyUnit and
        /// SwapUnitData ignore further edits.
        /// </summary>
        private bool _isReady = false;

        /// <summary>
        /// Number of own main parties edited here; SetGameObjects drops non-support edit items at
        /// or beyond this index, and UpdatePartyVOs replaces stored parties below it.
        /// </summary>
        private int _partyNum = 1;
        /// <summary>
        /// 100 is out of range for both lists, so GetCurrenctSelectUnitInfo returns null and no
        /// slot counts as selected until OnClickPartyUnit sets real indices.
        /// </summary>
        private int _currentPartyIndex = 100;
        private int _currentUnitIndex = 100;
        private const int MAIN_PARTY_INDEX = 0;
        private const int SUPPORT_PARTY_INDEX = 1;
        private int _kind = PARTY_KIND_FOR_RAID;

        private Action _onDecideCallback = null;
        private IDisposable _pollSubscription = null;
        private IDisposable _stateSubscription = null;
        private IDisposable _joinSubscription = null;
        /// <summary>
        /// True while a help call is in flight; WaitJoin holds the member refresh until it clears.
        /// </summary>
        private bool _waitJoin = false;
        /// <summary>
        /// Holds the running WaitJoin coroutine so that several member-count changes in a row start
        /// only one refresh.
        /// </summary>
        private Coroutine _currentCoroutine = null;
        private bool _isOwner = false;
        /// <summary>
        /// Remaining recruitment seconds taken from the server at Initialize; Update counts down
        /// from it and treats 0 as already expired.
        /// </summary>
        private ReactiveProperty<float> _restTime = new ReactiveProperty<float>(0);

        /// <summary>
        /// True when any unit in the own edit parties is flagged special, or when any filled member
        /// slot reports a special unit.
        /// </summary>
        private bool containSpecialUnit
        {
            get
            {
                return _editPartyList
                    .Where(a => a != null)
                    .SelectMany(a => a.unitList)
                    .Count(a => a.isSpecial) != 0
                    || _raidLobbyItemList.Count(a => a != null && a.containSpecialUnit) != 0
                    ;
            }
        }

        /// <summary>
        /// Same test as containSpecialUnit, but for units with a special weapon equipped.
        /// </summary>
        private bool containSpecialWeapon
        {
            get
            {
                return _editPartyList
                    .Where(a => a != null)
                    .SelectMany(a => a.unitList)
                    .Count(a => a.isEquipSpecialWeapon) != 0
                    || _raidLobbyItemList.Count(a => a != null && a.containSpecialWeapon) != 0
                    ;
            }
        }

        public static FILTER_TYPE currentFilterType = FILTER_TYPE.EXP;

        /// <summary>
        /// Milliseconds within the current hour when the countdown started, from minute, second and
        /// millisecond; Update measures elapsed time against it.
        /// </summary>
        private float fStartTime = 0;

        QuestMasterVO _questMaster;
        RaidMasterVO _raidMaster;
        List<int> _unitIds;
        List<int> _supportUnitIds;
        string _code;

        TowerVO _towerVO = null;
        /// <summary>
        /// Unit sort position saved at Initialize and written back in Close, so that changes made
        /// in this lobby's list do not persist.
        /// </summary>
        int _position_cache;

        /// <summary>
        /// With the default kind of -1 the party kind is the quest code parsed as an int, so a
        /// non-numeric code makes int.Parse throw a FormatException.
        /// </summary>
        private int _partyKind
        {
            get
            {
                return _kind != PARTY_KIND_FOR_RAID ? _kind : int.Parse(_code);
            }
        }

        /// <summary>
        /// Steps the filter by one and wraps by the number of enum names. From GROUP (2) the next
        /// value 3 is bumped to 4, and 4 % 4 gives COST, so the cycle runs COST, EXP, GROUP, COST.
        /// The kind argument is not read.
        /// </summary>
        public static FILTER_TYPE NextFilterType(PartyVO.KINDS kind = PartyVO.KINDS.MAIN)
        {
            int next = (int)currentFilterType + 1;

            if (next == 3)
            {
                ++next;
            }

            return (FILTER_TYPE)(next % Enum.GetNames(typeof(FILTER_TYPE)).Length);
        }

        public void Initialize(string questCode)
        {
            _supportPartyTab.interactable = true;

            // The support lock stays visible while the player's rank is below the rank needed for
            // support units; OnClickSupportTab applies the same check.
            _supportPartyLock.SetActive(!(App.core.gameInfoVO.support_unit_useable_rank <= App.core.playerVO.rank));
            _code = questCode;

            // The battle tab starts non-interactive and becomes usable only after switching to the
            // support tab.
            _battlePartyTab.interactable = false;

            // The intro animation waits one frame before playing.
            Utils.DelayFrameCall(1, () =>
            {
                _animator.PlayInAnimation(-1, Mathf.NegativeInfinity);
            });

            // Ownership decides the owner-only buttons, comment editing, the orb item required and
            // whether leaving calls Quit or Cancel.
            _isOwner = App.core.currentMatchingVO.owner_id == App.core.playerVO.id;

            _ownerButtonParentGO.SetActive(_isOwner);
            if (!_isOwner)
            {
                // Non-owners have the owner buttons hidden, so the filter button takes the help
                // button's place.
                _filterButtonGO.transform.position = _helpButton.transform.position;
            }
            else
            {
                _raidComment.Initialize(UpdateComment);
            }

            _questMaster = MasterVO.Instance.QuestMasterDic[questCode];
            // The raid master is keyed by the quest's first target code parsed as an int.
            _raidMaster = MasterVO.Instance.RaidMasterDic[int.Parse(_questMaster.target_codes[0])];

            App.proxy.fayeProxy.onStampReceive = ReceivePlayerStamp;

            _stampModule.Initialize(MasterVO.Instance.stamp_masters, stampMaster =>
            {
                App.proxy.matchingProxy.Stamp(stampMaster.name, null);
            });

            App.proxy.fayeProxy.onChangePartyReceive = ReceiveChangeParty;

            _restTime.Value = App.core.currentMatchingVO.left_sec;
            DateTime now = App.Now;
            // The start is stored as milliseconds within the hour, for example 12:34.567 gives
            // 12*60000 + 34*1000 + 567 = 754567.
            fStartTime = now.Minute * 60 * 1000 + now.Second * 1000 + now.Millisecond;

            SetPollTimer();
            SetGameObjects();

            // Status 5 or 6 closes the matching channel, clears the current matching and quits; 6
            // passes the kick flag so that QuitLobby skips the cancel request for non-owners.
            _stateSubscription = App.core.currentMatchingVO.reactiveStatus.Subscribe(a =>
            {
                if (a == 5 || a == 6) // OWNER_QUIT || KICKED
                {
                    if (App.core.currentMatchingVO != null)
                    {
                        App.proxy.fayeProxy.CloseMatchingCh(App.core.currentMatchingVO.id);
                        App.core.currentMatchingVO = null;
                    }

                    QuitLobby("募集が中断されました", a == 6);
                }
            });
            // Each change in the member count schedules a single WaitJoin refresh unless one is
            // already pending.
            _joinSubscription = App.core.currentMatchingVO.reactiveRaidPlayerVOs.ObserveCountChanged().Subscribe(count =>
            {
                if (_currentCoroutine == null)
                {
                    _currentCoroutine = StartCoroutine("WaitJoin");
                }
            });

            App.core.currentMatchingVO.isJoinRoomSceneLoaded.Value = true;

            // SetGameObjects must run first, since it fills the edit parties that SetParties,
            // SetSumPower and SetUnitStates read.
            SetParties();

            SetOrbInfo();

            _position_cache = SavableSingleton<FilterStatus>.Instance.unit_position;

            SetSumPower();

            // FILTER_TYPEの容量が変わった時に破綻しないように、雑だが、宣言から処理を移してある
            currentFilterType = (FILTER_TYPE)((int)PartyEditScreen.currentFilterType % Enum.GetNames(typeof(FILTER_TYPE)).Length);
            UpdateFilter();

            SetUnitStates();
        }

        // UIに再設定
        void SetParties()
        {
            SoundManager.Instance.PlaySE(_matchSE);
            // The member count is shown against a fixed maximum of three.
            _raidPartyNumText.text = App.core.currentMatchingVO.member_count + "/" + 3;

            // OrderByDescending on a bool puts true first, so the local player always lands in
            // slot 0 and the others keep their order.
            var raidPlayerList = App.core.currentMatchingVO.reactiveRaidPlayerVOs.OrderByDescending(a => a.playerVO.id == App.core.playerVO.id).ToList();

            // Slots beyond the current member count are cleared so that players who left do not
            // stay visible.
            for (int i = 0; i < 3; ++i)
            {
                if (_raidLobbyItemList[i] == null)
                {
                    continue;
                }

                if (raidPlayerList.Count > i)
                {
                    _raidLobbyItemList[i].SetData(raidPlayerList[i], _questMaster.isHaveSpecialQuest);
                }
                else
                {
                    _raidLobbyItemList[i].Clear();
                }
            }

            _npcButtons.ForEach(a => a.SetActive(false));
            if (_isOwner)
            {
                if (App.core.currentMatchingVO.member_count == 1)
                {
                    _npcButtons[0].SetActive(true);
                }
                else if (App.core.currentMatchingVO.member_count == 2)
                {
                    _npcButtons[1].SetActive(true);
                }
            }
            SetSpecialInfo();

            SetSumPower();
        }

        /// <summary>
        /// Walks the four slot pairs. A support unit is cleared, with a notice, when its main slot
        /// is empty, has a different unit kind or cannot take a support. Every slot's state is then
        /// refreshed for the active tab. SwapUnitData and the window close call it after edits.
        /// </summary>
        private void removeSupportUnit()
        {
            bool isSupportTabActive = _supportPartyTab.isOn;

            List<int> unitIds = new List<int>();

            for (int i = 0; i < 4; i++)
            {
                if (!_editPartyList[SUPPORT_PARTY_INDEX].unitList[i].isNull)
                {

                    if (_editPartyList[MAIN_PARTY_INDEX].unitList[i].isNull
                        || _editPartyList[MAIN_PARTY_INDEX].unitList[i].unitKind != _editPartyList[SUPPORT_PARTY_INDEX].unitList[i].unitKind
                        || !_editPartyList[MAIN_PARTY_INDEX].unitList[i].unitMaster.AbleToSetSupport
                        )
                    {
                        _editPartyList[SUPPORT_PARTY_INDEX].unitList[i].SetData();
                        ShortMessage.Show("支援魔神が解除されました");
                    }
                }

                // Main and support slots are marked active only while the support tab is off.
                _editPartyList[MAIN_PARTY_INDEX].unitList[i].SetState(!isSupportTabActive);
                _editPartyList[SUPPORT_PARTY_INDEX].unitList[i].SetState(!isSupportTabActive);
            }
            SetUnitStates();
        }

        /// <summary>
        /// Sets every own edit slot's state from the active tab, then refreshes the special-unit
        /// markers and the total power; most edit paths end here.
        /// </summary>
        void SetUnitStates()
        {
            bool isSupport = _supportPartyTab.isOn;

            foreach (var list in _editPartyList)
            {
                foreach (var item in list.unitList)
                {
                    item.SetState(!isSupport);
                }
            }

            SetSpecialInfo();
            SetSumPower();
        }

        /// <summary>
        /// Closing the unit list rechecks support pairings before the panel animates out and the
        /// footer returns.
        /// </summary>
        void OnCloseEditUnitListWindow()
        {
            removeSupportUnit();
            SetUnitStates();
            _partyUnitAnimator.PlayOutAnimation(-1, Mathf.NegativeInfinity);
            _footerGO.SetActive(true);
        }

        public void OnClickFilterButton()
        {
            currentFilterType = NextFilterType();
            UpdateFilter();
        }

        /// <summary>
        /// Reapplies currentFilterType to each member slot and own edit item, skipping null
        /// entries.
        /// </summary>
        public void UpdateFilter()
        {
            foreach (var item in _raidLobbyItemList)
            {
                if (item == null)
                {
                    continue;
                }

                item.ChangeFilter();
            }

            foreach (var info in _editPartyList)
            {
                if (info == null)
                {
                    continue;
                }
                info.ChangeFilter();
            }
        }

        /// <summary>
        /// Starts the battle once every member is ready. _unitIds is assigned only in
        /// OnClickReadyButton, so Ready must come first. Support ids are rebuilt from the four
        /// support slots.
        /// </summary>
        public void OnClickDecideButton()
        {
            App.core.selectedPartyVOs.Clear();
            App.core.selectedPartyKind = _partyKind;
            App.core.selectedPartyVOs = UpdatePartyVOs();

            _supportUnitIds = new List<int>();
            for (int i = 0; i < 4; i++)
            {
                PartyEditUnitInfo info = _editPartyList[SUPPORT_PARTY_INDEX].unitList[i];
                _supportUnitIds.Add(info.unitId);
            }

            // On success the poll timer is stopped; on failure the lobby is left. Only the owner
            // passes the quest code to the battle loader.
            App.proxy.matchingProxy.AllReady(App.core.currentMatchingVO, () =>
            {
                SoloBattleScene.LoadAsRaid(_raidMaster.code.ToString(), _unitIds, _supportUnitIds,
                    () =>
                    {
                        if (_pollSubscription != null)
                        {
                            _pollSubscription.Dispose();
                            _pollSubscription = null;
                        }
                    },
                    () =>
                    {
                        QuitLobby("戦闘開始に失敗しました。");
                    },
                    _isOwner && _questMaster != null ? _questMaster.code : null);
            });
        }

        /// <summary>
        /// Refuses when every main slot is empty. Otherwise it saves the party, collects the main
        /// ids with empty slots filled with zeros and the four support ids, and then sends them to
        /// the server.
        /// </summary>
        public void OnClickReadyButton()
        {
            if (_editPartyList[MAIN_PARTY_INDEX].unitList.Find(a => !a.isNull) == null)
            {
                ShortMessage.Show("メインパーティを編成してください");
                return;
            }

            App.core.selectedPartyVOs.Clear();
            App.core.selectedPartyKind = _partyKind;
            App.core.selectedPartyVOs = UpdatePartyVOs();
            _unitIds = App.core.selectedPartyVOs.SelectMany(a => a.unitIdsFillZero).ToList();

            _supportUnitIds = new List<int>();
            for (int i = 0; i < 4; i++)
            {
                PartyEditUnitInfo info = _editPartyList[SUPPORT_PARTY_INDEX].unitList[i];
                _supportUnitIds.Add(info.unitId);
            }

            // The buttons swap before the server answers, but _isReady, which locks editing, is
            // set only in the success callback.
            _readyButton.SetActive(false);
            if (_isOwner)
            {
                _startButton.gameObject.SetActive(true);
            }
            else
            {
                _waitDialog.SetActive(true);
            }

            App.proxy.matchingProxy.SetReady(_partyKind, _unitIds, _supportUnitIds, App.core.currentMatchingVO, () =>
            {
                _isReady = true;
            });
        }

        /// <summary>
        /// Calls a helper player; _waitJoin holds WaitJoin's member refresh until the call returns.
        /// </summary>
        public void OnClickHelpButton()
        {
            _waitJoin = true;
            App.proxy.matchingProxy.CallGhost(App.core.currentMatchingVO, () =>
            {
                _waitJoin = false;
            });
        }

        public void OnClickStampButton()
        {
            _stampModule.OnClickOpenStampButton(2);
        }

        /// <summary>
        /// Cancel leaves the lobby on success only; the failure callback is null, so a failed
        /// cancel keeps the player in the lobby.
        /// </summary>
        public void OnClickCloseButton()
        {
            App.proxy.matchingProxy.Cancel(() =>
            {
                if (App.core.currentMatchingVO != null)
                {
                    App.proxy.fayeProxy.CloseMatchingCh(App.core.currentMatchingVO.id);
                    App.core.currentMatchingVO = null;
                }
                _joinSubscription.Dispose();
                QuitLobby(_isOwner ? "募集をキャンセルしました。" : "部屋を抜けました");
            }, null);
        }

        /// <summary>
        /// Polls the matching state at the interval given in game info, in seconds. AddTo ties the
        /// subscription to this component's lifetime, and DisposeSubscriptions may end it earlier.
        /// </summary>
        private void SetPollTimer()
        {
            _pollSubscription = Observable.Interval(TimeSpan.FromSeconds(App.core.gameInfoVO.matching_poll_interval))
                .Subscribe(n =>
                {
                    App.proxy.matchingProxy.Poll(null, null);
                })
                .AddTo(this);
        }

        /// <summary>
        /// Recomputes the countdown every frame, updates the minute and second images and enables
        /// the start button only when no member is left uninspected.
        /// </summary>
        private void Update()
        {
            if (_state == State.SLEEP || _state == State.UNCONNECTED)
            {
                return;
            }

            // Once the rest time is 0 nothing more happens, so the timeout quit below runs at most
            // once.
            if (_restTime.Value <= 0)
            {
                return;
            }

            DateTime now = App.Now;
            int currentTime = now.Minute * 60 * 1000 + now.Second * 1000 + now.Millisecond;
            // When the clock passes the hour, the minute count wraps; moving the start back an
            // hour keeps the difference right. For example, a start of 59:50.000 (3590000) becomes
            // -10000, so at 00:05.000 (5000) the elapsed time is 15 s.
            if (currentTime < fStartTime)
            {
                fStartTime -= 60 * 60 * 1000;
            }

            float restTime = _restTime.Value - (currentTime - fStartTime) / 1000f;
            if (restTime < 0)
            {
                restTime = 0;
            }

            // The first frame that reaches zero stores 0 in _restTime and quits with a timeout
            // message.
            if (_restTime.Value > 0 && restTime <= 0)
            {
                _restTime.Value = 0;
                QuitLobby(_isOwner ? "時間切れのため、パーティを解散しました。" : "時間切れのため、パーティが解散されました");
            }

            // Minutes and seconds come from the clamped remainder, for example 125.7 s gives 2 and
            // 5, each drawn right-aligned over two digits.
            _remainingMinuteImageNum.CreateNum(Mathf.FloorToInt(restTime / 60), ImageNum.ALIGNMENT.RIGHT, 2);
            _remainingSecondImageNum.CreateNum(Mathf.FloorToInt(restTime % 60), ImageNum.ALIGNMENT.RIGHT, 2);

            // A missing matching counts as all inspected, which keeps the start button enabled.
            bool isAllInspected = App.core.currentMatchingVO == null
                || App.core.currentMatchingVO.reactiveRaidPlayerVOs.Count(a => !a.playerVO.inspected) == 0;
            _startButton.interactable = isAllInspected;
            _startButtonLabel.text = isAllInspected ? "共闘開始" : "待機中";
        }

        /// <summary>
        /// Pausing the app leaves the lobby unless it is already unconnected. SLEEP stops the
        /// countdown, and the kick flag makes non-owners leave without a cancel request.
        /// </summary>
        private void OnApplicationPause(bool pauseStatus)
        {
            if (_state == State.UNCONNECTED)
            {
                return;
            }

            if (pauseStatus)
            {
                _state = State.SLEEP;
                QuitLobby("募集が中断されました", true);
            }
        }

        /// <summary>
        /// Closes the chat window, disposes the status, join and poll subscriptions and clears the
        /// stamp handler. Null checks make repeated calls harmless, and every call to QuitLobby
        /// runs it first.
        /// </summary>
        private void DisposeSubscriptions()
        {
            SceneLoader.Instance.globalMenu.CloseChatWindow();

            if (_stateSubscription != null)
            {
                _stateSubscription.Dispose();
                _stateSubscription = null;
            }
            if (_joinSubscription != null)
            {
                _joinSubscription.Dispose();
                _joinSubscription = null;
            }
            if (_pollSubscription != null)
            {
                _pollSubscription.Dispose();
                _pollSubscription = null;
            }

            App.proxy.fayeProxy.onStampReceive = null;
        }

        /// <summary>
        /// Leaves the lobby and returns to the previous screen with the message. The owner calls
        /// Quit, and both success and failure show the message and return; failure also closes the
        /// matching channel. Non-owners return at once when kicked or quitting, and otherwise
        /// cancel and return whatever the result.
        /// </summary>
        private void QuitLobby(string mes, bool kick_or_quit = false)
        {
            DisposeSubscriptions();

            if (_isOwner)
            {
                App.proxy.matchingProxy.Quit(() =>
                {
                    ShortMessage.Show(mes);
                    onReturnClick.Invoke();
                }, www =>
                {
                    if (App.core.currentMatchingVO != null)
                    {
                        App.proxy.fayeProxy.CloseMatchingCh(App.core.currentMatchingVO.id);
                    }
                    ShortMessage.Show(mes);
                    onReturnClick.Invoke();
                });
            }
            else
            {
                if (kick_or_quit)
                {
                    ShortMessage.Show(mes);
                    onReturnClick.Invoke();
                    return;
                }

                // Shared by both cancel outcomes, so a non-owner always returns and drops the
                // matching channel.
                Action returnWithCloseCh = () =>
                {
                    ShortMessage.Show(mes);
                    onReturnClick.Invoke();
                    if (App.core.currentMatchingVO != null)
                    {
                        App.proxy.fayeProxy.CloseMatchingCh(App.core.currentMatchingVO.id);
                        App.core.currentMatchingVO = null;
                    }
                };
                App.proxy.matchingProxy.Cancel(returnWithCloseCh, www =>
                {
                    returnWithCloseCh();
                });
            }
        }

        /// <summary>
        /// Stamps from others go to the balloon of the member slot holding that player; if several
        /// slots match, the last one wins, and a sender in no slot is ignored. The player's own
        /// stamp uses the main edit party's index, which is 0.
        /// </summary>
        private void ReceivePlayerStamp(int player_id, string stamp_name)
        {
            if (App.core.playerVO.id != player_id)
            {
                RaidLobbyItem target = null;
                for (int i = 0; i < 3; i++)
                {
                    if (_raidLobbyItemList[i] == null)
                    {
                        continue;
                    }

                    if (_raidLobbyItemList[i].raidPlayer != null && _raidLobbyItemList[i].raidPlayer.playerVO.id == player_id)
                    {
                        target = _raidLobbyItemList[i];
                    }
                }

                if (target == null)
                {
                    return;
                }

                _stampModule.ShowStampBalloon(player_id, stamp_name, _raidLobbyItemList.IndexOf(target));
            }
            else
            {
                _stampModule.ShowStampBalloon(player_id, stamp_name, _editPartyList.IndexOf(_editPartyList[MAIN_PARTY_INDEX]));
            }
        }

        /// <summary>
        /// Pushes the changed player to each member slot, then rebuilds the saved own party and the
        /// selected supporter ids from the current edit slots.
        /// </summary>
        public void ReceiveChangeParty(RaidPlayerVO raidPlayer)
        {
            for (int i = 0; i < 3; i++)
            {
                if (_raidLobbyItemList[i] == null)
                {
                    continue;
                }

                _raidLobbyItemList[i].ChangeData(raidPlayer);
            }

            App.core.selectedPartyVOs.Clear();
            App.core.selectedPartyKind = _partyKind;
            App.core.selectedPartyVOs = UpdatePartyVOs();
            App.core.selectedSupporterIds = App.core.selectedPartyVOs.SelectMany(a => a.supporterIdsFillZero).ToList();

            SetSpecialInfo();
        }

        /// <summary>
        /// Waits until no help call or HTTP modal is active, then redraws the members and frees the
        /// slot for the next refresh.
        /// </summary>
        private IEnumerator WaitJoin()
        {
            yield return new WaitWhile(() => _waitJoin || SceneLoader.Instance.httpConnectionModalIsActive);
            SetParties();
            _currentCoroutine = null;
        }

        public void OnClickChatButton()
        {
            SceneLoader.Instance.globalMenu.OnClickChatButton(0.9f);
        }

        private FILTER_TYPE FilterType()
        {
            return currentFilterType;
        }

        // スペシャルダンジョンかどうか
        void SetGameObjects()
        {
            // A missing quest master counts as not special.
            bool isSpecial = _questMaster != null && _questMaster.isHaveSpecialQuest;
            _specialGroupGO.SetActive(isSpecial);

            // Each marker row is shown only when the quest has that kind of special rule;
            // SetSpecialInfo updates only visible rows.
            if (_specialGroupGO.activeSelf)
            {
                _unitSpecialCheckGO.transform.parent.gameObject.SetActive(_questMaster.isHaveUnitSpecialQuest);
                _weaponSpecialCheckGO.transform.parent.gameObject.SetActive(_questMaster.isHaveWeaponSpecialQuest);
            }

            SetSpecialInfo();

            // Sets up each unit-list entry: click handling, clickability, cursor and label
            // callbacks, and tower HP and MP when a tower is set.
            _partyEditUnitListWindow.SetEvents(
                OnCloseEditUnitListWindow,
                data =>
                {
                    data.onClick = OnClickUnitList;
                    data.enabled = IsAbleClick(data.unitVO.id);
                    data.isSpecial = isSpecial;
                    data.isDispSelectedCursor = () => IsDispSelectedCursor(data.unitVO.id);
                    data.isEditBattleParty = () => IsEditBattleParty();
                    data.getSelectedInfoText = () => GetSelectedInfoText(data.unitVO.id);
                    if (_towerVO != null)
                    {
                        TowerUnitVO vo = _towerVO.units.Find(a => a.unitVO == data.unitVO);
                        data.hp = vo == null ? data.unitVO.statusVO.hp : vo.hp;
                        data.mp = vo == null ? data.unitVO.statusVO.mp : vo.mp;
                    }
                });
            var raidPlayerList = App.core.currentMatchingVO.reactiveRaidPlayerVOs.OrderByDescending(a => a.playerVO.id == App.core.playerVO.id).ToList();

            // Walks the edit items in order and stops at the first support item. Items at or
            // beyond _partyNum are deactivated and removed, and index-- keeps the loop on the
            // element that moves into the removed place. Kept items receive the raid player at the
            // same position.
            for (int index = 0; index < _editPartyList.Count; index++)
            {
                if (_editPartyList[index].isSupport)
                {
                    return;
                }
                if (index >= _partyNum)
                {
                    _editPartyList[index].SetInActive();
                    _editPartyList.RemoveAt(index--);
                }
                else
                {
                    // The loop variable is copied so that the click lambda keeps this item's
                    // index.
                    int _index = index;
                    _editPartyList[index].SetData(raidPlayerList[index],
                        unitIndex => OnClickPartyUnit(_index, unitIndex),
                        SwapUnitData,
                        GetUnitDataState,
                        _index,
                        _questMaster.isHaveSpecialQuest,
                        SetUnitToInfo
                        );
                }
                List<UnitVO> units = new List<UnitVO>();
                // Builds one entry per party unit of that player: the owned unit whose code
                // matches its first supporter, or null when the slot is empty or has no supporter.
                raidPlayerList[index].partyUnitVOs.ForEach(_ =>
                {
                    if (_ != null)
                    {
                        if (_.supporters.Count > 0)
                        {
                            UnitVO supporterUnitVO = App.core.unitVOs.Find(__ => __.unit_code == _.supporters[0].unit_code);
                            units.Add(supporterUnitVO);
                        }
                        else
                        {
                            units.Add(null);
                        }
                    }
                    else
                    {
                        units.Add(null);
                    }
                });

                _editPartyList[SUPPORT_PARTY_INDEX].SetSupportData(units,
                    unitIndex => OnClickPartyUnit(SUPPORT_PARTY_INDEX, unitIndex),
                    SwapUnitData,
                    GetUnitDataState,
                    SUPPORT_PARTY_INDEX,
                    _questMaster.isHaveSpecialQuest,
                    SetUnitToInfo);
            }
        }

        /// <summary>
        /// Opens the unit list for the chosen slot; it does nothing after Ready or while party
        /// editing is locked for the player.
        /// </summary>
        public void OnClickPartyUnit(int partyIndex, int unitIndex)
        {
            if (_isReady)
            {
                return;
            }

            if (!App.core.playerVO.unlockPartyEdit)
            {
                return;
            }

            SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.DECIDE);
            _currentPartyIndex = partyIndex;
            _currentUnitIndex = unitIndex;

            _footerGO.SetActive(false);

            _partyEditUnitListWindow.SetTargetIndex(_currentUnitIndex);

            // Tower group ids limit the list only when a tower with a current group master is set;
            // otherwise null is passed.
            List<int> ids = _towerVO == null || _towerVO.masterVO.currentTowerGroupMaster == null ? null : _towerVO.masterVO.currentTowerGroupMaster.groups;

            // Support slots offer only non-empty units not already in the main party, filtered by
            // the unit kind of the main unit in the same slot.
            if (_editPartyList[partyIndex].isSupport)
            {
                List<UnitVO> isAbleToSetUnits = App.core.unitVOs.Where(@_ =>
                !@_.empty_flg && !_editPartyList[MAIN_PARTY_INDEX].unitList.Exists(__ => __.unitId == @_.id)).ToList();

                _partyEditUnitListWindow.SetIsEditBattleParty(false);
                _partyEditUnitListWindow.Initialize(isAbleToSetUnits, ids);
                _partyEditUnitListWindow.UpdateSupportDatas(_editPartyList[MAIN_PARTY_INDEX].unitList[(_currentUnitIndex)].unitKind,true);
            }
            else
            {
                _partyEditUnitListWindow.SetIsEditBattleParty(true);
                _partyEditUnitListWindow.Initialize(App.core.unitVOs, ids);

                _partyEditUnitListWindow.UpdateDatas(unitIndex,false);
            }
            if (!_partyEditUnitListWindow.isShowWindow)
            {
                _partyUnitAnimator.PlayInAnimation(-1, Mathf.NegativeInfinity);
            }
            _partyEditUnitListWindow.Show();

            SetUnitStates();
        }

        /// <summary>
        /// Handles a pick from the unit list by where that unit already sits. Picking the selected
        /// slot's own unit clears it. A unit in another slot swaps with the selected slot. A unit
        /// in no slot is put into the selected slot.
        /// </summary>
        private void OnClickUnitList(UnitVO unitVO)
        {
            int clickedPartyIndex, clickedUnitIndex;
            GetUnitIndex(unitVO.id, out clickedPartyIndex, out clickedUnitIndex);

            if (clickedPartyIndex == _currentPartyIndex && clickedUnitIndex == _currentUnitIndex)
            {
                // 自分自身
                GetCurrenctSelectUnitInfo().SetData();

                if (_partyEditUnitListWindow.isShowWindow)
                {
                    _partyEditUnitListWindow.UpdateDatas(_currentUnitIndex,false);
                }

                CloseSupportUnitDialog();

                SetUnitStates();
            }
            else if (clickedPartyIndex != -1)
            {
                // 他人
                SwapUnitData(_currentPartyIndex, _currentUnitIndex, clickedPartyIndex, clickedUnitIndex);
                // When a support unit is moved into the main party, its old support slot is
                // emptied so that it is not in both.
                if (_editPartyList[clickedPartyIndex].isSupport && !_editPartyList[_currentPartyIndex].isSupport)
                {
                    _editPartyList[1].unitList[clickedUnitIndex].SetData();
                    _partyEditUnitListWindow.UpdateDatas(clickedUnitIndex,false);
                }
                SetUnitStates();
            }
            else
            {
                // 空
                SetUnitToInfo(unitVO, GetCurrenctSelectUnitInfo());

                if (_partyEditUnitListWindow.isShowWindow)
                {
                    _partyEditUnitListWindow.UpdateDatas(_currentUnitIndex,false);
                }
                SetUnitStates();
            }

            // After a support slot gets a unit, the comparison dialog shows the main unit of the
            // same slot with that support added.
            if (_editPartyList[_currentPartyIndex].isSupport && _editPartyList[_currentPartyIndex].unitList[_currentUnitIndex].unitId > 0)
            {
                OpenSupportUnitDialog(App.core.unitVOs.Find(a => _editPartyList[0].unitList[_currentUnitIndex].unitCode == a.unit_code),
                    App.core.unitVOs.Find(a => _editPartyList[_currentPartyIndex].unitList[_currentUnitIndex].unitCode == a.unit_code));
            }
        }

        /// <summary>
        /// Finds the first edit item holding the unit id and its slot; unitIndex is -1 when no item
        /// holds it.
        /// </summary>
        private void GetUnitIndex(int unitId, out int partyIndex, out int unitIndex)
        {
            RaidLobbyEditItem item = _editPartyList.Find(a => a.unitList.Find(b => b.unitId == unitId) != null);
            PartyEditUnitInfo info = item == null ? null : item.unitList.Find(a => a.unitId == unitId);

            partyIndex = _editPartyList.IndexOf(item);
            unitIndex = item == null ? -1 : item.unitList.IndexOf(info);
        }

        /// <summary>
        /// Only a unit marked dead in the current tower cannot be clicked; without a tower every
        /// unit can.
        /// </summary>
        protected virtual bool IsAbleClick(int unitId)
        {
            if (_towerVO != null)
            {
                if (_towerVO.isDeadUnit(unitId))
                {
                    return false;
                }
            }
            return true;
        }

        private bool IsDispSelectedCursor(int unitId)
        {
            int partyIndex, unitIndex;
            GetUnitIndex(unitId, out partyIndex, out unitIndex);
            return (partyIndex == _currentPartyIndex && unitIndex == _currentUnitIndex);
        }

        /// <summary>
        /// Returns the main-party label for units in the main party. Units in the support party get
        /// a separate label while the battle party is being edited and the main label otherwise.
        /// Units in no party get an empty string.
        /// </summary>
        private string GetSelectedInfoText(int unitId)
        {
            int partyIndex, unitIndex;
            GetUnitIndex(unitId, out partyIndex, out unitIndex);
            switch (partyIndex)
            {
                case MAIN_PARTY_INDEX:
                    return "M";
                case SUPPORT_PARTY_INDEX:
                    return IsEditBattleParty() ? "支" : "M";
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Returns null while either index is out of range, including the initial 100 values.
        /// </summary>
        public Scenes.Shared.UnitList.PartyEditUnitInfo GetCurrenctSelectUnitInfo()
        {
            if (_currentPartyIndex >= _editPartyList.Count || _currentUnitIndex >= _editPartyList[_currentPartyIndex].unitList.Count)
            {
                return null;
            }
            return _editPartyList[_currentPartyIndex].unitList[_currentUnitIndex];
        }

        /// <summary>
        /// Clears the selected slot by replaying a click on its own unit; an id of 0 is an empty
        /// slot. A slot must have been chosen first.
        /// </summary>
        public void RemoveCurrentUnit()
        {
            int unitId = GetCurrenctSelectUnitInfo().unitId;
            if (unitId != 0)
            {
                OnClickUnitList(App.core.unitVOs.Find(a => a.id == unitId));
            }
            else
            {
                ShortMessage.Show("ユニットがセットされていません");
            }
        }

        /// <summary>
        /// Each unit is looked up only if it is allowed in the other slot, so a unit that cannot
        /// move becomes null and its target slot is cleared.
        /// </summary>
        private void SwapUnitData(int firstPartyIndex, int firstUnitIndex, int secondPartyIndex, int secondUnitIndex)
        {
            if (_isReady)
            {
                return;
            }
            PartyEditUnitInfo firstInfo = _editPartyList[firstPartyIndex].unitList[firstUnitIndex];
            PartyEditUnitInfo secondInfo = _editPartyList[secondPartyIndex].unitList[secondUnitIndex];
            UnitVO firstUnitVO = App.core.unitVOs.Find(a => a.id == firstInfo.unitId && secondInfo.IsAbleSet(a.unitMaster.code));
            UnitVO secondUnitVO = App.core.unitVOs.Find(a => a.id == secondInfo.unitId && firstInfo.IsAbleSet(a.unitMaster.code));

            // When editing the battle party, the swap is refused only when neither unit fits the
            // other slot. In support mode it is refused when the main units in the two slots
            // differ in unit kind.
            if (IsEditBattleParty())
            {
                if (secondUnitVO == null && firstUnitVO == null)
                {
                    ShortMessage.Show("配置可能な位置が異なるユニットは入れ替える事が出来ません");
                    return;
                }
            }
            else
            {
                PartyEditUnitInfo mainFirstInfo = _editPartyList[MAIN_PARTY_INDEX].unitList[firstUnitIndex];
                PartyEditUnitInfo mainSecondnInfo = _editPartyList[MAIN_PARTY_INDEX].unitList[secondUnitIndex];
                if (mainFirstInfo.unitKind != mainSecondnInfo.unitKind)
                {
                    ShortMessage.Show("武器種が異なる支援ユニットは入れ替える事が出来ません");
                    return;
                }
            }
            SetUnitToInfo(secondUnitVO, firstInfo);
            SetUnitToInfo(firstUnitVO, secondInfo);

            // When both slots are in main parties, the support units at those slot indices swap
            // too, so each support stays with its main unit.
            if (!_editPartyList[firstPartyIndex].isSupport && !_editPartyList[secondPartyIndex].isSupport)
            {
                PartyEditUnitInfo supportFirstInfo = _editPartyList[1].unitList[firstUnitIndex];
                PartyEditUnitInfo supportSecondInfo = _editPartyList[1].unitList[secondUnitIndex];
                UnitVO supportFirstUnitVO = App.core.unitVOs.Find(a => a.id == supportFirstInfo.unitId);
                UnitVO supportSecondUnitVO = App.core.unitVOs.Find(a => a.id == supportSecondInfo.unitId);
                SetUnitToInfo(supportSecondUnitVO, supportFirstInfo);
                SetUnitToInfo(supportFirstUnitVO, supportSecondInfo);
            }

            if (_partyEditUnitListWindow.isShowWindow)
            {
                _partyEditUnitListWindow.UpdateDatas(_currentUnitIndex,false);
            }

            // The swap may leave a support unit under a main unit that cannot take it, so support
            // pairings are rechecked.
            removeSupportUnit();
            SetUnitStates();
        }

        // スワップ後にパーティユニット設定するための処理
        private void SetUnitToInfo(UnitVO unitVO, PartyEditUnitInfo info)
        {
            // A null unit clears the slot.
            if (unitVO == null)
            {
                info.SetData();
                return;
            }
            TowerUnitVO vo;
            // Units of the current tower clear the slot when they are outside the tower's group
            // list or have 0 HP, and otherwise are set with their tower state.
            if (_towerVO != null)
            {
                vo = _towerVO.units.Find(a => a.unitVO == unitVO);
                if (vo != null)
                {
                    if (_towerVO.masterVO.currentTowerGroupMaster != null && _towerVO.masterVO.currentTowerGroupMaster.groups.Count != 0 && !_towerVO.masterVO.currentTowerGroupMaster.groups.Contains(vo.unitVO.unitMaster.group))
                    {
                        info.SetData();
                    }
                    else if (vo.hp == 0)
                    {
                        info.SetData();
                    }
                    else
                    {
                        info.SetData(vo,false);
                    }
                    return;
                }
            }
            int partyIndex, unitIndex;
            GetUnitIndex(unitVO.id, out partyIndex, out unitIndex);
            // Any partyIndex other than main counts as support, including -1 for a unit not in any
            // party.
            bool isSupport = partyIndex == MAIN_PARTY_INDEX ? false : true;
            info.SetData(unitVO, false, isSupport);
        }

        // 0:通常、 1:重点、 2:選択
        private int GetUnitDataState(int partyIndex, int unitIndex)
        {
            RaidLobbyEditItem editItem = _editPartyList[partyIndex];
            // The open list's target slot is SELECTED; while the list is closed, empty slots are
            // PRIORITY, and all others are NORMAL.
            if (_partyEditUnitListWindow.isShowWindow && _currentPartyIndex == partyIndex && _currentUnitIndex == unitIndex)
            {
                return (int)UNIT_STATE.SELECTED;
            }
            if (!_partyEditUnitListWindow.isShowWindow && editItem.unitList[unitIndex].isNull)
            {
                return (int)UNIT_STATE.PRIORITY;
            }
            return (int)UNIT_STATE.NORMAL;
        }

        /// <summary>
        /// Updates the special-unit and special-weapon marks only for rows that SetGameObjects made
        /// visible; each off mark is the inverse of its check mark.
        /// </summary>
        void SetSpecialInfo()
        {
            if (!_specialGroupGO.activeSelf)
            {
                return;
            }
            if (_unitSpecialCheckGO.transform.parent.gameObject.activeSelf)
            {
                _unitSpecialCheckGO.SetActive(containSpecialUnit);
                _unitSpecialOffGO.SetActive(!_unitSpecialCheckGO.activeSelf);
            }
            if (_weaponSpecialCheckGO.transform.parent.gameObject.activeSelf)
            {
                _weaponSpecialCheckGO.SetActive(containSpecialWeapon);
                _weaponSpecialOffGO.SetActive(!_weaponSpecialCheckGO.activeSelf);
            }
        }

        /// <summary>
        /// Opens a dialog with the quest and whether the lobby holds special units and special
        /// weapons.
        /// </summary>
        public void OnClickSpecialInfoButton()
        {
            SpecialInfoDialog dialog = Instantiate(_specialInfoDialogPrefab).GetComponent<SpecialInfoDialog>();
            dialog.Initialize(_questMaster, containSpecialUnit, containSpecialWeapon);
            DialogManager.Open(dialog, true, false);
        }

        /// <summary>
        /// 自分のパーティのリストを更新して、選ばれたリストを返す
        /// </summary>
        /// <returns></returns>
        private List<PartyVO> UpdatePartyVOs()
        {
            // 保存されているパーティデータとは
            // このリクエストを発行した時点で現在保存されているパーティデータ
            App.core.partyVOs.RemoveAll(a => a.kind == _partyKind && a.index < _partyNum);

            // Only slots whose id matches an owned unit become party units. Each one carries the
            // support id from the same slot index, and unitIds collects all four ids, zeros
            // included.
            List<PartyVO> result = new List<PartyVO>();
            var unitIds = new List<int>();

            // メインパーティだけ
            var newPartyVO = new PartyVO();
            for (int i = 0; i < 4; i++)
            {
                unitIds.Add(_editPartyList[MAIN_PARTY_INDEX].unitList[i].unitId);
                if (App.core.unitVOs.Exists(a => a.id == _editPartyList[MAIN_PARTY_INDEX].unitList[i].unitId))
                {
                    var partyUnitVO = new PartyUnitVO();
                    partyUnitVO.unit_id = _editPartyList[MAIN_PARTY_INDEX].unitList[i].unitId;
                    partyUnitVO.unit_index = i;
                    partyUnitVO.support_units = new List<SupportUnitVO>();
                    SupportUnitVO supportUnitVO = new SupportUnitVO(_editPartyList[SUPPORT_PARTY_INDEX].unitList[i].unitId);
                    partyUnitVO.support_units.Add(supportUnitVO);
                    newPartyVO.party_units.Add(partyUnitVO);
                }
            }
            newPartyVO.kind = _partyKind;
            // The rebuilt main party is stored as index 0 of this kind, replacing the entry
            // removed above.
            newPartyVO.index = 0;

            result.Add(newPartyVO);
            App.core.partyVOs.AddRange(result);

            // For stored parties of this kind at indexes _partyNum through 2, the first unit whose
            // id is in the new main party is removed from each.
            for (int i = _partyNum + 1; i <= 3; i++)
            {
                PartyVO party = App.core.partyVOs.FirstOrDefault(a => a.kind == _partyKind && i - 1 == a.index);
                if (party != null)
                {
                    PartyUnitVO removePartyUnitVO = party.party_units.FirstOrDefault(__ => unitIds.Contains(__.unit_id));
                    if (removePartyUnitVO != null)
                    {
                        party.party_units.Remove(removePartyUnitVO);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Sends the saved comment text to the matching server; nothing is done with the result.
        /// </summary>
        public void UpdateComment()
        {
            App.proxy.matchingProxy.SetComment(SavableSingleton<RaidCommentText>.Instance.commentText, () => { });
        }

        public void OnClickSupportTab()
        {
            // Below the support rank the toggles return to the battle tab with a notice; the check
            // matches the lock set in Initialize.
            if (App.core.gameInfoVO.support_unit_useable_rank > App.core.playerVO.rank)
            {
                _battlePartyTab.isOn = true;
                _supportPartyTab.isOn = false;
                ShortMessage.Show("支援部隊はランク30から利用可能です");
            }
            else
            {
                _battlePartyTab.interactable = true;
                _animator.Play("Raid_Normal_to_Support");

                // Each support slot shows a balloon with the unit kind of the main unit in the
                // same slot when that unit takes supports, and an empty balloon otherwise.
                for (int i = 0; i < _editPartyList[MAIN_PARTY_INDEX].unitList.Count; i++)
                {
                    PartyEditUnitInfo eui = _editPartyList[MAIN_PARTY_INDEX].unitList[i];
                    if (!eui.isNull && eui.unitMaster.AbleToSetSupport)
                    {
                        _editPartyList[SUPPORT_PARTY_INDEX].unitList[i].SetAddBalloonData(_editPartyList[MAIN_PARTY_INDEX].unitList[i].unitKind);
                    }
                    else
                    {
                        _editPartyList[SUPPORT_PARTY_INDEX].unitList[i].SetAddBalloonData(null);
                    }
                }
                _partyEditUnitListWindow.Close();

                foreach (var item in _raidLobbyItemList)
                {
                    if (item == null)
                    {
                        continue;
                    }

                    item.ChangeFilter();
                }

                foreach (var info in _editPartyList)
                {
                    if (info == null)
                    {
                        continue;
                    }
                    info.ChangeFilter();
                }

                SetUnitStates();

                // Layout is refreshed on the next frame, after the tab animation and state changes
                // have been applied.
                Utils.NextFrameCall(() =>
                {
                    _editPartyList.ForEach(a => a.gameObject.Refresh());
                });
            }
        }

        public void OnClickMainUnitTab()
        {
            // Below the support rank the tab switch is ignored, so the battle tab cannot be used
            // before support is open.
            if (App.core.gameInfoVO.support_unit_useable_rank > App.core.playerVO.rank)
            {
                return;
            }

            _animator.Play("Raid_Support_to_Normal");
            _partyEditUnitListWindow.Close();

            foreach (var item in _raidLobbyItemList)
            {
                if (item == null)
                {
                    continue;
                }
            }

            foreach (var info in _editPartyList)
            {
                if (info == null)
                {
                    continue;
                }
                info.ChangeFilter();
            }

            SetUnitStates();

            Utils.NextFrameCall(() =>
            {
                _editPartyList.ForEach(a => a.gameObject.Refresh());
            });
        }

        /// <summary>
        /// Restores the sort position saved at Initialize before the base close.
        /// </summary>
        public override void Close()
        {
            SavableSingleton<FilterStatus>.Instance.unit_position = _position_cache;
            base.Close();
        }

        /// <summary>
        /// The battle party is being edited while the main edit item's object is active; the
        /// support tab animation changes that.
        /// </summary>
        public bool IsEditBattleParty()
        {
            return _editPartyList[MAIN_PARTY_INDEX].gameObject.activeSelf;
        }

        /// <summary>
        /// The support unit's status is adjusted for support use and added onto the main unit's
        /// status for display. The difference is drawn against an empty status, so every stat the
        /// support contributes is shown and colored.
        /// </summary>
        private void OpenSupportUnitDialog(UnitVO mainUnit, UnitVO supportUnit)
        {
            _supportUnitDetailGO.SetActive(true);

            mainUnit.ResetStatusVO();
            supportUnit.ResetStatusVO();
            StatusVO supportUnitStatusVO = StatusVO.AdjustStatusForSupportUnit(supportUnit);

            _statusDisplay.ResetAllColor();
            _attrRegistDisplay.ResetAllColor();
            _diffStatusDisplay.InactiveAllDiffText();
            _diffAttrRegistsDisplay.InactiveAllDiffText();

            StatusVO statusVO = mainUnit.GetStatusVO(false);
            statusVO.Sum(supportUnitStatusVO);
            _statusDisplay.SetData(statusVO);
            _attrRegistDisplay.SetData(statusVO);
            _supportedUnitInfoDialog.Initialize(mainUnit, false);
            _supportUnitInfo.Set(supportUnit);

            // 差分 色ON
            _diffStatusDisplay.SetData(new StatusVO(), supportUnitStatusVO);
            _diffAttrRegistsDisplay.SetData(new StatusVO(), supportUnitStatusVO);

            Color newColor;
            // The highlight color comes from a fixed HTML color string.
            ColorUtility.TryParseHtmlString("#74FF75FF", out newColor);

            _diffStatusDisplay.statusKindToDiffValue.ForEach
                (dic =>
                {
                    _statusDisplay.SetColor(dic.Key, newColor);
                    _diffStatusDisplay.ShowObject(dic.Key);
                });

            _diffAttrRegistsDisplay.GetAttrRegistKindToDiffValue().ForEach
                (dic =>
                {
                    _attrRegistDisplay.SetColor(dic.Key, newColor);
                    _diffAttrRegistsDisplay.ShowObject(dic.Key);
                });

            // The main unit's status is reset again once the summed values have been shown.
            mainUnit.ResetStatusVO();
        }

        private void SetSumPower()
        {
            int pow = 0;
            _editPartyList.ForEach(a =>
            {
                if (a != null)
                {
                    // Support parties get weight 0, so only main parties add to the total power.
                    int partyWeight = a.isSupport ? 0 : 1;
                    pow += a.unitSumPower * partyWeight;
                }
            });

            _sumPower.CreateNum(pow, ImageNum.ALIGNMENT.RIGHT, 0);
        }

        public void CloseSupportUnitDialog()
        {
            _supportUnitDetailGO.SetActive(false);
        }

        private void SetOrbInfo()
        {
            ItemMasterVO orbModel;
            // The owner sees the raid's required item and count; members see the member item and
            // count. The text is shown as held/required.
            if (_isOwner)
            {
                orbModel = MasterVO.Instance.ItemMasterDic[_raidMaster.required_item_code];
                _orbPossessionNum.text = orbModel.have_num + "/" + _raidMaster.required_item_num;
            }
            else
            {
                orbModel = MasterVO.Instance.ItemMasterDic[_raidMaster.member_required_item_code];
                _orbPossessionNum.text = orbModel.have_num + "/" + _raidMaster.member_required_item_num;
            }

            // The orb icon texture is set when the asset bundle finishes loading.
            SceneLoader.Instance.LoadAssetBundleAsync(orbModel.asset_bundle_icon_path, a =>
            {
                _orbImage.texture = (Texture)a;
            });
        }
    }
}
