/*
 * Runs the summon scene: Load refreshes gacha info through the proxy, loads the scene and hands
 * the requested gacha code to Initialize. Awake hooks CreateGachaTabs to onBeforeEnter, and
 * CreateGachaTabs adds one tab per visible gacha master and turns one of them on, choosing it by
 * the code Initialize stored. The tab callback OnSelectedGachaToggle stores _currentGachaMaster,
 * fills the introduction panel and configures the one-, five- and ten-shot buttons. The detail,
 * probability and shot handlers all read _currentGachaMaster, so they work only after a tab has
 * been selected.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.Core.Tutorial;
using System.Linq;
using Jalriren.VO;
using Jalriren.Sound;
using System;
using Scenes.Gacha;
using Scenes.Gacha.Probability;

namespace Jalriren.SceneController
{
    public class GachaSceneController : SceneControllerBase
    {
        [SerializeField] private GameObject _gachaTabPrefab = null;
        [SerializeField] private HorizontalLayoutGroup _gachaButtonHorizontalGroup = null;
        [SerializeField] private UnitIntroduction _unitIntroduction = null;
        [SerializeField] private ItemIntroduction _itemIntroduction = null;
        [SerializeField] private GachaButton _gachaButton = null;
        [SerializeField] private GachaButton _tenGachaButton = null;
        [SerializeField] private GachaButton _fiveGachaButton = null;
        [SerializeField] private GameObject _gachaSkillDetailScreenPrefab = null;
        [SerializeField] private GameObject _gachaWeaponDetailScreenPrefab = null;
        [SerializeField] private GameObject _probabilityDialogPrefab = null;
        [SerializeField] private GameObject _confirmGachaDialog = null;

        public override string sceneName { get { return "Gacha"; } }
        /// <summary>
        /// Returning to this scene calls Load with its default code of -1, so the first visible tab
        /// is chosen unless some master has that code.
        /// </summary>
        public override Action returnThisScene { get { return () => Load(); } }
        public override string headerTitle { get { return "召喚"; } }
        public override string headerSubTitle { get { return "Summon"; } }
        public override string bgmName { get { return "bgm_summon"; } }

        protected override void Awake()
        {
            base.Awake();

            // Registered in Awake so the tab row is built before the scene is entered.
            onBeforeEnter += CreateGachaTabs;
        }

        public static void Load(int gachaCode = -1)
        {
            // Gacha info is refreshed before the scene loads, so the tab filters and button counts
            // read current player gacha records.
            App.proxy.gachaProxy.UpdateGachaInfos(() =>
            {
                SceneLoader.Instance.LoadSceneAsync("Gacha", (c) => (c as GachaSceneController).Initialize(gachaCode));
            });
        }

        public void Initialize(int gachaCode)
        {
            // While tutorial 11 is locked, the modal targets the second gacha tutorial target;
            // only after it is unlocked is tutorial 9 checked, which targets the first world-map
            // target.
            if (!App.core.playerVO.IsUnlockTutorial(11))
            {
                TutorialPlayer.instance.modal.Set(TutorialDatas.targetName[TutorialDatas.KIND.GACHA][1]);
            }
            else if (!App.core.playerVO.IsUnlockTutorial(9))
            {
                TutorialPlayer.instance.modal.Set(TutorialDatas.targetName[TutorialDatas.KIND.WORLD_MAP][0]);
            }

            _firstSelectedCode = gachaCode;
        }

        private ProbabilityDialog _probabilityDialog = null;
        private GachaMasterVO _currentGachaMaster = null;
        /// <summary>
        /// Stays 0 until Initialize overwrites it; Load always passes a code, with -1 as its
        /// default.
        /// </summary>
        private int _firstSelectedCode = 0;

        private void CreateGachaTabs()
        {
            Toggle defaultToggle = null;
            Toggle firstSelectedToggle = null;
            int visibleCount = 0;
            // The tab prefab sits inside the container as a template, so each new tab becomes a
            // sibling of it.
            RectTransform gatchaToggleContainer = _gachaTabPrefab.transform.parent as RectTransform;
            var endLineGO = gatchaToggleContainer.FindDeep("EndLine");
            foreach (var gachaMaster in MasterVO.Instance.gacha_masters)
            {
                if (!gachaMaster.isOpen)
                {
                    continue;
                }

                var itemMaser = MasterVO.Instance.ItemMasterDic[gachaMaster.currency_item_code];
                // チケットはアイテム-チケット種別かつ「持ち数に関わらず」表示する
                if (itemMaser.kind != (int)ItemMasterVO.ITEM_KIND.POWER && itemMaser.kind != (int)ItemMasterVO.ITEM_KIND.PAID_POWER) {
                    if (MasterVO.Instance.ItemMasterDic[gachaMaster.currency_item_code].have_num == 0)
                    {
                        continue;
                    }
                }

                GachaVO gachaVO = App.core.playerVO.gachas.FirstOrDefault(a => a.gacha_code == gachaMaster.code);
                // A gacha with no player record is still shown; only a record that exists and is
                // not open hides the tab.
                if (gachaVO != null && !gachaVO.isOpen)
                {
                    continue;
                }

                var gatchaToggle = Instantiate(_gachaTabPrefab, gatchaToggleContainer).GetComponent<GachaToggle>();
                gatchaToggle.gameObject.SetActive(true);

                gatchaToggle.Set(gachaMaster);

                // The fallback tab is the first visible one, in master order.
                if (defaultToggle == null)
                {
                    defaultToggle = gatchaToggle.GetComponent<Toggle>();
                }
                if(_firstSelectedCode == gachaMaster.code)
                {
                    firstSelectedToggle = gatchaToggle.GetComponent<Toggle>();
                }
                gatchaToggle.Initialize(OnSelectedGachaToggle, PlaySelectSE);
                visibleCount++;
            }
            // Moved after the loop so the end line always follows every new tab.
            endLineGO.transform.SetAsLastSibling();

            // A requested code that matches a visible tab wins; otherwise the first tab is turned
            // on. With no visible tabs nothing is turned on and _currentGachaMaster stays null.
            if (firstSelectedToggle == null && defaultToggle != null)
            {
                defaultToggle.isOn = true;
            }
            else if (firstSelectedToggle != null)
            {
                firstSelectedToggle.isOn = true;
            }

            // With five or more tabs, pivot and anchors go to (0,0) so the row starts at the left
            // edge; with fewer they go to (0.5,0) so the row is centred.
            if(visibleCount >= 5)
			{
                gatchaToggleContainer.pivot = gatchaToggleContainer.anchorMin = gatchaToggleContainer.anchorMax = Vector2.zero;
            }
			else
			{
                gatchaToggleContainer.pivot = gatchaToggleContainer.anchorMin = gatchaToggleContainer.anchorMax = Vector2.right * 0.5f;
            }
            gatchaToggleContainer.anchoredPosition = Vector2.zero;
            SavableSingleton<ShownData>.Instance.Save();
        }
        public void PlaySelectSE()
        {
            SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
        }
        private void OnSelectedGachaToggle(GachaMasterVO master)
        {
            // Selecting the same master again returns early, so the buttons are not rebuilt.
            if (_currentGachaMaster == master) return;
            _currentGachaMaster = master;

            // A recommended kind that has no case here leaves both introduction panels as they
            // were.
            switch (master.recommended_kind)
            {
                case GachaMasterVO.RECOMMENDED_KIND.UNIT:
                    _itemIntroduction.Hide();
                    _unitIntroduction.Show(master);
                    break;
                case GachaMasterVO.RECOMMENDED_KIND.SKILL:
                case GachaMasterVO.RECOMMENDED_KIND.WEAPON:
                    _unitIntroduction.Hide();
                    _itemIntroduction.Show(master);
                    break;
            }

            // Step is the player's step_count, or 1 when no record exists, and -1 when the gacha
            // has no steps; the buttons receive -1 for anything that does not apply.
            int step;
            if (master.stepable)
            {
                var gachaVO = App.core.playerVO.gachas.FirstOrDefault(a => a.gacha_code == master.code);
                step = gachaVO == null ? 1 : gachaVO.step_count;
            }
            else step = -1;

            int count;
            if (master.countable)
            {
                var gachaVO = App.core.playerVO.gachas.FirstOrDefault(a => a.gacha_code == master.code);
                // Remaining draws: for example max_count 3 with 1 already drawn gives 2; with no
                // record the full max_count is left.
                count = gachaVO == null ? master.max_count : master.max_count - gachaVO.count;
            }
            else count = -1;

            // Stays 0 when the gacha has no daily limit; otherwise it is the number left today,
            // for example daily_count 5 with 2 used gives 3.
            int dailyCount = 0;
            if (master.daily_count > 0)
            {
                var gachaVO = App.core.playerVO.gachas.FirstOrDefault(a => a.gacha_code == master.code);
                if (gachaVO != null)
                {
                    dailyCount = master.daily_count - gachaVO.daily_count;
                }
                else
                {
                    dailyCount = master.daily_count;
                }
            }

            // The ten-shot price is ten single prices, for example price 150 gives 1500. The
            // five-shot button starts hidden and only master kind 2 shows it.
            _tenGachaButton.Set(master.currency_item_code, master.price * 10, step, count);
            _tenGachaButton.gameObject.SetActive(true);
            _fiveGachaButton.gameObject.SetActive(false);

            // Kind 2 shows only the five-shot button at five_shot_price, and the early return
            // skips the single-shot logic below.
            if (master.kind == 2)
            {
                _gachaButton.gameObject.SetActive(false);
                _tenGachaButton.gameObject.SetActive(false);
                _fiveGachaButton.Set(master.currency_item_code, master.five_shot_price, step, count);
                _fiveGachaButton.gameObject.SetActive(true);
                return;
            }

            // Select-type or daily-limited gachas show only the single button, which gets the
            // remaining daily count in place of count. Stepped or counted gachas show only the
            // ten-shot button. All others show both, without step or count.
            if (master.select_count > 0 || master.daily_count > 0)
            {
                _tenGachaButton.gameObject.SetActive(false);
                _gachaButton.Set(master.currency_item_code, master.price, step, dailyCount);
                _gachaButton.gameObject.SetActive(true);
            }
            else if (master.stepable || master.countable)
            {
                _gachaButton.gameObject.SetActive(false);
            }
            else
            {
                _gachaButton.Set(master.currency_item_code, master.price, -1, -1);
                _gachaButton.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// The target is chosen by whichever introduction panel is active. For item panels,
        /// recommendedKindCode goes through int.Parse, which throws if it is not numeric.
        /// </summary>
        public void OnClickDetailButton()
        {
            if (_unitIntroduction.gameObject.activeSelf)
            {
                UnitInfoDialog dialog = Instantiate(DialogManager.unitInfoDialogPrefab).GetComponent<UnitInfoDialog>();
                dialog.Initialize(MasterVO.Instance.UnitMasterDic[_unitIntroduction.showUnitCode]);
                DialogManager.Open(dialog);
            }
            else if (_itemIntroduction.gameObject.activeSelf)
            {
                if (_itemIntroduction.showRecommendedSkill)
                {
                    var screen = Instantiate(_gachaSkillDetailScreenPrefab).GetComponent<GachaSkillDetailScreen>();
                    screen.Initialize(int.Parse(_itemIntroduction.recommendedKindCode), null);
                    ScreenManager.Open(screen);
                }
                else
                {
                    var screen = Instantiate(_gachaWeaponDetailScreenPrefab).GetComponent<GachaWeaponDetailScreen>();
                    screen.Initialize(int.Parse(_itemIntroduction.recommendedKindCode), null);
                    ScreenManager.Open(screen);
                }
            }
        }

        public void OnClickProbabilityButton()
        {
            // The dialog is built only after the step masters arrive asynchronously; a tab must
            // already be selected, because _currentGachaMaster is dereferenced first.
            App.proxy.gachaProxy.LoadGachaStepMasters(_currentGachaMaster.code, (stepMasterDic) =>
            {
                _probabilityDialog = Instantiate(_probabilityDialogPrefab).GetComponent<ProbabilityDialog>();
                _probabilityDialog.Initialize(_currentGachaMaster.code, stepMasterDic, OnClickDetailInProbability);
                DialogManager.Open(_probabilityDialog);
            });
        }

        private void OnClickDetailInProbability(GachaItemMasterVO gachaItemMasters)
        {
            // Child dialogs are hidden while a detail view is open, and each view gets
            // onCloseDialog so they are shown again when it closes.
            Action onCloseDialog = () => DialogManager.SetChildObjectsActive(true);
            DialogManager.SetChildObjectsActive(false);
            switch (gachaItemMasters.itemMaster.kind)
            {
                // Soul items open the unit dialog keyed by kind_code; skill books and weapons
                // parse kind_code as an int for their screens.
                case (int)ItemMasterVO.ITEM_KIND.SOUL:
                    var dialog = Instantiate(DialogManager.unitInfoDialogPrefab).GetComponent<UnitInfoDialog>();
                    dialog.Initialize(MasterVO.Instance.UnitMasterDic[gachaItemMasters.itemMaster.kind_code], false, onCloseDialog);
                    DialogManager.Open(dialog);
                    break;
                case (int)ItemMasterVO.ITEM_KIND.SKILL_BOOK:
                    var dialog2 = Instantiate(_gachaSkillDetailScreenPrefab).GetComponent<GachaSkillDetailScreen>();
                    dialog2.Initialize(int.Parse(gachaItemMasters.itemMaster.kind_code), onCloseDialog);
                    ScreenManager.Open(dialog2);
                    break;
                case (int)ItemMasterVO.ITEM_KIND.WEAPON:
                    var dialog3 = Instantiate(_gachaWeaponDetailScreenPrefab).GetComponent<GachaWeaponDetailScreen>();
                    dialog3.Initialize(int.Parse(gachaItemMasters.itemMaster.kind_code), onCloseDialog);
                    ScreenManager.Open(dialog3);
                    break;
            }
        }

        /// <summary>
        /// The shot number passed here (1, 10 or 5) decides which result load GachaConfirmDialog
        /// runs.
        /// </summary>
        public void OnClickOneGachaButton()
        {
            var dialog = Instantiate(_confirmGachaDialog).GetComponent<GachaConfirmDialog>();
            dialog.Initalize(_currentGachaMaster.code, 1);
            DialogManager.Open(dialog, true);
        }

        public void OnClickTenGachaButton()
        {
            var dialog = Instantiate(_confirmGachaDialog).GetComponent<GachaConfirmDialog>();
            dialog.Initalize(_currentGachaMaster.code, 10);
            DialogManager.Open(dialog, true);
        }

        public void OnClickFiveGachaButton()
        {
            var dialog = Instantiate(_confirmGachaDialog).GetComponent<GachaConfirmDialog>();
            dialog.Initalize(_currentGachaMaster.code, 5);
            DialogManager.Open(dialog, true);
        }

        public override void Dispose()
        {
            base.Dispose();
        }
    }
}
