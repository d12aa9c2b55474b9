/*
 * A draggable party slot showing a unit's animated chip, where a tap runs a callback and a long
 * drag swaps slots. Initialize loads the chip asset asynchronously and builds the chip with a
 * short entry effect. SetEventAndIndex wires the tap and swap callbacks, and dragging is enabled
 * only once party editing is unlocked. FixedUpdate counts up while the pointer drags and then
 * switches to long-drag mode, after which OnDrag actually moves the chip. On release, a long drag
 * raycasts for another slot under the first touch and reports both party and unit index pairs to
 * the swap callback, then the chip snaps back to its anchor.
 */
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.Util;
using Jalriren.VO;
using Jalriren.Sound;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

namespace Scenes.Shared.UnitList {
    public class PartyEditChipParent : Draggable {
        private static Vector2 DEFAULT_ANCHOR_POS = Vector2.zero;

        [SerializeField]
        private Animator _entryUnitAnimator;
        [SerializeField]
        private ParticleSystem _entryUnitParticle;

        /// <summary>
        /// _currentDragCount rises by 0.1 per FixedUpdate while dragging, and reaching
        /// _longDragCount of 1.0 starts a long drag, after about ten fixed steps.
        /// </summary>
        float _longDragCount = 1.0f;
        bool _longDragging = false;
        float _currentDragCount = 0f;

        ChipController _chip;
        public int partyIndex { get; private set; }
        public int unitIndex { get; private set; }
        public UnitVO unitVO { get; private set; }
        System.Action _onClick;
        Action<int, int, int, int> _onSwapCallback;

        IDisposable _faceSceneLoadSub;

        /// <summary>
        /// Must run after the slot is placed so that the stored indices identify this slot to the
        /// swap callback and to other slots' raycasts.
        /// </summary>
        public void SetEventAndIndex(Action onClick, Action<int, int, int, int> onSwapCallback, int a_partyIndex, int a_unitIndex) {
            _onClick = onClick;
            _onSwapCallback = onSwapCallback;
            partyIndex = a_partyIndex;
            unitIndex = a_unitIndex;

            // 編成可能になったかどうかをチェック
            if (!App.core.playerVO.unlockPartyEdit) {
                // 無効
                this.ableToDrag = false;
                return;
            }

            this.ableToDrag = true;

            // Every release returns the chip to its anchor; after a long drag it also restores
            // sorting order 2 and the idle animation.
            this.onPointerUp = anchorPos => {
                // ドラッグ扱いでなければイベント発火
                if (!_longDragging) {
                    _onClick();
                } else {
                    SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.RELEASE);

                    // レイキャストして下にチップがあるか確認
                    PointerEventData ped = new PointerEventData(EventSystem.current);
                    // Reads the first touch position, so this branch depends on touch input being
                    // present at release.
                    ped.position = Input.GetTouch(0).position;
                    List<RaycastResult> results = new List<RaycastResult>();

                    EventSystem.current.RaycastAll(ped, results);

                    List<PartyEditChipParent> chips = new List<PartyEditChipParent>();
                    foreach (RaycastResult result in results) {
                        // Raycast hits are two levels below a slot, so each hit's grandparent is
                        // checked; hits on this same slot are skipped.
                        var parentObj = result.gameObject.transform.parent;
                        var chipParentObj = parentObj != null ? parentObj.parent : null;
                        var chipParent = chipParentObj != null ? chipParentObj.GetComponent<PartyEditChipParent>() : null;
                        if (chipParent != null) {
                            if (chipParent.unitIndex != this.unitIndex
                               || chipParent.partyIndex != this.partyIndex) {
                                chips.Add(chipParent);
                            }
                        }
                    }

                    // Only the first other slot found becomes the swap target; with none, the chip
                    // just snaps back.
                    if (chips.Count >= 1) {
                        _onSwapCallback(this.partyIndex, this.unitIndex, chips[0].partyIndex, chips[0].unitIndex);
                    }
                }

                ReturnToDefaultPos();
                
                if (_longDragging) {
                    _longDragging = false;
                    _chip.SetSortingGroup("GlobalMenu", 2);
                    _chip.Play("wait_normal_1", true, null, false, 1f);
                }
            };
        }

        public void Initialize(UnitVO a_unitVO) {
            // The previous chip is destroyed and any earlier load is disposed before the new
            // unit's asset is requested.
            ClearChip();

            unitVO = a_unitVO;

            DisposeFaceSceneLoadCallBack();
            _faceSceneLoadSub = SceneLoader.Instance.LoadAssetBundleAsync(unitVO.chip_path, obj => {
                DisposeFaceSceneLoadCallBack();
                _entryUnitAnimator.Rebind();
                _entryUnitParticle.Play();

                // The chip is built at scale 0.7 under this slot, starting in the idle animation.
                _chip = ChipController.Create((GameObject)obj, base.transform, 0.7f, false, "wait_normal_1");
                _chip.SetSortingGroup("GlobalMenu", 2);
                _chip.TurnLeft();

                // 編集のア不具合対策
                Utils.NextFrameCall(() => {
                    if (_chip != null) {
                        _chip.gameObject.Refresh();
                    }
                });
                
                // ひとまず演出
                _entryUnitAnimator.gameObject.SetActive(true);
                // The entry effect is hidden 0.5 seconds later; the null check covers a slot
                // destroyed in the meantime.
                Utils.DelayCall(0.5f, () => {
                    if (_entryUnitAnimator != null) {
                        _entryUnitAnimator.gameObject.SetActive(false);
                    }
                }, false);
            });
        }

        public void ClearChip() {
            _entryUnitAnimator.gameObject.SetActive(false);
            unitVO = null;
            if (_chip != null) {
                Destroy(_chip.gameObject);
            }
        }

        /// <summary>
        /// Position follows the pointer only in long-drag mode, so a short press stays put and is
        /// treated as a tap on release.
        /// </summary>
        public override void OnDrag(PointerEventData e) {
            if (_longDragging == false) {
                return;
            }

            base.OnDrag(e);
        }

        void FixedUpdate() {
            // Any fixed step that is not a drag before long-drag mode resets the counter, so
            // releasing early starts the count over.
            if (_chip != null && dragging && _longDragging == false) {
                _currentDragCount += 0.1f;
                if(_currentDragCount >= _longDragCount) {
                    SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.CATCH);

                    // 長押しスタート
                    _chip.Play("move", true, null, false, 1f);

                    // 前面に
                    _chip.SetSortingGroup("GlobalMenu", 5);
                    _longDragging = true;
                }
            } else {
                _currentDragCount = 0f;
            }
        }
        void DisposeFaceSceneLoadCallBack() {
            if (_faceSceneLoadSub != null) {
                _faceSceneLoadSub.Dispose();
                _faceSceneLoadSub = null;
            }
        }

        /// <summary>
        /// 定位置に戻る
        /// </summary>
        public void ReturnToDefaultPos() {
            transform.GetRectTransform().anchoredPosition = DEFAULT_ANCHOR_POS;
        }

        /// <summary>
        /// Disposes a pending chip load when the slot is destroyed.
        /// </summary>
        void OnDestroy() {
            DisposeFaceSceneLoadCallBack();
        }
    }
}
