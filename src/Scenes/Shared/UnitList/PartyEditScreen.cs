/*
 * Lets the player arrange a number of parties, each a row of four unit slots with a parallel row
 * of four support slots, and then passes the chosen unit ids to an action supplied by the caller.
 * Initialize, or InitializeAsTower for tower runs, stores the quest code, party kind and callbacks
 * and runs the tutorial checks. SetGameObjects then loads the saved PartyVOs from App.core into
 * the PartyEditItem rows. Clicking a slot sets _currentPartyIndex and _currentUnitIndex and opens
 * the battle or support unit list, chosen by the header tab that IsEditBattleParty reads. Picks in
 * the list go through OnClickUnitList, SwapUnitData and SetUnitToInfo, and the slot states, cost
 * and power displays are refreshed after each edit. On decide, the cost and main-party checks gate
 * EnterBattle, which writes the rows back to App.core before calling the action.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Core.PartyPreset;
using Jalriren.Core.Tutorial;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.VO;
using Scenes.World;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared.UnitList
{
    public class PartyEditScreen : ScreenBase
    {
        /// <summary>
        /// Display modes for slots and list items. NextFilterType cycles through them but never
        /// steps onto HP, so HP is reached only by assigning currentFilterType directly.
        /// </summary>
        public enum FILTER_TYPE
        {
            COST,
            EXP,
            GROUP,
            HP
        }

        /// <summary>
        /// Values that GetUnitDataState returns as plain ints to the PartyEditItem rows.
        /// </summary>
        public enum UNIT_STATE
        {
            NORMAL,
            PRIORITY,
            SELECTED
        }

        /// <summary>
        /// A _kind with this value marks a raid party. The real party kind is then parsed from
        /// _code by _partyKind, and the decide button gets the raid label.
        /// </summary>
        public const int PARTY_KIND_FOR_RAID = -1;
        
        [SerializeField] private ImageNum _totalPowerPointImageNum;
        [SerializeField] private ImageNum _mainPowerPointImageNum;
        [SerializeField] private ImageNum _sub1PowerPointImageNum;
        [SerializeField] private ImageNum _sub2PowerPointImageNum;
        [SerializeField] private ImageNum _currentCostPointImageNum;
        [SerializeField] private ImageNum _limitCostPointImageNum;
        [SerializeField] private List<PartyEditItem> _editPartyList;
        [SerializeField] private GameObject _footerGO;
        [SerializeField] private GameObject _helpGO;
        [SerializeField] private GameObject _recommendButtonGO;
        [SerializeField] private GameObject _presetButton;
        [SerializeField] private Matching.RaidComment _raidComment;
        [SerializeField] private Text _decideButtonText;
        [SerializeField] private PartyEditUnitListWindow _partyEditUnitListWindow;
        [SerializeField] private PartyEditUnitListWindow _partyEditSupportUnitListWindow;
        [SerializeField] private Animator _partyUnitAnimator;
        [SerializeField] private GameObject _costExpandTimeGO;
        [SerializeField] private Button _costExpandButton;
        [SerializeField] private Text _costExpandTimeText;
        [SerializeField] private GameObject _autoRepeatButtonGO;
        [SerializeField] private GameObject _handIconGO;
        [SerializeField] private GameObject _costExpandAreaGO;
        [SerializeField] private GameObject _costExpandEffectGO;
        [SerializeField] private SEData _costExpandEffectSE;
        [SerializeField] private GameObject _specialGroupGO;
        [SerializeField] private GameObject _unitSpecialOffGO;
        [SerializeField] private GameObject _unitSpecialCheckGO;
        [SerializeField] private GameObject _weaponSpecialOffGO;
        [SerializeField] private GameObject _weaponSpecialCheckGO;
        [SerializeField] private GameObject _specialInfoDialogPrefab;
        [SerializeField] private GameObject _autoDeployDialogPrefab;
        [SerializeField] private GameObject _presetListDialogPrefab;
        [SerializeField] private GameObject _supportUnitDetailGO;
        [SerializeField] private UnitInfoDialog _supportedUnitInfoDialog;
        [SerializeField] private SupportUnitInfo _supportUnitInfo;
        [SerializeField] private StatusDisplay _statusDisplay;
        [SerializeField] private AttrRegistDisplay _attrRegistDisplay;
        [SerializeField] private DiffStatusDisplay _diffStatusDisplay;
        [SerializeField] private DiffAttrRegistDisplay _diffAttrRegistsDisplay;
        [SerializeField] private Animator _lockOpenAnimator;
        [SerializeField] private GameObject _headerTabGroup;
        [SerializeField] private Image _bgImage;
        [SerializeField] private Animator _switchHeaderTabAnimator;
        
        [Header("Option")]
        [SerializeField] private GameObject _battleSkipButtonGO;
        [Header("Option")]
        [SerializeField] private GameObject _speedTicketDialogPrefab;
        [Header("Option"), SerializeField] private GameObject _autoRepeatDialogPrefab;

        #region private members

        /// <summary>
        /// Starts beyond the slot indexes this screen uses, so GetCurrenctSelectUnitInfo returns
        /// null until OnClickPartyUnit chooses a slot, provided the lists stay shorter than 100.
        /// </summary>
        private int _currentPartyIndex = 100;
        private int _currentUnitIndex = 100;

        /// <summary>
        /// Number of active party rows. SetGameObjects trims _editPartyList down to this count, and
        /// UpdatePartyVOs saves exactly this many parties.
        /// </summary>
        private int _partyNum;
        /// <summary>
        /// Default action for a normal sortie. Decide falls back to it when it is given no action
        /// of its own.
        /// </summary>
        private Action<List<int>, List<int>> _goExpeditionAction;
        /// <summary>
        /// Receives the ticket count from SpeedTicketDialog, plus the unit and supporter ids. It is
        /// null when the battle skip button is hidden.
        /// </summary>
        private Action<int, List<int>, List<int>> _battleSkipAction;
        /// <summary>
        /// Receives a repeat count plus ids. Outside tower mode the count comes from
        /// AutoRepeatDialog, and in tower mode it is computed from the remaining steps.
        /// </summary>
        private Action<int, List<int>, List<int>> _autoRepeatAction;
        private string _code;
        private int _kind;
        /// <summary>
        /// Non-null only in tower mode. It turns off questMaster, enables the tower HP and group
        /// rules in SetUnitToInfo, and lets IsAbleClick and Decide check for dead units.
        /// </summary>
        private TowerVO _towerVO;
        private Action _onCloseCallback;
        /// <summary>
        /// Set by CheckTutorial. Any value other than NONE blocks OnClickCloseButton, and
        /// EDIT_PARTY also changes the recommend dialog.
        /// </summary>
        private TutorialDatas.KIND _inTutorial;
        /// <summary>
        /// Snapshot of FilterStatus.unit_position taken in Initialize and written back in Close, so
        /// any change made to it while the screen is open is undone on close.
        /// </summary>
        private int _position_cache;

        /// <summary>
        /// Header titles keyed by party kind. The raid entry uses PARTY_KIND_FOR_RAID as its key,
        /// not the kind parsed from _code.
        /// </summary>
        private static readonly Dictionary<int, string> headerTitleDic = new Dictionary<int, string>
        {
            {
                (int) PartyVO.KINDS.MAIN,
                "クエスト討伐隊"
            },
            {
                (int) PartyVO.KINDS.HUNTING,
                "同盟戦討伐隊"
            },
            {
                (int) PartyVO.KINDS.TOWER,
                "追憶の塔探索隊"
            },
            {
                (int) PartyVO.KINDS.MAGE_WARS,
                "魔導戦"
            },
            {
                PARTY_KIND_FOR_RAID,
                "共闘討伐隊"
            }
        };

        /// <summary>
        /// Button labels for each filter mode, one entry per FILTER_TYPE value.
        /// </summary>
        public static readonly Dictionary<FILTER_TYPE, string> filterButtonLabelDic =
            new Dictionary<FILTER_TYPE, string>
            {
                {
                    FILTER_TYPE.COST,
                    "コスト表示"
                },
                {
                    FILTER_TYPE.EXP,
                    "EXP表示"
                },
                {
                    FILTER_TYPE.GROUP,
                    "勢力表示"
                },
                {
                    FILTER_TYPE.HP,
                    "HP/MP表示"
                }
            };

        /// <summary>
        /// Indexes _editPartyList directly with the current indexes, so it throws if read before a
        /// slot has been chosen. It returns null when the slot's unitId matches no owned unit.
        /// </summary>
        private UnitVO _currentBattlePartyUnitVO
        {
            get { return App.core.unitVOs.Find(a => a.id == _editPartyList[_currentPartyIndex].unitList[_currentUnitIndex].unitId); }
        }

        /// <summary>
        /// Same lookup as the battle version, but through the support slot at the current position.
        /// </summary>
        private UnitVO _currentSupportPartyUnitVO
        {
            get { return App.core.unitVOs.Find(a => a.id == _editPartyList[_currentPartyIndex].supportUnitList[_currentUnitIndex].unitId); }
        }

        /// <summary>
        /// For a raid, _code must hold an integer or int.Parse throws a FormatException. For
        /// example, _kind -1 with _code "5" gives kind 5, while any other _kind is returned
        /// unchanged.
        /// </summary>
        private int _partyKind
        {
            get { return _kind != PARTY_KIND_FOR_RAID ? _kind : int.Parse(_code); }
        }
        /// <summary>
        /// Always null in tower mode, even if _code happens to match a quest. Otherwise it is null
        /// when _code has no entry in QuestMasterDic.
        /// </summary>
        private QuestMasterVO questMaster
        {
            get
            {
                if (_towerVO != null) return null;
                return MasterVO.Instance.QuestMasterDic.ContainsKey(_code) ? MasterVO.Instance.QuestMasterDic[_code] : null;
            }
        }

        #endregion

        #region Open & Close

        /// <summary>
        /// Static, so the mode is shared by every instance and carries over from one opening of the
        /// screen to the next.
        /// </summary>
        public static FILTER_TYPE currentFilterType = FILTER_TYPE.EXP;

        /// <summary>
        /// Adds one and wraps around the enum length, jumping over HP. Traced: COST 0 gives 1
        /// (EXP), EXP gives 2 (GROUP), and GROUP gives 3, which is HP, so it becomes 4 and then 4 %
        /// 4 = 0 (COST). HP also wraps to COST.
        /// </summary>
        public static FILTER_TYPE NextFilterType(PartyVO.KINDS kind = PartyVO.KINDS.MAIN)
        {
            var type = (int) currentFilterType + 1;
            if (type == (int) FILTER_TYPE.HP) type += 1;
            return (FILTER_TYPE) (type %= Enum.GetNames(typeof(FILTER_TYPE)).Length);
        }
        /// <summary>
        /// Returns the stored mode, so Initialize keeps whatever mode was active when the screen
        /// was last used.
        /// </summary>
        FILTER_TYPE DefaultFilterType(PartyVO.KINDS kind = PartyVO.KINDS.MAIN)
        {
            return currentFilterType;
        }
        
        /// <summary>
        /// Sets _towerVO before calling Initialize, so questMaster already returns null while
        /// Initialize and SetGameObjects run. The party count and quest code come from the current
        /// tower step, and no battle skip action is passed.
        /// </summary>
        public void InitializeAsTower(
            TowerVO towerVO,
            Action<List<int>, List<int>> goExpeditionAction,
            Action<int, List<int>, List<int>> autoRepeatAction = null,
            Action onCloseCallback = null)
        {
            _towerVO = towerVO;
            _autoRepeatButtonGO.SetActive(true);

            var tsmVO = towerVO.currentTowerStepMasterVO;
            var code = tsmVO.code;
            var kind = (int) PartyVO.KINDS.TOWER;
            var partyNum = tsmVO.party_num;
            var actionGoExp = goExpeditionAction;
            Action<int, List<int>, List<int>> actionRepeat = autoRepeatAction;
            Initialize(code, kind, partyNum, actionGoExp, null, actionRepeat, onCloseCallback);
        }

        /// <summary>
        /// The battle tab is assumed to be child 0 of the header group, and IsEditBattleParty reads
        /// its isOn state.
        /// </summary>
        Toggle _editBattlePartyTab
        {
            get { return _headerTabGroup.transform.GetChild(0).GetComponent<Toggle>(); }
        }

        /// <summary>
        /// The support tab is assumed to be child 1 of the header group.
        /// </summary>
        Toggle _editSupportPartyTab
        {
            get { return _headerTabGroup.transform.GetChild(1).GetComponent<Toggle>(); }
        }


        /// <summary>
        /// The order matters. The fields must be stored before CheckTutorial, because
        /// SetGameObjects, run now or after a tutorial finishes, reads _kind, _code and _partyNum.
        /// The special rows are decided here after that call.
        /// </summary>
        public void Initialize(
            string code,
            int kind,
            int partyNum,
            Action<List<int>, List<int>> goExpeditionAction,
            Action<int, List<int>, List<int>> battleSkipAction = null,
            Action<int, List<int>, List<int>> autoRepeatAction = null,
            Action onCloseCallback = null)
        {
            // SwitchHeaderTab makes this tab interactable again the first time the support tab is
            // entered.
            _editBattlePartyTab.interactable = false;

            _code = code;
            _kind = kind;
            _partyNum = partyNum;
            _goExpeditionAction = goExpeditionAction;
            _battleSkipAction = battleSkipAction;
            _autoRepeatAction = autoRepeatAction;
            _onCloseCallback = onCloseCallback;
            _battleSkipButtonGO.SetActive(_battleSkipAction != null);

            // The hand icon shows while party edit is still locked, except for code 11013. The
            // help and recommend buttons in SetGameObjects use the opposite test.
            _handIconGO.SetActive(!App.core.playerVO.unlockPartyEdit && code != "11013");

            // Because DefaultFilterType returns currentFilterType itself, this assignment leaves
            // the mode unchanged.
            currentFilterType = DefaultFilterType((PartyVO.KINDS) _kind);

            // CheckTutorial calls SetGameObjects either immediately or from a tutorial completion
            // handler, so the party rows may not be filled when Initialize returns.
            CheckTutorial(SetGameObjects);
            // The special group and its two rows depend on quest flags alone, so in tower mode
            // (where questMaster is null) they stay hidden.
            _specialGroupGO.SetActive(questMaster != null && questMaster.isHaveSpecialQuest);
            if (_specialGroupGO.activeSelf) {
                _unitSpecialCheckGO.transform.parent.gameObject.SetActive(questMaster != null && questMaster.isHaveUnitSpecialQuest);
                _weaponSpecialCheckGO.transform.parent.gameObject.SetActive(questMaster != null && questMaster.isHaveWeaponSpecialQuest);
            }

            if (_battleSkipButtonGO != null){
                _battleSkipButtonGO.SetActive(_battleSkipAction != null);
            }

            _position_cache = SavableSingleton<FilterStatus>.Instance.unit_position;
        }

        /// <summary>
        /// Registered as the close handler of both list windows in SetGameObjects. It removes
        /// support slots that no longer fit, refreshes the slot states, hides the support detail
        /// panel, and brings back the footer that OnClickPartyUnit hid.
        /// </summary>
        void OnCloseEditUnitListWindow()
        {
            removeSupportUnit();
            SetUnitStates();
            CloseSupportUnitDialog();
        
            _partyUnitAnimator.PlayOutAnimation();

            _footerGO.SetActive(true);
        }

        /// <summary>
        /// Applies two rules to every active slot, showing one message for each support slot it
        /// clears. A unit that sits in a battle slot cannot also be a support anywhere, so the
        /// support slot holding it is cleared. A support slot is also cleared when its battle slot
        /// is empty, the unit kinds differ, or the battle unit's master disallows support.
        /// </summary>
        void removeSupportUnit()
        {
            for (int i = 0; i < _partyNum; i++)
            {
                // unitsに存在しているしサポートキャラ有の場合
                for (int j = 0; j < 4; j++)
                {
                    if (!_editPartyList[i].unitList[j].isNull)
                    {
                        var BattlePartyIndex = 0;
                        var unitPartyIndex = 0;
                        // Passing false searches the support rows, so this finds the support slot
                        // (if any) that holds the same unit as battle slot j.
                        GetUnitIndex(_editPartyList[i].unitList[j].unitId, out BattlePartyIndex, out unitPartyIndex, false);
                        // GetUnitIndex reports -1 when the unit is not in any support slot.
                        if (BattlePartyIndex != -1)
                        {
                            _editPartyList[BattlePartyIndex].supportUnitList[unitPartyIndex].SetData();
                            ShortMessage.Show("支援魔神が解除されました");
                        }
                    }
                    if (!_editPartyList[i].supportUnitList[j].isNull)
                    {
                        if (_editPartyList[i].unitList[j].isNull ||
                            _editPartyList[i].unitList[j].unitKind != _editPartyList[i].supportUnitList[j].unitKind ||
                            !_editPartyList[i].unitList[j].unitMaster.AbleToSetSupport)
                        {
                            _editPartyList[i].supportUnitList[j].SetData();
                            ShortMessage.Show("支援魔神が解除されました");
                        }
                    }
                }
            }
            SetUnitStates();
            // The total cost covers every row. The number turns a red tint once it exceeds
            // max_unit_cost; this same pair of lines is repeated after every edit path.
            _currentCostPointImageNum.CreateNum(_editPartyList.Sum(a => a.unitSumCost), ImageNum.ALIGNMENT.RIGHT);
            _currentCostPointImageNum.SetColor(_currentCostPointImageNum.num <= App.core.playerVO.max_unit_cost ? Color.white : new Color(1, 48/255f, 48/255f));
        }

        #endregion

        /// <summary>
        /// SetGameObjects also writes this text, so a label set before that method runs (for
        /// example while a tutorial delays it) is replaced.
        /// </summary>
        public void SetDecideButtonText(string label)
        {
            _decideButtonText.text = label;
        }

        public void DisplayCommentButton()
        {
            _raidComment.Initialize(null);
        }

        /// <summary>
        /// Connects a list item to this screen. enabled is computed once when the item is bound,
        /// while the cursor, tab, info text and filter are lambdas read later, so they follow the
        /// current selection and tab.
        /// </summary>
        void setEventData(PartyEditUnitListItemData data)
        {
            data.onClick = OnClickUnitList;
            data.enabled = IsAbleClick(data.unitVO.id);
            data.isDispSelectedCursor = () => IsDispSelectedCursor(data.unitVO.id);
            data.isEditBattleParty = () => IsEditBattleParty();
            data.getSelectedInfoText = () => GetSelectedInfoText(data.unitVO.id);
            data.filterType = FilterType;
        }
        /// <summary>
        /// Builds the rows. It trims them to _partyNum, loads the saved battle and support units
        /// for each row, binds the row callbacks, and then refreshes cost, power, special info and
        /// the hint buttons.
        /// </summary>
        void SetGameObjects()
        {
            _decideButtonText.text = _kind != PARTY_KIND_FOR_RAID ? "開始" : "募集開始";

            var isSpecial = questMaster != null && questMaster.isHaveSpecialQuest;
            // Battle list items also get the special flag and, in tower mode, the HP and MP the
            // tower has recorded for that unit. Units the tower does not list keep their own
            // status values.
            _partyEditUnitListWindow.SetEvents(OnCloseEditUnitListWindow, data => {
                setEventData(data);
                data.isSpecial = isSpecial;
                if (_towerVO != null)
                {
                    var towerInfoUnit = _towerVO.units.Find(a => a.unitVO == data.unitVO);
                    data.hp = (towerInfoUnit == null) ? data.unitVO.statusVO.hp : towerInfoUnit.hp;
                    data.mp = (towerInfoUnit == null) ? data.unitVO.statusVO.mp : towerInfoUnit.mp;
                }
            });
            
            _partyEditSupportUnitListWindow.SetEvents(OnCloseEditUnitListWindow, setEventData);

            // Rows past _partyNum are deactivated and removed, and i-- makes the next pass read
            // the row that moved into the same index. Example: with 3 rows and _partyNum 1, row 1
            // is removed, then the old row 2 (now at index 1) is removed, leaving Count equal to
            // 1. The removal lasts for the life of this screen.
            for (var i = 0; i < _editPartyList.Count; i++)
            {
                if (i >= _partyNum)
                {
                    _editPartyList[i].SetInActive();
                    _editPartyList.RemoveAt(i--);
                    continue;
                }

                // Loads the saved party for this kind and row. A fresh empty PartyVO stands in
                // when none is saved.
                PartyVO partyVO = App.core.partyVOs.Find(a => a.kind == _partyKind && a.index == i);
                if (partyVO == null)
                {
                    partyVO = new PartyVO();
                }

                PartyVO supportPartyVO = new PartyVO();

                // Builds the support row slot by slot. A slot with no saved party unit or no
                // support list gets an empty AddUnitVO() entry, and otherwise each saved support
                // unit is added.
                for (var j = 0; j < 4; j++)
                {
                    var partyUnit = partyVO.party_units.Find(a => a.unit_index == j);

                    if (partyUnit == null || partyUnit.support_units == null || partyUnit.support_units.Count == 0)
                    {
                        supportPartyVO.AddUnitVO();
                        continue;
                    }

                    foreach (var supportUnitVO in partyUnit.support_units)
                    {
                        supportPartyVO.AddUnitVO(supportUnitVO.UnitVO);
                    }
                }

                // For MAGE_WARS the saved battle units are dropped and the screen opens empty,
                // while the support entries built above are kept.
                if (_kind == (int) PartyVO.KINDS.MAGE_WARS)
                {
                    partyVO = new PartyVO();
                }
                        
                // Copies i for the lambda below. A lambda captures the for loop variable itself,
                // so without this copy every row's click handler would see the final value of i.
                var index = i;
                // The row reports slot clicks back through OnClickPartyUnit with its own index,
                // swaps slots through SwapUnitData, asks for slot states through GetUnitDataState,
                // and places units through SetUnitToInfo.
                _editPartyList[i].SetData(partyVO ?? new PartyVO(), supportPartyVO ?? new PartyVO(),
                    unitIndex => { OnClickPartyUnit(index, unitIndex); },
                    SwapUnitData,
                    GetUnitDataState, index, isSpecial,
                    SetUnitToInfo);

                _editPartyList[i].unitList.ForEach(a => a.SetState(true));
            }

            SetCostInfo();
            SetPowerPointImageNum();
            SetSpecialInfo();

            {
                // edit
                var isHint = App.core.playerVO.unlockPartyEdit || _code == "11013";
                // Hints and the recommend button appear once party edit is unlocked, or always for
                // code 11013.
                _helpGO.SetActive(isHint);
                _recommendButtonGO.SetActive(isHint);
                // Presets are offered only for MAIN and TOWER kinds.
                _presetButton.SetActive(_kind == (int) PartyVO.KINDS.MAIN || _kind == (int) PartyVO.KINDS.TOWER ? isHint : false);
            }
        }

        /// <summary>
        /// Ignored entirely while party edit is locked. Otherwise it records the slot, hides the
        /// footer, and reloads both lists. The battle list holds every unit, and the support list
        /// holds the units that are in no battle slot and do not have empty_flg set.
        /// </summary>
        public void OnClickPartyUnit(int partyIndex, int unitIndex)
        {
            // チュートリアルモデル
            if (!App.core.playerVO.unlockPartyEdit)
            {
                return;
            }
            
            SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.DECIDE);

            _currentPartyIndex = partyIndex;
            _currentUnitIndex = unitIndex;

            _footerGO.SetActive(false);

            _partyEditUnitListWindow.SetTargetIndex(_currentUnitIndex);
            // Guarded here because an empty battle slot has no unit. The support branch below
            // reads the kind without this check.
            if (_currentBattlePartyUnitVO != null)
            {
                _partyEditSupportUnitListWindow.SetTargetKind(_currentBattlePartyUnitVO.kind);
            }

            // The allowed groups come from the quest's allowed_groups if they are non-empty,
            // otherwise from the tower's current group master, and otherwise there is no
            // restriction (null).
            var questGroupList = (questMaster != null && questMaster.allowed_groups != null && questMaster.allowed_groups.Count != 0)
                ? questMaster.allowed_groups
                : (_towerVO != null && _towerVO.masterVO.currentTowerGroupMaster != null) ? _towerVO.masterVO.currentTowerGroupMaster.groups : null;
            App.core.unitVOs.ForEach(a => a.ResetStatusVO());
            _partyEditUnitListWindow.Initialize(App.core.unitVOs, questGroupList);

            var battleUnitIds = new List<int>();
            _editPartyList.ForEach(a => a.unitList.ForEach(__=>  battleUnitIds.Add(__.unitId)));

            var supportUnits = App.core.unitVOs.Where(a => !battleUnitIds.Contains(a.id)).ToList();

            supportUnits = supportUnits.Where(a => !a.empty_flg).ToList();

            _partyEditSupportUnitListWindow.Initialize(supportUnits, questGroupList);

            // Only the battle window is checked, so the in animation is not played again when the
            // player moves between slots while that window is open.
            if (!_partyEditUnitListWindow.isShowWindow)
            {
                _partyUnitAnimator.PlayInAnimation();
            }
            
            if (IsEditBattleParty())
            {
                _partyEditUnitListWindow.Show();
            }
            else
            {
                _partyEditSupportUnitListWindow.Show();
                _partyEditSupportUnitListWindow.UpdateSupportDatas(_currentBattlePartyUnitVO.kind, true);
            }

            SetUnitStates();
        }

        /// <summary>
        /// Handles a pick in a list window in three ways. If the unit already sits in the current
        /// slot, the slot is cleared. If it sits in another slot of the same tab, the two slots are
        /// swapped. If it is not placed, it is put into the current slot through SetUnitToInfo,
        /// which may refuse it and leave the slot empty.
        /// </summary>
        void OnClickUnitList(UnitVO unitVO)
        {
            //ユニットリスト操作

            var targetPartyIndex = 0;
            var targetUnitIndex = 0;
            // The search uses the list that matches the current tab, so in the support tab only
            // support slots count as already placed.
            GetUnitIndex(unitVO.id, out targetPartyIndex, out targetUnitIndex, IsEditBattleParty());
            //クリック時にリストから、編成の位置を計算する。

            if (targetPartyIndex == _currentPartyIndex && targetUnitIndex == _currentUnitIndex)
            {
                //編成済リストを編集。
                GetCurrenctSelectUnitInfo().SetData();

                if (_partyEditUnitListWindow.isShowWindow)
                {
                    _partyEditUnitListWindow.UpdateDatas(_currentUnitIndex);
                }
                else if (_partyEditSupportUnitListWindow.isShowWindow)
                {
                    _partyEditSupportUnitListWindow.UpdateSupportDatas(_currentBattlePartyUnitVO.kind);
                    CloseSupportUnitDialog();
                }

                SetUnitStates();
            }
            else
            {
                //すでに別のパーティに編成されているユニットをクリックした場合。

                if (targetPartyIndex != -1)
                {
                    // When the current slot is empty, the swap moves the unit into it and leaves
                    // its old slot empty.
                    SwapUnitData(_currentPartyIndex, _currentUnitIndex, targetPartyIndex, targetUnitIndex);
                    if (!IsEditBattleParty())
                    {
                        OpenSupportUnitDialog();
                    }
                }
                else
                {
                    // SetUnitToInfo clears the slot silently, with no message, when tower or quest
                    // group rules reject the unit.
                    SetUnitToInfo(unitVO, GetCurrenctSelectUnitInfo());

                    if (_partyEditUnitListWindow.isShowWindow)
                    {
                        _partyEditUnitListWindow.UpdateDatas(_currentUnitIndex);
                    }
                    else if (_partyEditSupportUnitListWindow.isShowWindow)
                    {
                        _partyEditSupportUnitListWindow.UpdateSupportDatas(_currentBattlePartyUnitVO.kind);
                        OpenSupportUnitDialog();
                    }

                    SetUnitStates();
                }
            }

            // The cost is refreshed after every path, even when the swap was refused.
            _currentCostPointImageNum.CreateNum(_editPartyList.Sum(a => a.unitSumCost), ImageNum.ALIGNMENT.RIGHT);
            _currentCostPointImageNum.SetColor(_currentCostPointImageNum.num <= App.core.playerVO.max_unit_cost ? Color.white : new Color(1, 48/255f, 48/255f));

            SetSpecialInfo();
        }

        /// <summary>
        /// In the battle tab, a unit moves only if the other slot accepts its master code
        /// (IsAbleSet). A unit that does not fit becomes null, so its destination slot is cleared.
        /// Supports follow their battle unit only when that unit moved. In the support tab, only
        /// the support units change places, and only between slots whose battle units share a
        /// unitKind.
        /// </summary>
        void SwapUnitData(
            int firstPartyIndex,
            int firstUnitIndex,
            int secondPartyIndex,
            int secondUnitIndex)
        {
            if (IsEditBattleParty())
            {
                var firstInfo = _editPartyList[firstPartyIndex].unitList[firstUnitIndex];
                var secondInfo = _editPartyList[secondPartyIndex].unitList[secondUnitIndex];

                var firstUnit = App.core.unitVOs.Find(a => a.id == firstInfo.unitId && secondInfo.IsAbleSet(a.unitMaster.code));
                var secondUnit = App.core.unitVOs.Find(a => a.id == secondInfo.unitId && firstInfo.IsAbleSet(a.unitMaster.code));

                var firstSupportInfo = _editPartyList[firstPartyIndex].supportUnitList[firstUnitIndex];
                var secondSupportInfo = _editPartyList[secondPartyIndex].supportUnitList[secondUnitIndex];

                // The firstUnit != null part of the filter makes the Find return null when the
                // first battle unit cannot move. The support is then left behind and cleared
                // rather than carried over.
                var firstSupportUnit = App.core.unitVOs.Find(a => a.id == firstSupportInfo.unitId && firstUnit != null);
                var secondSupportUnit = App.core.unitVOs.Find(a => a.id == secondSupportInfo.unitId && secondUnit != null);

                //２つともnullの場合にはチェックに引っかからないので、このチェックを挟む。
                if (secondUnit == null && firstUnit == null)
                {
                    ShortMessage.Show("配置可能な位置が異なるユニットは入れ替える事が出来ません");
                    return;
                }

                SetUnitToInfo(secondUnit, firstInfo);
                SetUnitToInfo(firstUnit, secondInfo);

                SetUnitToInfo(secondSupportUnit, firstSupportInfo, true);
                SetUnitToInfo(firstSupportUnit, secondSupportInfo, true);

                if (_partyEditUnitListWindow.isShowWindow)
                {
                    _partyEditUnitListWindow.UpdateDatas(_currentUnitIndex);
                }
            }
            else
            {
                var firstInfo = _editPartyList[firstPartyIndex].unitList[firstUnitIndex];
                var secondInfo = _editPartyList[secondPartyIndex].unitList[secondUnitIndex];

                var firstSupportInfo = _editPartyList[firstPartyIndex].supportUnitList[firstUnitIndex];
                var secondSupportInfo = _editPartyList[secondPartyIndex].supportUnitList[secondUnitIndex];

                var firstSupportUnit = App.core.unitVOs.Find(a => a.id == firstSupportInfo.unitId);
                var secondSupportUnit = App.core.unitVOs.Find(a => a.id == secondSupportInfo.unitId);

                // Only the battle slots' kinds are compared, so two empty battle slots, or two
                // with the same kind, allow the supports to be swapped.
                if (firstInfo.unitKind != secondInfo.unitKind)
                {
                    ShortMessage.Show("武器種が異なる支援ユニットは入れ替える事が出来ません");
                    return;
                }

                SetUnitToInfo(secondSupportUnit, firstSupportInfo, true);
                SetUnitToInfo(firstSupportUnit, secondSupportInfo, true);

                if (_partyEditSupportUnitListWindow.isShowWindow)
                {
                    _partyEditSupportUnitListWindow.UpdateSupportDatas(_currentBattlePartyUnitVO.kind);
                }
            }
            SetUnitStates();
        }

        /// <summary>
        /// A null unit clears the slot. In tower mode a unit outside a non-empty group list is
        /// cleared, and a unit the tower tracks uses its tower HP: the slot is cleared at 0 HP, and
        /// otherwise the tower data is used with no quest group check. Other units are cleared when
        /// quest groups exist and exclude them, and are placed otherwise.
        /// </summary>
        void SetUnitToInfo(UnitVO unitVO, PartyEditUnitInfo info, bool isSupport = false)
        {
            if (unitVO == null)
            {
                info.SetData();
            }
            else
            {
                if (_towerVO != null)
                {
                    // 塔編成の場合、選択可能なグループに含まれていなければnullでデータ削除
                    if ((_towerVO.masterVO.currentTowerGroupMaster != null && _towerVO.masterVO.currentTowerGroupMaster.groups.Count != 0) &&
                        (!_towerVO.masterVO.currentTowerGroupMaster.groups.Contains(unitVO.unitMaster.group)))
                    {
                        info.SetData();
                        return;
                    }

                    // 塔編成の場合、塔用ステータスがあればそれを使い、HPが0ならデータ削除
                    var info1 = _towerVO.units.Find(a => a.unitVO == unitVO);
                    if (info1 != null)
                    {
                        if (info1.hp == 0)
                        {
                            info.SetData();
                        }
                        else
                        {
                            info.SetData(info1, isSupport);
                        }
                        return;
                    }
                }

                // クエスト制約の場合、制限が設定されていて対象出ない場合はnullでデータ削除
                var questGroupList = (questMaster != null && questMaster.allowed_groups != null && questMaster.allowed_groups.Count != 0)
                ? questMaster.allowed_groups
                : null;
                if ((questGroupList != null) && (!questGroupList.Contains(unitVO.unitMaster.group)))
                {
                    info.SetData();
                    return;
                }

                info.SetData(unitVO, isSupportParty: isSupport);
            }
        }

        /// <summary>
        /// Refreshes only the slot list that matches the current tab and then updates the power
        /// display. The other tab's slots keep their old state until the tab is switched.
        /// </summary>
        void SetUnitStates()
        {
            foreach (var party in _editPartyList)
            {
                var list = new List<PartyEditUnitInfo>();
                if (IsEditBattleParty())
                {
                    list = party.unitList;
                }
                else
                {
                    list = party.supportUnitList;
                }

                foreach (var unitInfo in list)
                {
                    unitInfo.SetState(IsEditBattleParty());
                }
            }
            SetPowerPointImageNum();
        }

        /// <summary>
        /// An empty slot is marked PRIORITY while the battle list window is closed. SELECTED
        /// applies only while a list window is open.
        /// </summary>
        int GetUnitDataState(int partyIndex, int unitIndex)
        {
            bool isEmptySlot;

            var party = _editPartyList[partyIndex];
            if (IsEditBattleParty())
            {
                isEmptySlot = party.unitList[unitIndex].isNull;
            }
            else
            {
                isEmptySlot = party.supportUnitList[unitIndex].isNull;
            }

            // The selection test runs first, so an empty current slot reports SELECTED. Example:
            // with only the support window open and slot (0,2) current and empty, (0,2) returns
            // SELECTED, and other empty slots return PRIORITY because the battle window is closed.
            if (_partyEditUnitListWindow.isShowWindow || _partyEditSupportUnitListWindow.isShowWindow)
            {
                if (_currentPartyIndex == partyIndex && _currentUnitIndex == unitIndex)
                {
                    return (int)UNIT_STATE.SELECTED;
                }
            }

            if (!_partyEditUnitListWindow.isShowWindow)
            {
                if (isEmptySlot)
                {
                    return (int)UNIT_STATE.PRIORITY;
                }
            }

            return (int)UNIT_STATE.NORMAL;
        }

        /// <summary>
        /// Advances the static mode, redraws each active row, and refreshes whichever list window
        /// is open. _partyNum equals the row count once SetGameObjects has trimmed the rows.
        /// </summary>
        public void OnClickFilterButton()
        {
            currentFilterType = NextFilterType((PartyVO.KINDS) _kind);
            for (var i = 0; i < _partyNum; i++)
            {
                _editPartyList[i].ChangeFilter();
            }

            if (_partyEditUnitListWindow.isShowWindow)
            {
                _partyEditUnitListWindow.UpdateDatas(_currentUnitIndex);
            }
            else if(_partyEditSupportUnitListWindow.isShowWindow)
            {
                _partyEditSupportUnitListWindow.UpdateSupportDatas(_currentBattlePartyUnitVO.kind);
            }
        }

        /// <summary>
        /// Returns null when no slot is chosen yet or the indexes are out of range. The bound check
        /// uses unitList even when the support list is returned; both rows are read with slot
        /// indexes 0 to 3 elsewhere.
        /// </summary>
        public PartyEditUnitInfo GetCurrenctSelectUnitInfo()
        {
            if (_currentPartyIndex >= _editPartyList.Count || _currentUnitIndex >= _editPartyList[_currentPartyIndex].unitList.Count)
            {
                return null;
            }
            var list = new List<PartyEditUnitInfo>();
            if (IsEditBattleParty())
            {
                list = _editPartyList[_currentPartyIndex].unitList;
            }
            else
            {
                list = _editPartyList[_currentPartyIndex].supportUnitList;
            }

            return list[_currentUnitIndex];
        }

        /// <summary>
        /// Reuses the first case of OnClickUnitList: picking the unit that already sits in the
        /// current slot clears that slot.
        /// </summary>
        public void RemoveCurrentUnit()
        {
            if (!GetCurrenctSelectUnitInfo().isNull)
            {
                OnClickUnitList(App.core.unitVOs.Find(a => a.id == GetCurrenctSelectUnitInfo().unitId));
                CloseSupportUnitDialog();
            }
            else
            {
                ShortMessage.Show("ユニットがセットされていません");
            }
        }

        /// <summary>
        /// True only when the unit sits in the current slot of the current tab's list. An unplaced
        /// unit gets -1 indexes, which never equal the current indexes.
        /// </summary>
        bool IsDispSelectedCursor(int unitId)
        {
            var battleIndex = 0;
            var unitIndex = 0;
            GetUnitIndex(unitId, out battleIndex, out unitIndex, IsEditBattleParty());

            return battleIndex == _currentPartyIndex && unitIndex == _currentUnitIndex;
        }

        /// <summary>
        /// The first lookup searches the current tab's list and the second searches the other list.
        /// A unit found in the current tab's list is labelled by its row: 0 is M, 1 is S1 and 2 is
        /// S2. A unit found only in the other list gets the support marker, and an unplaced unit
        /// gets an empty string.
        /// </summary>
        string GetSelectedInfoText(int unitId)
        {
            // 表示順は、M/S/Sサポート
            var battleIndex = 0;
            var unitIndex = 0;
            GetUnitIndex(unitId, out battleIndex, out unitIndex, IsEditBattleParty());

            var supportBattleIndex = 0;
            var supportUnitIndex = 0;
            GetUnitIndex(unitId, out supportBattleIndex, out supportUnitIndex, !IsEditBattleParty());
            switch (battleIndex) {
            case 0:
                return "M";
            case 1:
                return "S1";
            case 2:
                return "S2";
            default:
                return (supportBattleIndex != -1) ? "支" : string.Empty;
            }
        }

        /// <summary>
        /// Given to list items as a delegate, so they read the static mode each time they draw.
        /// </summary>
        FILTER_TYPE FilterType()
        {
            return currentFilterType;
        }

        /// <summary>
        /// Finds the first row containing the id, then the first slot in that row holding it. When
        /// no row matches, IndexOf(null) and the explicit branch both give -1 for the two out
        /// values.
        /// </summary>
        void GetUnitIndex(int unitId, out int partyIndex, out int unitIndex, bool isEditBattleParty)
        {
            PartyEditItem partyEditItem;
            if (isEditBattleParty)
            {
                partyEditItem = _editPartyList.Find(a => a.unitList.Find(b => b.unitId == unitId) != null);
                var unitInfo = partyEditItem == null ? null : partyEditItem.unitList.Find(a => a.unitId == unitId);
                unitIndex = partyEditItem == null ? -1 : partyEditItem.unitList.IndexOf(unitInfo);
            }
            else
            {
                partyEditItem = _editPartyList.Find(a => a.supportUnitList.Find(b => b.unitId == unitId) != null);
                var unitInfo = partyEditItem == null ? null : partyEditItem.supportUnitList.Find(a => a.unitId == unitId);
                unitIndex = partyEditItem == null ? -1 : partyEditItem.supportUnitList.IndexOf(unitInfo);
            }

            partyIndex = _editPartyList.IndexOf(partyEditItem);
        }

        /// <summary>
        /// Virtual. In tower mode a unit the tower reports as dead cannot be clicked, and is also
        /// refused by Decide when it is in party 0.
        /// </summary>
        protected virtual bool IsAbleClick(int unitId)
        {
            if (_towerVO != null)
            {
                if(_towerVO.isDeadUnit(unitId))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// With a repeat action outside tower mode, AutoRepeatDialog supplies a count that is
        /// passed through Decide to _autoRepeatAction. Otherwise the default sortie runs with the
        /// limit-break prompt. Tower repeats go through OnClickAutoRepeatButton instead.
        /// </summary>
        public void OnClickDecideButton()
        {
            if (_autoRepeatAction != null && _towerVO == null)
            {
                var dialog = Instantiate(_autoRepeatDialogPrefab).GetComponent<AutoRepeatDialog>();
                dialog.Initialize(_code, (int num) =>{
                    Decide((List<int> unitIds, List<int> supportUnitIds) =>
                    {
                        _autoRepeatAction.Invoke(num, unitIds, supportUnitIds);
                    });
                });
                DialogManager.Open(dialog);
            } else {
                Decide(null, true);
            }
        }


        /// <summary>
        /// The checks run in this order: cost against the displayed limit, at least one unit in
        /// party 0, no dead tower unit in party 0, and then the optional limit-break confirmation.
        /// Each failed check returns without entering battle.
        /// </summary>
        void Decide(Action<List<int>, List<int>> enterBattleAction, bool confirmLimitBreakUnit = true)
        {
            if (enterBattleAction == null)
            {
                enterBattleAction = _goExpeditionAction;
            }

            // Both numbers are the ones on screen, which SetCostInfo fills from the party cost sum
            // and from max_unit_cost.
            if (_currentCostPointImageNum.num > _limitCostPointImageNum.num)
            {
                if(!App.core.playerVO.isExpandedCost)
                {
                    // Accepting the dialog opens the cost expansion dialog, whose completion only
                    // refreshes the cost display, so the player has to press decide again to
                    // start.
                    YesNoDialog dialog = YesNoDialog.Build("確認", "コストオーバーです。\nCost上限はジェムを消費する事で一週間拡張する事ができます。", () =>
                    {
                        var costExpandDialog = Instantiate(DialogManager.partyCostExpandDialogPrefab).GetComponent<PartyCostExpandDialog>();
                        costExpandDialog.Initialize(() => 
                        {
                            _costExpandEffectGO.SetActive(true);
                            SoundManager.Instance.PlaySE(_costExpandEffectSE);
                            SetCostInfo(); 
                        });
                        DialogManager.Open(costExpandDialog);
                    },
                    null,
                    "詳細を確認する",
                    "キャンセル");
                    DialogManager.Open(dialog);
                }
                else
                {
                    ShortMessage.Show("コストオーバー");
                }
                return;
            }

            // Only the main row, party 0, is checked. The sub parties may be left empty.
            if(_editPartyList[0].unitList.Find(a => !a.isNull) == null)
            {
                ShortMessage.Show("メインパーティを編成してください");
                return;
            }
            else if (_towerVO != null && (_editPartyList[0].unitList.Find(a => _towerVO.isDeadUnit(a.unitId))) != null)
            {
                ShortMessage.Show("負傷したユニットが編成に含まれています");
                return;
            }

            //lb 入ってるかどうかを調べる。
            if (_editPartyList[0].unitList.FindAll(a => a.isHaveLimit).Count == 0 && confirmLimitBreakUnit)
            {
                YesNoDialog dialog = YesNoDialog.Build("確認", "メインパーティにリミットブレイクを持ったユニットが\n含まれていませんが、出撃しますか？", () =>
                {
                    // 出撃処理を呼び計算を進める
                    EnterBattle(enterBattleAction);
                }, null, "決定", "戻る");

                DialogManager.Open(dialog);
            }
            else
            {
                // 出撃処理を呼び計算を進める
                EnterBattle(enterBattleAction);
            }
        }

        /// <summary>
        /// Saves the edited parties through UpdatePartyVOs and records the kind and supporters in
        /// App.core. It then calls the action with the unit ids and supporter ids taken from
        /// unitIdsFillZero and supporterIdsFillZero.
        /// </summary>
        void EnterBattle(Action<List<int>, List<int>> enterBattleAction)
        {
            App.core.selectedPartyVOs.Clear();
            App.core.selectedPartyKind = _partyKind;
            App.core.selectedPartyVOs = UpdatePartyVOs();

            App.core.selectedSupporterIds = App.core.selectedPartyVOs.SelectMany(a => a.supporterIdsFillZero).ToList();

            if (enterBattleAction != null)
            {
                enterBattleAction(App.core.selectedPartyVOs.SelectMany(a => a.unitIdsFillZero).ToList(), App.core.selectedSupporterIds);
            }
        }

        /// <summary>
        /// Builds one PartyVO per active row. Each slot whose id matches an owned unit gets a
        /// PartyUnitVO with exactly one SupportUnitVO holding whatever id the support slot has. The
        /// saved parties of this kind at those indexes are replaced.
        /// </summary>
        List<PartyVO> UpdatePartyVOs()
        {
            var partyVOs = new List<PartyVO>();
            var unitIds = new List<int>();

            for (var i = 0; i < _partyNum; ++i)
            {
                var partyVO = new PartyVO();

                for (var j = 0; j < 4; j++)
                {
                    int unitId = 0;
                    int supportUnitId = 0;

                    unitId = _editPartyList[i].unitList[j].unitId;
                    supportUnitId = _editPartyList[i].supportUnitList[j].unitId;

                    unitIds.Add(unitId);

                    if (App.core.unitVOs.Exists(a => a.id == unitId))
                    {
                        var partyUnitVO = new PartyUnitVO();
                        partyUnitVO.unit_id = unitId;
                        partyUnitVO.unit_index = j;
                        partyUnitVO.support_units = new List<SupportUnitVO>();
                        partyUnitVO.support_units.Add(new SupportUnitVO(supportUnitId));
                        partyVO.party_units.Add(partyUnitVO);
                    }
                }

                partyVO.kind = _partyKind;
                partyVO.index = i;
                partyVOs.Add(partyVO);
            }

            // Entries with index at or above _partyNum are left in place and are handled by the
            // loop below.
            App.core.partyVOs.RemoveAll(a => a.kind == _partyKind && a.index < _partyNum);
            App.core.partyVOs.AddRange(partyVOs);

            // いなくなったパーティに入ってるユニットを削除する
            for (var i = _partyNum + 1; i <= 3; ++i)
            {
                var partyVO = App.core.partyVOs.FirstOrDefault(a => a.kind == _partyKind && i - 1 == a.index);
                if (partyVO == null) continue;

                var partyUnitVO = partyVO.party_units.FirstOrDefault(a => unitIds.Contains(a.unit_id));
                while (partyUnitVO != null)
                {
                    partyVO.party_units.Remove(partyUnitVO);
                    partyUnitVO = partyVO.party_units.FirstOrDefault(a => unitIds.Contains(a.unit_id));
                }
            }

            return partyVOs;
        }

        /// <summary>
        /// Uses the same group rule as OnClickPartyUnit. The callback fills battle or support slots
        /// depending on the tab at the moment it runs, and during the EDIT_PARTY tutorial it shows
        /// the hand icon again.
        /// </summary>
        public void OnClickRecommendButton()
        {
            var questGroupList = (questMaster != null && questMaster.allowed_groups != null && questMaster.allowed_groups.Count != 0)
                ? questMaster.allowed_groups
                : (_towerVO != null && _towerVO.masterVO.currentTowerGroupMaster != null) ? _towerVO.masterVO.currentTowerGroupMaster.groups : null;
            var dialog = (Instantiate(_autoDeployDialogPrefab)).GetComponent<AutoDeployDialog>();
            dialog.Initialize(list =>
            {
                if (_inTutorial == TutorialDatas.KIND.EDIT_PARTY)
                {
                    _handIconGO.SetActive(true);
                }
                if (IsEditBattleParty())
                {
                    AutoDeploy(list);
                }
                else
                {
                    AutoDeploySupport(list);
                }
            }, questGroupList, _inTutorial == TutorialDatas.KIND.EDIT_PARTY, IsEditBattleParty());
            DialogManager.Open(dialog);
        }

        
        /// <summary>
        /// The recommended parties replace the whole layout. A single message is shown if any
        /// support slot was filled, since AllClear clears the supports too. Units are written with
        /// SetData directly, so tower and group rules are not applied here, and UpdatePartyVOs
        /// saves the result before decide is pressed.
        /// </summary>
        void AutoDeploy(List<int> groups)
        {
            App.proxy.partyProxy.Recommend(_partyKind, _code, groups, delegate (List<PartyVO> partyList)
            {
                var supportCancel = false;
                foreach (var partyEditItem in _editPartyList)
                {
                    foreach(var supportedUnitInfo in partyEditItem.supportUnitList)
                    {
                        if (!supportedUnitInfo.isNull)
                        {
                            supportCancel = true;
                        }
                    }
                }
                if (supportCancel)
                {
                    ShortMessage.Show("支援魔神が解除されました");
                }

                // 一回初期化
                _editPartyList.ForEach(a => a.AllClear());

                // partyList must not hold more parties than there are rows, and each party needs
                // at least four unitIdsFillZero entries, because both are indexed without a bounds
                // check.
                for (var i = 0; i < partyList.Count; ++i)
                {
                    var unitIdsFillZero = partyList[i].unitIdsFillZero;
                    for (var j = 0; j < 4; j++)
                    {
                        if (unitIdsFillZero[j] != 0)
                        {
                            _editPartyList[i].unitList[j].SetData(App.core.unitVOs.Find(a => a.id == unitIdsFillZero[j]));
                        }
                    }
                }

                UpdatePartyVOs();

                _currentCostPointImageNum.CreateNum(_editPartyList.Sum(a => a.unitSumCost), ImageNum.ALIGNMENT.RIGHT);
                _currentCostPointImageNum.SetColor(_currentCostPointImageNum.num <= App.core.playerVO.max_unit_cost ? Color.white : new Color(1, 48/255f, 48/255f));
                SetPowerPointImageNum();
                SetSpecialInfo();
            },null);
        }

        /// <summary>
        /// Sends the battle ids of all rows, four per row in row order. The reply is read as a flat
        /// list at i * 4 + j, so it needs at least Count * 4 entries. Ids with no matching unit
        /// make Find return null, which clears that support slot.
        /// </summary>
        void AutoDeploySupport(List<int> groups)
        {
            var unitIds = new List<int>();
            _editPartyList.ForEach(a => a.unitList.ForEach(_ => unitIds.Add(_.unitId)));
            App.proxy.partyProxy.SupportRecommend(unitIds, _partyKind, _code, groups, delegate (List<int> supportUnitIds)
            {
                // 一回初期化
                _editPartyList.ForEach(a => a.supportUnitList.ForEach(__ => __.SetData(null, false, true)));

                var partyNum = _editPartyList.Count;
                for (var i = 0; i < partyNum; ++i)
                {
                    for (var j = 0; j < 4; j++)
                    {
                        _editPartyList[i].supportUnitList[j].SetData(App.core.unitVOs.Find(a => a.id == supportUnitIds[i * 4 + j]), false, true);
                    }
                }

                // The supports are saved right away, just as in AutoDeploy.
                UpdatePartyVOs();

                _currentCostPointImageNum.CreateNum(_editPartyList.Sum(a => a.unitSumCost), ImageNum.ALIGNMENT.RIGHT);
                _currentCostPointImageNum.SetColor(_currentCostPointImageNum.num <= App.core.playerVO.max_unit_cost ? Color.white : new Color(1, 48/255f, 48/255f));
                SetPowerPointImageNum();
                SetSpecialInfo();
            }, null);
        }

        /// <summary>
        /// The total covers every row, and rows 0 to 2 each have their own display. With fewer
        /// rows, the displays for the missing rows keep whatever number they last showed.
        /// </summary>
        void SetPowerPointImageNum()
        {
            _totalPowerPointImageNum.CreateNum(_editPartyList.Sum(a => a.unitSumPower), ImageNum.ALIGNMENT.LEFT);

            for (var i = 0; i < _editPartyList.Count; i++)
            {
                switch (i)
                {
                    case 0:
                        _mainPowerPointImageNum.CreateNum(_editPartyList[0].unitSumPower, ImageNum.ALIGNMENT.LEFT);
                        continue;
                    case 1:
                        _sub1PowerPointImageNum.CreateNum(_editPartyList[1].unitSumPower, ImageNum.ALIGNMENT.LEFT);
                        continue;
                    case 2:
                        _sub2PowerPointImageNum.CreateNum(_editPartyList[2].unitSumPower, ImageNum.ALIGNMENT.LEFT);
                        continue;
                }
            }
        }

        /// <summary>
        /// Collects the battle units of the active rows and passes them with questMaster, which is
        /// null in tower mode.
        /// </summary>
        public void OnClickSpecialInfoButton()
        {
            var dialog = Instantiate(_specialInfoDialogPrefab).GetComponent<SpecialInfoDialog>();
            var unitVOs = new List<UnitVO>();
            for (var i = 0; i < _partyNum; ++i)
            {
                for (var j = 0; j < 4; j++)
                {
                    var unit = App.core.unitVOs.Find(a => a.id == _editPartyList[i].unitList[j].unitId);
                    if (unit != null) unitVOs.Add(unit);
                }
            }

            dialog.Initialize(questMaster, unitVOs);
            DialogManager.Open(dialog);
        }

        /// <summary>
        /// Does nothing unless Initialize turned on the special group. Each visible row shows
        /// either its check object or its off object, never both: the check shows when any battle
        /// slot in any row is special or carries the special weapon.
        /// </summary>
        private void SetSpecialInfo()
        {
            if (!_specialGroupGO.activeSelf) return;
            
            if (_unitSpecialCheckGO.transform.parent.gameObject.activeSelf) {
                _unitSpecialCheckGO.SetActive(_editPartyList.SelectMany(a => a.unitList).Count(a => a.isSpecial) != 0);
                _unitSpecialOffGO.SetActive(!_unitSpecialCheckGO.activeSelf);
            }

            if (_weaponSpecialCheckGO.transform.parent.gameObject.activeSelf) {
                _weaponSpecialCheckGO.SetActive(_editPartyList.SelectMany(a => a.unitList).Count(a => a.isEquipSpecialWeapon) != 0);
                _weaponSpecialOffGO.SetActive(!_weaponSpecialCheckGO.activeSelf);
            }
        }

        /// <summary>
        /// The cost area is refreshed only when the expansion dialog's callback runs.
        /// </summary>
        public void OnClickCostExpandButton()
        {
            if(App.core.playerVO.isExpandedCost)
            {
                ShortMessage.Show("既にコスト拡張済みです");
                return;
            }

            var costExpandDialog = Instantiate(DialogManager.partyCostExpandDialogPrefab).GetComponent<PartyCostExpandDialog>();
            costExpandDialog.Initialize(() =>
            {
                _costExpandEffectGO.SetActive(true);
                SoundManager.Instance.PlaySE(_costExpandEffectSE);
                SetCostInfo();
            });
            DialogManager.Open(costExpandDialog);
        }

        /// <summary>
        /// The time row shows while the cost is expanded or while the first expansion is still
        /// unused, and the expand button is disabled while expanded. The limit number written here
        /// is the one Decide compares against.
        /// </summary>
        private void SetCostInfo()
        {
            _costExpandTimeGO.SetActive(App.core.playerVO.isExpandedCost || !App.core.playerVO.isUsedFirstExpand);
            _costExpandButton.interactable = !App.core.playerVO.isExpandedCost;
            if (_costExpandTimeGO.activeSelf)
            {
                // The custom format string treats "/" as the culture's date separator, so the
                // separator follows the current culture.
                _costExpandTimeText.text = !App.core.playerVO.isUsedFirstExpand ? "  Cost拡張  初回のみ無料" : "Cost拡張中  " + App.core.playerVO.cost_expanded_until_as_date_time.ToString("MM/dd HH:mm") + "まで";
            }
            
            _currentCostPointImageNum.CreateNum(_editPartyList.Sum(a => a.unitSumCost), ImageNum.ALIGNMENT.RIGHT);
            _currentCostPointImageNum.SetColor(_currentCostPointImageNum.num <= App.core.playerVO.max_unit_cost ? Color.white : new Color(1, 48/255f, 48/255f));
            _limitCostPointImageNum.CreateNum(App.core.playerVO.max_unit_cost, ImageNum.ALIGNMENT.LEFT);
        }

        public void OnClickTutorialButton()
        {
            var dialog = TutorialListDialog.Build("PartyEdit");
            DialogManager.Open(dialog);
            
        }

        /// <summary>
        /// The ticket count from SpeedTicketDialog goes through Decide into _battleSkipAction. It
        /// passes false, so the limit-break prompt is skipped and the cost and party checks still
        /// apply.
        /// </summary>
        public void OnClickBattleSkipButton()
        {
            var dialog = Instantiate(_speedTicketDialogPrefab).GetComponent<SpeedTicketDialog>();
            dialog.Initialize(_code, (int num) => {
                Decide((List<int> unitIds, List<int> supportUnitIds) => 
                    {
                        _battleSkipAction.Invoke(num, unitIds, supportUnitIds);
                    }, false);
            });
            DialogManager.Open(dialog);
        }

        public void OnClickAutoRepeatButton()
        {
            string content = "-以下の場合は連戦を終了します-" +
                "\n・戦闘に敗北した場合" +
                "\n・装備品の所持数上限に達した場合" +
                "\n・アプリを閉じた場合" +
                "\n・宝箱が一杯になった場合" +
                "\n・壁にぶつかった場合" +
                "\n・塔を登りきった場合" +
                "\n・ユニットが１体以上倒された場合";
            // The repeat count uses _towerVO without a null check, so this button relies on
            // InitializeAsTower having run.
            var dialog = YesNoDialog.Build("連戦", content, () =>
            {
                Decide((List<int> unitIds, List<int> supportUnitIds) =>
                {
                    // Counts the steps left, including the current one. Example: 3 floors of 5
                    // steps make 15, and at position 4 the count is 15 - (4 - 1) = 12.
                    var num = _towerVO.masterVO.floors.Sum(a => a.steps.Count) - (_towerVO.currentTowerStepMasterVO.position - 1);
                    _autoRepeatAction.Invoke(num, unitIds, supportUnitIds);
                }, true);
            }, null, "開始", "戻る");
            DialogManager.Open(dialog);
        }

        /// <summary>
        /// Every branch ends by calling callback once, either immediately or from a tutorial
        /// completion handler. The EDIT_PARTY and COST branches set _inTutorial, which later blocks
        /// closing. The SUPPORT branch leaves it as NONE and plays the lock animation before
        /// calling back.
        /// </summary>
        private void CheckTutorial(Action callback)
        {
            _inTutorial = TutorialDatas.KIND.NONE;
            // チュートリアルでコスト拡張が開くくないのでコスト拡張エリアを非活性に (コード指定のため、コードに手を加えたら対応が必要)
            _costExpandAreaGO.SetActive(true);

            // The lock overlay stays visible until tutorial 23 is unlocked, and the SUPPORT branch
            // hides it after the LockBreak animation.
            _lockOpenAnimator.gameObject.SetActive(!App.core.playerVO.IsUnlockTutorial(23));
            if (!App.core.playerVO.IsUnlockTutorial(10))
            {
                // Codes other than 21801 hide the cost expansion area while tutorial 10 is locked.
                // Code 21801 keeps it visible and runs the COST tutorial.
                if (_code != "21801")
                {
                    // チュートリアルなし以外でのチュートリアルがない場合、コスト拡張エリアを非活性
                    _costExpandAreaGO.SetActive(false);

                    if ((_code == "11013") && (!App.core.playerVO.unlocked_tutorials.Contains(3)))
                    {
                        _inTutorial = TutorialDatas.KIND.EDIT_PARTY;
                        // SetGameObjects runs before the navigation dialog opens, so the rows
                        // exist when the tutorial modal picks its target.
                        TutorialPlayer.instance.Play(TutorialDatas.KIND.EDIT_PARTY, true, CanvasModal.Instance.Hide, () =>
                        {
                            callback();
                            var dialog = Instantiate(DialogManager.navigationMessageDialogPrefab)
                                .GetComponent<NavigationMessageDialog>();
                            dialog.Initialize(
                                TutorialDatas.naviTextList[TutorialDatas.KIND.EDIT_PARTY][0], () =>
                                {
                                    TutorialPlayer.instance.modal.Set(
                                        TutorialDatas.targetName[TutorialDatas.KIND.EDIT_PARTY][0]);
                                });
                            DialogManager.Open(dialog);
                        });
                    }
                    else callback();
                }
                else
                {
                    _inTutorial = TutorialDatas.KIND.COST;
                    TutorialPlayer.instance.Play(TutorialDatas.KIND.COST, false, CanvasModal.Instance.Hide, () =>
                    {
                        callback();
                        var dialog = Instantiate(DialogManager.navigationMessageDialogPrefab)
                            .GetComponent<NavigationMessageDialog>();
                        dialog.Initialize(
                            TutorialDatas.naviTextList[TutorialDatas.KIND.COST][0], () =>
                            {
                                TutorialPlayer.instance.modal.Set(
                                    TutorialDatas.targetName[TutorialDatas.KIND.COST][1]);
                            });
                        DialogManager.Open(dialog);
                    });
                }
            }
            else if (!App.core.playerVO.IsUnlockTutorial(23) && App.core.gameInfoVO.support_unit_useable_rank <= App.core.playerVO.rank
            ) {
                TutorialPlayer.instance.Play(TutorialDatas.KIND.SUPPORT, true, CanvasModal.Instance.Hide, () =>
                {
                    StartCoroutine(_lockOpenAnimator.PlayAndCallback("LockBreak", -1, float.NegativeInfinity, () =>
                    {
                        _lockOpenAnimator.gameObject.SetActive(false);
                        callback();
                    }));
                });
            }
            else
            {
                callback();
            }
        }

        /// <summary>
        /// Runs the close callback, then puts FilterStatus.unit_position back to the value cached
        /// in Initialize before the base class closes the screen.
        /// </summary>
        public override void Close()
        {
            if (_onCloseCallback != null)
            {
                _onCloseCallback();
            }
            SavableSingleton<FilterStatus>.Instance.unit_position = _position_cache;
            base.Close();
        }

        #region SupportUnit

        /// <summary>
        /// Shows the current battle unit's status with the support's adjusted status added on, and
        /// shows the support's contribution as a difference from an empty StatusVO. Every stat or
        /// resist key that has a difference gets the parsed color. Both current slots must hold
        /// units, because the properties are used without null checks.
        /// </summary>
        public void OpenSupportUnitDialog()
        {
            _supportUnitDetailGO.SetActive(true);
            
            _currentBattlePartyUnitVO.ResetStatusVO();
            _currentSupportPartyUnitVO.ResetStatusVO();

            var supportStatus = StatusVO.AdjustStatusForSupportUnit(_currentSupportPartyUnitVO);

            _statusDisplay.ResetAllColor();
            _attrRegistDisplay.ResetAllColor();
            _diffStatusDisplay.InactiveAllDiffText();
            _diffAttrRegistsDisplay.InactiveAllDiffText();

            // Sum is called on the object that GetStatusVO returns. ResetStatusVO is then run on
            // every unit at the end, so the units are put back to their reset status before
            // editing continues.
            var currentUnitStatus = _currentBattlePartyUnitVO.GetStatusVO(false);
            currentUnitStatus.Sum(supportStatus);
            _statusDisplay.SetData(currentUnitStatus);
            _attrRegistDisplay.SetData(currentUnitStatus);

            _supportedUnitInfoDialog.Initialize(_currentBattlePartyUnitVO, false);
            _supportUnitInfo.Set(_currentSupportPartyUnitVO);

            _diffStatusDisplay.SetData(new StatusVO(), supportStatus);
            _diffAttrRegistsDisplay.SetData(new StatusVO(), supportStatus);

            Color newColor;
            ColorUtility.TryParseHtmlString("#74FF75FF", out newColor);
            _diffStatusDisplay.statusKindToDiffValue.ForEach(dic =>
            {
                _statusDisplay.SetColor(dic.Key, newColor);
                _diffStatusDisplay.ShowObject(dic.Key);
            });
            _diffAttrRegistsDisplay.GetAttrRegistKindToDiffValue().ForEach(dic =>
            {
                _attrRegistDisplay.SetColor(dic.Key, newColor);
                _diffAttrRegistsDisplay.ShowObject(dic.Key);
            });

            _currentBattlePartyUnitVO.ResetStatusVO();
            App.core.unitVOs.ForEach(a => a.ResetStatusVO());
        }

        public void CloseSupportUnitDialog()
        {
            _supportUnitDetailGO.SetActive(false);
        }

        #endregion
        public void OnClickCloseButton()
        {
            // Closing stays blocked for the whole screen session once CheckTutorial has set a
            // tutorial kind, since nothing in this screen resets _inTutorial.
            if (_inTutorial != TutorialDatas.KIND.NONE)
            {
                ShortMessage.Show("パーティを編成して、出撃しましょう！");
                return;
            }
            // 以下のように書いているのは後に他のクローズ時処理を加えやすくするため
            base.onReturnClick();
        }
        /// <summary>
        /// Reads the tab state after the toggle has already changed. Below the rank set by
        /// support_unit_useable_rank, it forces the battle tab back on. Otherwise it switches the
        /// rows into the new mode, closes the other mode's list window, sets the header animation
        /// and background color, and refreshes the slot states.
        /// </summary>
        public void SwitchHeaderTab()
        {
            if(App.core.gameInfoVO.support_unit_useable_rank > App.core.playerVO.rank)
            {
                _headerTabGroup.transform.GetChild(0).GetComponent<Toggle>().isOn = true;
                _headerTabGroup.transform.GetChild(1).GetComponent<Toggle>().isOn = false;
                ShortMessage.Show("支援部隊はランク30から利用可能です");
            }
            else
            {
                string colorCode;
                string animationName;

                if (IsEditBattleParty())
                {
                    for (var i = 0; i < _editPartyList.Count; i++)
                    {
                        _editPartyList[i].EditBattleUnits();
                    }

                    if(_partyEditSupportUnitListWindow.isShowWindow)
                    {
                        _partyEditSupportUnitListWindow.Close();
                    }

                    colorCode = "#FFA400FF";
                    animationName = "Party_Support_to_Normal";
                }
                else
                {
                    // Once the support tab has been entered, the battle tab stays interactable;
                    // only Initialize turns it off again.
                    _editBattlePartyTab.interactable = true;
                    for (var i = 0; i < _editPartyList.Count; i++)
                    {
                        _editPartyList[i].EditSupportUnits();

                        for (var j = 0; j < 4; ++j)
                        {
                            var info = _editPartyList[i].unitList[j];
                            // A support slot gets a hint balloon with the battle unit's kind only
                            // when that unit exists and allows support. Otherwise the balloon is
                            // cleared with null.
                            if (!info.isNull && info.unitMaster.AbleToSetSupport)
                            {
                                _editPartyList[i].supportUnitList[j].SetAddBalloonData(_editPartyList[i].unitList[j].unitKind);
                            }
                            else
                            {
                                _editPartyList[i].supportUnitList[j].SetAddBalloonData(null);
                            }
                        }
                    }
                    if(_partyEditUnitListWindow.isShowWindow)
                    {
                        _partyEditUnitListWindow.Close();
                    }

                    colorCode = "#00DFFFFF";
                    animationName = "Party_Normal_to_Support";
                }

                // Called after both branches, so the support window always learns which tab is
                // active.
                _partyEditSupportUnitListWindow.SetIsEditBattleParty(IsEditBattleParty());
                _switchHeaderTabAnimator.Play(animationName);

                Color newColor;
                ColorUtility.TryParseHtmlString(colorCode, out newColor);
                _bgImage.color = newColor;

                SetUnitStates();
            }
        }

        public bool IsEditBattleParty()
        {
            return _editBattlePartyTab.isOn;
        }

        /// <summary>
        /// The dialog receives the current rows and the tower, and the chosen preset is applied by
        /// SettingPreset.
        /// </summary>
        public void OnClickPresetButton()
        {
            var dialog = (Instantiate(_presetListDialogPrefab)).GetComponent<PresetListDialog>();
            dialog.Initialize(list =>
            {
                SettingPreset(list);
            }, _editPartyList, _towerVO);
            DialogManager.Open(dialog);
        }

        /// <summary>
        /// Clears every row and then fills each slot whose preset battle id is non-zero, taking the
        /// support from the parallel list at the same position. Units are set directly rather than
        /// through SetUnitToInfo, so tower HP and group rules are skipped. The preset must not have
        /// more parties than there are rows, and the result is saved immediately.
        /// </summary>
        void SettingPreset(PartyData presetlist)
        {
            // 一回初期化
            _editPartyList.ForEach(a => a.AllClear());

            for (var i = 0; i < presetlist.party_ids_list.Count; ++i)
            {
                for (var j = 0; j < presetlist.party_ids_list[i].Count; j++)
                {
                    if (presetlist.party_ids_list[i][j] != 0)
                    {
                        _editPartyList[i].unitList[j].SetData(App.core.unitVOs.Find(a => a.id == presetlist.party_ids_list[i][j]));
                        _editPartyList[i].supportUnitList[j].SetData(App.core.unitVOs.Find(a => a.id == presetlist.support_party_ids_list[i][j]), false, true);
                    }
                }
            }

            // Balloons are rebuilt only in the support tab, using the same rule as
            // SwitchHeaderTab, because the new battle units decide which support slots can take a
            // unit.
            if(!IsEditBattleParty())
            {
                for (int i = 0; i < _editPartyList.Count; i++)
                {
                    for (int j = 0; j < 4; j++)
                    {
                        if (!_editPartyList[i].unitList[j].isNull && _editPartyList[i].unitList[j].unitMaster.AbleToSetSupport)
                        {
                            _editPartyList[i].supportUnitList[j].SetAddBalloonData(_editPartyList[i].unitList[j].unitKind);
                        }
                        else
                        {
                            _editPartyList[i].supportUnitList[j].SetAddBalloonData(null);
                        }

                    }
                }
            }

            UpdatePartyVOs();

            _currentCostPointImageNum.CreateNum(_editPartyList.Sum(a => a.unitSumCost), ImageNum.ALIGNMENT.RIGHT);
            _currentCostPointImageNum.SetColor(_currentCostPointImageNum.num <= App.core.playerVO.max_unit_cost ? Color.white : new Color(1, 48/255f, 48/255f));
            SetSpecialInfo();
            SetUnitStates();
        }
    }
}
