/*
 * Shows one tower treasure chest, its countdown and its animations. Initialize either resets to an
 * empty default state or stores the chest data and click callback. UpdateState then asks the data
 * whether the chest can be received. While it cannot, Update refreshes the timer text each frame
 * and rechecks. Once it can, the chest plays open_wait, hides the timer, and Update calls
 * PlayAnimationForReceivable instead.
 */
using System;
using DG.Tweening;
using Scenes.Shared;
using Scenes.World;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.Extensions;
using Jalriren.VO;

namespace Scenes.World
{
    public class TowerChest : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup _canvasGroup;

        [SerializeField]
        private GameObject _timerGO;

        [SerializeField]
        private Text _timerText;

        private Jalriren.VO.TowerChestVO _towerChestVO;
        private Action _onClick;
        /// <summary>
        /// Holds the latest CanReceive result from UpdateState; Update branches on it.
        /// </summary>
        private bool _playedAnimationForReceivable = false;
        private float _seconds = 0;
        private Animator _animator;

        private void Update()
        {
            // Without chest data, either before Initialize or after a null one, no timer or state
            // updates run.
            if (_towerChestVO == null) return;

            if(_playedAnimationForReceivable)
            {
                PlayAnimationForReceivable();
            }
            else
            {
                UpdateTimerText();
            }
        }

        /// <summary>
        /// 宝箱をクリック時
        /// </summary>
        public void OnClick()
        {
            // Empty chests and chests given no callback ignore clicks.
            if (_onClick == null) return;

            _onClick.Invoke();
        }
        /// <summary>
        /// 初期化
        /// </summary>
        public void Initialize(TowerChestVO towerChestVO = null, Action onClick = null, bool newObtain = false)
        {
            _animator = GetComponent<Animator>();

            // A null chest resets the animation and clears data and callback; the canvas alpha and
            // timer object are left as they were.
            if (towerChestVO == null)
            {
                _animator.Play("treasure_default");
                _towerChestVO = null;
                _onClick = null;
                return;
            }

            // 直前に宝箱が待機していなかった場合
            if(newObtain) _animator.Play("treasure_box_get");

            _towerChestVO = towerChestVO;

            _onClick = onClick;
            _canvasGroup.alpha = 1;

            // If the chest is already receivable, the open_wait played by UpdateState replaces the
            // treasure_box_get animation started above.
            UpdateState();
        }

        private void UpdateState()
        {
            // Called from Initialize and on every timer refresh. When receivable, the timer is
            // hidden; otherwise the timer is reactivated only if it is currently inactive.
            _playedAnimationForReceivable = _towerChestVO.CanReceive();
            if (_playedAnimationForReceivable)
            {
                _animator.Play("open_wait");
                _timerGO.SetActive(false);
            }
            else if(! _timerGO.activeSelf) _timerGO.SetActive(true);
        }

        public void UpdateTimerText()
        {
            // Each refresh also rechecks the state, which is how the chest leaves the countdown
            // once it becomes receivable.
            _timerText.text = _towerChestVO.sealedTimeSpan.ToString();
            UpdateState();
        }

        public void PlayAnimationForReceivable()
        {
        }
    }
}
