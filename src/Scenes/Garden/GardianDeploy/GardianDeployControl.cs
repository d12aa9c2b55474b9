/*
 * Runs the guardian deployment screen. Show takes a Clone of the given guardian, and three
 * carousel pages (main status, attribute resistance, HP) render that working copy. Tapping a slot
 * enters a unit-selection state with a unit window and a detail panel; the panel's deploy button
 * marks the copy as changed and returns to the pages. OnClickReturn either leaves selection or
 * closes the screen, asking for confirmation when there are unsaved edits. Hide loads the chip
 * asset bundles of a changed set before passing it to onHide, or passes null. Initialize must run
 * before Show because it stores onHide and wires every group's click handler.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniLinq;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using Scenes.Shared;
using Jalriren.Util;
using Scenes.Shared.Icon;
using Scenes.Shared.UnitList;
using Scenes.Garden.GardianDeploy.UnitList;

namespace Scenes.Garden.GardianDeploy
{
    public class GardianDeployControl : MonoBehaviour
    {
        /// <summary>
        /// DEPLOYED_UNIT is the page view and SELECT_UNIT is the unit-picking view; OnClickReturn
        /// branches on this value.
        /// </summary>
        private enum STATE
        {
            DEPLOYED_UNIT = 1,
            SELECT_UNIT,
        }
        /// <summary>
        /// When true, Hide passes the working unit list to onHide; when false it passes null.
        /// </summary>
        private bool _unitChanged = false;
        private Action<List<UnitVO>> _onHide;
        private STATE _state = STATE.DEPLOYED_UNIT;
        /// <summary>
        /// False after a manual deploy, which makes OnClickReturn show the discard dialog instead
        /// of closing at once.
        /// </summary>
        private bool _saved = true;
        /// <summary>
        /// Working guardian state read by every page, the detail panel and SetUnits; it is replaced
        /// on Show, after auto deploy, and by the recommended set when edits are discarded.
        /// </summary>
        private GuardianBaseVO _guardianBaseVO;
        /// <summary>
        /// Second clone of the last auto deploy result, null until auto deploy succeeds during this
        /// Show; the discard dialog falls back to it.
        /// </summary>
        private GuardianBaseVO _recommendedGuardianBaseVO;
        /// <summary>
        /// Carousel page from 1 to 3; the initial 2 is overwritten by UpdatePage(1) in Show, and
        /// Hide and OnClickReturn use it to pick which group to fade or reactivate.
        /// </summary>
        private int _page = 2;
        [SerializeField] private Animator _animator;
        [SerializeField] private RawImage _bgImage;
        [SerializeField] private GameObject _deployedUnitsGO;
        [SerializeField] private HpUnitGroup _hpUnitGroup;
        [SerializeField] private MainStatusUnitGroup _mainStatusUnitGroup;
        [SerializeField] private AttrRegistUnitGroup _attrRegistUnitGroup;
        [SerializeField] private GuardianUnitWindow _unitWindow;
        [SerializeField] private DeployedGuardianUnitDetailInfo _detailInfo;
        [SerializeField] private CarouselScrollView _scroll;
        [SerializeField] private Transform _pageDot;
        [SerializeField] private GameObject _rightArrowGO;
        [SerializeField] private GameObject _leftArrowGO;
        [SerializeField] private GameObject _footerGO;
        [SerializeField] private Texture2D _hpLabel;
        [SerializeField] private Texture2D _atkLabel;
        [SerializeField] private Texture2D _defLabel;
        [SerializeField] private Texture2D _mAtkLabel;
        [SerializeField] private Texture2D _mDefLabel;

        public void Initialize(GardenVO gardenVO, Action<List<UnitVO>> onHide)
        {
            _onHide = onHide;
            // The HP group reports a slot index instead of a sort type, so this adapter supplies
            // the HP sort. It hides the HP group itself, because the shared status handler only
            // deactivates the main status group, and then passes the slot index to the detail
            // panel.
            _hpUnitGroup.Initialize(gardenVO, (UnitVO selectedUnit, StatusVO.KIND kind, int indexInHpList) =>
            {
                OnClickStatusGuardianUnitListItem(selectedUnit, kind, UnitSortBalloon.TYPE.HP);
                _hpUnitGroup.gameObject.SetActive(false);
                _detailInfo.SetHpIndex(indexInHpList);
            });
            _mainStatusUnitGroup.Initialize(gardenVO, OnClickStatusGuardianUnitListItem);
            _attrRegistUnitGroup.Initialize(gardenVO, OnClickAttrRegistGuardianUnitListItem);
            // The unit window lists every unit in App.core.unitVOs, and picking one only swaps the
            // unit previewed in the detail panel.
            _unitWindow.Initialize(App.core.unitVOs, gardenVO, OnClickUnitListItem);
            _detailInfo.Initialize(gardenVO, OnClickDeployButtonInDetailInfo);
        }
        public void Show(Texture2D texture, GuardianBaseVO baseGuardianBaseVO)
        {
            //今回のガーディアンが配置されているユニット群
            _guardianBaseVO = baseGuardianBaseVO.Clone();
            _bgImage.texture = texture;
            _animator.Play("UnitDeploy_in");
            gameObject.SetActive(true);
            // Flags are reset on every Show so unsaved or auto deploy results from an earlier
            // session do not carry over.
            _state = STATE.DEPLOYED_UNIT;
            _saved = true;
            _unitChanged = false;
            _recommendedGuardianBaseVO = null;
            // The scroll callback re-renders on page changes, and the direct UpdatePage(1) draws
            // the first page at once.
            _scroll.Initialize((newPage) =>
            {
                UpdatePage(newPage);
            }, 1);
            UpdatePage(1);
        }
        /// <summary>
        /// Switches to selection: opens the unit window with the given sort, hides the page content
        /// and footer, and shows the detail panel labelled with the texture for this status kind. A
        /// kind outside the five cases leaves the label null.
        /// </summary>
        private void OnClickStatusGuardianUnitListItem(UnitVO unitVO, StatusVO.KIND kind, UnitSortBalloon.TYPE sortType)
        {
            _unitWindow.Show(unitVO, _guardianBaseVO, sortType);
            _mainStatusUnitGroup.gameObject.SetActive(false);
            _deployedUnitsGO.gameObject.SetActive(false);
            _footerGO.SetActive(false);
            Texture2D texture2D = null;
            switch (kind)
            {
                case StatusVO.KIND.HP:
                    texture2D = _hpLabel;
                    break;
                case StatusVO.KIND.PHYSICAL_OFFENCE:
                    texture2D = _atkLabel;
                    break;
                case StatusVO.KIND.PHYSICAL_DEFENCE:
                    texture2D = _defLabel;
                    break;
                case StatusVO.KIND.MAGICAL_OFFENCE:
                    texture2D = _mAtkLabel;
                    break;
                case StatusVO.KIND.MAGICAL_DEFENCE:
                    texture2D = _mDefLabel;
                    break;
            }
            _detailInfo.ShowAsStatusGuardian(unitVO, _guardianBaseVO, kind, texture2D);
            _state = STATE.SELECT_UNIT;
        }
        /// <summary>
        /// Same transition for a resistance slot; the detail panel takes the resistance kind and
        /// needs no label texture.
        /// </summary>
        private void OnClickAttrRegistGuardianUnitListItem(UnitVO unitVO, StatusVO.ATTR_REGIST_KIND kind, UnitSortBalloon.TYPE sortType)
        {
            _unitWindow.Show(unitVO, _guardianBaseVO, sortType);
            _attrRegistUnitGroup.gameObject.SetActive(false);
            _deployedUnitsGO.gameObject.SetActive(false);
            _footerGO.SetActive(false);
            _detailInfo.ShowAsAttrRegistGuardian(unitVO, _guardianBaseVO, kind);
            _state = STATE.SELECT_UNIT;
        }
        private void OnClickUnitListItem(UnitVO unitVO)
        {
            _detailInfo.UpdateUnit(unitVO);
        }
        /// <summary>
        /// The handlers above set _state to SELECT_UNIT whenever they show the detail panel, so
        /// OnClickReturn here takes the return-to-pages branch rather than the discard dialog.
        /// </summary>
        private void OnClickDeployButtonInDetailInfo()
        {
            _saved = false;
            _unitChanged = true;
            OnClickReturn();
        }
        /// <summary>
        /// Only the group for the current page is refreshed. The page dot's sibling index is
        /// newPage - 1, so page 2 moves it to index 1 with both arrows shown, and page 3 hides the
        /// right arrow.
        /// </summary>
        public void UpdatePage(int newPage)
        {
            _page = newPage;
            switch (_page)
            {
                case 1:
                    _mainStatusUnitGroup.Set(_guardianBaseVO);
                    break;
                case 2:
                    _attrRegistUnitGroup.Set(_guardianBaseVO);
                    break;
                case 3:
                    _hpUnitGroup.Set(_guardianBaseVO);
                    break;
            }
            _pageDot.SetSiblingIndex(newPage - 1);
            _rightArrowGO.SetActive(_page != 3);
            _leftArrowGO.SetActive(_page != 1);
        }
        public void OnClickReturn()
        {
            switch (_state)
            {
                case STATE.DEPLOYED_UNIT:
                    if (!_saved)
                    {
                        // Confirming restores any auto deploy result already on the server;
                        // without one it clears _unitChanged, so the hide callback gets null.
                        var data = YesNoDialog.Build("変更せずに戻る", "設定に変更がありますが、\n変更を適用せずに画面を戻してよろしいですか？", () =>
                        {
                            _unitChanged = _recommendedGuardianBaseVO != null;
                            if (_unitChanged) _guardianBaseVO = _recommendedGuardianBaseVO;
                            Hide();
                        }, null, "決定", "戻る");
                        DialogManager.Open(data, true, false);
                    }
                    else
                    {
                        Hide();
                    }
                    break;
                // Undoes the selection transition: hides the detail panel, restores the deployed
                // units, the footer and the group hidden on entry, then closes the unit window.
                case STATE.SELECT_UNIT:
                    _detailInfo.gameObject.SetActive(false);
                    _deployedUnitsGO.gameObject.SetActive(true);
                    _footerGO.SetActive(true);
                    switch (_page)
                    {
                        case 1:
                            _mainStatusUnitGroup.gameObject.SetActive(true);
                            break;
                        case 2:
                            _attrRegistUnitGroup.gameObject.SetActive(true);
                            break;
                        case 3:
                            _hpUnitGroup.gameObject.SetActive(true);
                            break;
                    }
                    // Re-renders from the scroll's current page so the group shows a unit that was
                    // just deployed.
                    UpdatePage(_scroll.page);
                    _unitWindow.Close();
                    _state = STATE.DEPLOYED_UNIT;
                    break;
            }
        }
        /// <summary>
        /// Shows a connection modal and waits for every deployed unit's chip bundle to load before
        /// calling onHide with the list. The shared closing step blocks input, plays the out
        /// animation, fades the current page's chips and saves ShownData. After 0.2 seconds it
        /// hides the screen and releases memory.
        /// </summary>
        public void Hide()
        {
            var callBack = new Action(() =>
            {
                CanvasModal.Instance.Show();
                _animator.Play("UnitDeploy_out");
                switch (_page)
                {
                    case 1:
                        _mainStatusUnitGroup.AlphaFadeOutChip();
                        break;
                    case 2:
                        _attrRegistUnitGroup.AlphaFadeOutChip();
                        break;
                    case 3:
                        _hpUnitGroup.AlphaFadeOutChip();
                        break;
                }
                ShownData.Instance.Save();
                Utils.DelayCall(0.2f, () =>
                {
                    CanvasModal.Instance.Hide();
                    gameObject.SetActive(false);
                    // The texture passed to Show is destroyed here, so it belongs to this screen
                    // once it is shown.
                    Destroy(_bgImage.texture);
                    _bgImage.texture = null;
                    SceneLoader.Instance.ReleaseMemory();
                    _hpUnitGroup.gameObject.SetActive(false);
                    _mainStatusUnitGroup.gameObject.SetActive(false);
                    _attrRegistUnitGroup.gameObject.SetActive(false);
                });
            });
            if (_unitChanged)
            {
                // Runs before gardenUnitVOs is read for both the asset paths and the onHide
                // argument.
                _guardianBaseVO.ResetGardenUnitVOs();
                SceneLoader.Instance.ShowHTTPConnectionModal(AppLoader.MODAL_TYPE.NORMAL);
                var iconPaths = _guardianBaseVO.gardenUnitVOs.Select(a => a.chip_path).ToList();
                iconPaths.ForEach((a) => Debug.Log(a));
                SceneLoader.Instance.LoadAssetBundlesAsync(iconPaths, (asset) =>{
                    _onHide(_guardianBaseVO.gardenUnitVOs);
                    callBack();
                    SceneLoader.Instance.HideHTTPConnectionModal();
                });
            }
            else
            {
                _onHide(null);
                callBack();
            }
        }
        /// <summary>
        /// Warns first when a position is empty, then sends the working copy through SetUnits and
        /// hides only in its completion callback. With no manual or auto change, _unitChanged stays
        /// false and onHide still receives null after the save.
        /// </summary>
        public void OnClicCompleteButton()
        {
            var action = new Action(() =>
            {
                App.proxy.guardianProxy.SetUnits(_guardianBaseVO, () =>
                {
                    ShortMessage.Show("変更を適用しました");
                    Hide();
                });
            });
            if (_guardianBaseVO.HaveEmptyUnit())
            {
                var dialogData = YesNoDialog.Build("配備確認", "配備されていないポジションがありますが\n配備を完了してよろしいですか？",
                    action, null, "決定", "戻る");
                DialogManager.Open(dialogData, true, false);
            }
            else
            {
                action();
            }
        }
        /// <summary>
        /// After confirmation the proxy returns the recommended guardian. It is stored both as the
        /// working copy and as the snapshot the discard dialog restores. _saved becomes true so
        /// leaving needs no confirmation, and _unitChanged becomes true so Hide passes the new
        /// units.
        /// </summary>
        public void OnClickAutoButton()
        {
            var yesNoDialogData = YesNoDialog.Build("おまかせ配備",
                "おまかせ配備を行うと元の状態は破棄されます。\nおまかせ配備を行ってもよろしいですか？", () =>
                {
                    App.proxy.guardianProxy.SetRecommendedUnits((newGuardianVO) =>
                    {
                        ShortMessage.Show("おまかせ配備が完了しました");
                        _guardianBaseVO = newGuardianVO.Clone();
                        _recommendedGuardianBaseVO = newGuardianVO.Clone();
                        _saved = true;
                        _unitChanged = true;
                        UpdatePage(_page);
                    });
                }, null, "決定", "戻る");
            DialogManager.Open(yesNoDialogData, true, false);
        }
    }
}
