/*
 * Shows a balloon-style stamp picker that lists the stamps of one category as icons and passes the
 * stamp the player taps to a send callback. It also pops up stamp balloons for stamps that players
 * send. Initialize must run before the window is opened, because building the list reads the
 * stored stamp masters. The window's open state (_mode) and its size state (_scaleState) are
 * tracked separately. While either is in a transitional value, the toggle buttons do nothing until
 * the animation's completion callback sets a settled value. Each open, resize or close clears the
 * icon list and rebuilds it only after the animation ends, using the current category and grid
 * column count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.Matching.Battle;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;
using static Jalriren.SceneController.DialogBase;

namespace Scenes.Matching
{

    public class StampModule : MonoBehaviour
    {
        [SerializeField]
        Transform _stampListParent;

        [SerializeField]
        RectTransform _stampScrollViewBgRT;

        [SerializeField]
        ScrollRect _stampScrollView;

        [SerializeField]
        GameObject _stampIconPrefab;

        [SerializeField]
        private BalloonMove _balloonMove;

        [SerializeField]
        private Transform _speakStampArea;

        [SerializeField]
        private GameObject _stampBalloonPrefab;

        [SerializeField]
        Transform _scalingButtonImageTransform;

        [SerializeField]
        Material _stampListMaterial;

        /// <summary>
        /// Its raidPlayer's player id decides which side another player's balloon goes to in
        /// CreateStampBalloon.
        /// </summary>
        [SerializeField]
        RaidLobbyItem _isLeftPlayer;

        /// <summary>
        /// Set by every open-button click, including clicks ignored during an open or close
        /// animation, and used when the list is next rebuilt.
        /// </summary>
        private CATEGORY _category = CATEGORY.CHAT;

        private List<StampMasterVO> _stampMasterVOs;

        private Action<StampMasterVO> _sendStampMethod;

        private SCALE _scaleState = SCALE.SHRINKED;

        private Mode _mode = Mode.Closed;

        GoTween _scalingTween;
        /// <summary>
        /// Heights for the scroll view and its background: the shrinked state uses one grid column
        /// and the expanded state three, and the expanded scroll view gets 10 extra, e.g. 452 + 10
        /// = 462.
        /// </summary>
        private const float SHRINK_SCROLL_HEIGHT = 187f;
        private const float EXPAND_SCROLL_HEIGHT = 452f;

        public enum CATEGORY
        {
            CHAT = 1,
            MATCHING = 2,
            BATTLE = 3,
        }

        /// <summary>
        /// EXPANDING and SHRINKING are transitional; OnClickScalingWindowButton acts only on
        /// EXPANDED or SHRINKED.
        /// </summary>
        private enum SCALE
        {
            EXPANDING = 1,
            EXPANDED,
            SHRINKING,
            SHRINKED,
        }

        public void Initialize(List<StampMasterVO> stampMasterVOs, Action<StampMasterVO> sendStampMethod)
        {
            _stampMasterVOs = stampMasterVOs;

            this._sendStampMethod = sendStampMethod;
        }

        private void UpdateStampList()
        {
            ClearStampList();

            // Keeps, in list order, each master whose categories contain the numeric category
            // value; for example, BATTLE matches masters that list 3.
            var filteredMasters = from a in _stampMasterVOs where a.categories.Contains((int)_category) select a;

            foreach (StampMasterVO master in filteredMasters)
            {
                StampIcon icon = Instantiate(_stampIconPrefab).GetComponent<StampIcon>();
                icon.Initialize(master, OnClickStampListIcon);
                icon.transform.SetParent(_stampListParent, false);
            }

            // The scroll view is shown again only once the new icons are in place, since
            // ClearStampList hid it.
            _stampScrollView.gameObject.SetActive(true);
        }

        private void ClearStampList()
        {
            // In Unity, Destroy is deferred to the end of the frame, so removing children while
            // iterating over the transform does not skip any of them.
            _stampScrollView.gameObject.SetActive(false);

            foreach (Transform child in _stampListParent)
            {
                Destroy(child.gameObject);
            }
        }

        public void OnClickOpenStampButton(int category)
        {
            // The int comes from the button and is cast without a check; 1 to 3 map to CHAT,
            // MATCHING and BATTLE.
            _category = (CATEGORY)category;
            // Clicks during Opening or Closing change only the category.
            if (_mode == Mode.Closed)
            {
                OpenStampWindow();
            }
            else if (_mode == Mode.Opened)
            {
                CloseStampWindown();
            }
        }

        public void OnClickScalingWindowButton()
        {
            if (_scaleState == SCALE.EXPANDED)
            {
                ShrinkStampWindow();
            }
            else if (_scaleState == SCALE.SHRINKED)
            {
                ExpandStampWindow();
            }
        }

        private void OpenStampWindow()
        {
            _mode = Mode.Opening;
            // The list is built only after the 0.15 s balloon animation finishes and the mode
            // becomes Opened.
            _balloonMove.Open(0.15f, () =>
            {
                _mode = Mode.Opened;

                UpdateStampList();
            });
        }

        private void ExpandStampWindow()
        {
            // Resizing is refused unless the window is fully open, so a closed or animating window
            // keeps its size state.
            if (_mode != Mode.Opened)
            {
                return;
            }
            _scaleState = SCALE.EXPANDING;
            // Destroys any running scaling tween before a new one starts.
            DisposeTween();

            ClearStampList();
            // Flips the scaling button image vertically to mark the expanded state;
            // ShrinkStampWindow restores it.
            _scalingButtonImageTransform.localScale = new Vector3(1f, -1f, 1f);

            var grid = _stampListParent.GetComponent<GridLayoutGroup>();

            ((RectTransform)_stampScrollView.transform).sizeDelta = new Vector2(((RectTransform)_stampScrollView.transform).sizeDelta.x, EXPAND_SCROLL_HEIGHT + 10);
            grid.constraintCount = 3;

            // The scroll view is resized at once, while only the background tweens to 452 over
            // 0.15 s; the icon list is rebuilt in three columns on completion.
            _scalingTween = _stampScrollViewBgRT.sizeDeltaTo(0.15f, new Vector2(_stampScrollViewBgRT.sizeDelta.x, EXPAND_SCROLL_HEIGHT), GoEaseType.Linear);
            _scalingTween.setOnCompleteHandler(t =>
            {
                _scaleState = SCALE.EXPANDED;

                UpdateStampList();

                DisposeTween();
            });
        }

        private void ShrinkStampWindow()
        {
            if (_mode != Mode.Opened)
            {
                return;
            }
            _scaleState = SCALE.SHRINKING;
            _scalingButtonImageTransform.localScale = new Vector3(1f, 1f, 1f);
            DisposeTween();

            ClearStampList();

            var grid = _stampListParent.GetComponent<GridLayoutGroup>();

            ((RectTransform)_stampScrollView.transform).sizeDelta = new Vector2(((RectTransform)_stampScrollView.transform).sizeDelta.x, SHRINK_SCROLL_HEIGHT);
            // One column; the background tweens down to 187 and the list is rebuilt on completion.
            grid.constraintCount = 1;

            _scalingTween = _stampScrollViewBgRT.sizeDeltaTo(0.15f, new Vector2(_stampScrollViewBgRT.sizeDelta.x, SHRINK_SCROLL_HEIGHT), GoEaseType.Linear);
            _scalingTween.setOnCompleteHandler(t =>
            {
                _scaleState = SCALE.SHRINKED;

                UpdateStampList();

                DisposeTween();
            });
        }

        public void CloseStampWindown()
        {
            // Icons vanish at once while the balloon closes over 0.2 s; the mode stays Closing
            // until then, so open clicks are ignored.
            ClearStampList();
            _mode = Mode.Closing;

            _balloonMove.Close(0.2f, () =>
            {
                _mode = Mode.Closed;
            });
        }

        private void OnClickStampListIcon(StampMasterVO master)
        {
            // Picking a stamp closes the window faster (0.1 s) and sends the stamp at once,
            // without waiting for the close to finish; the send callback may be unset.
            _mode = Mode.Closing;
            ClearStampList();
            _balloonMove.Close(0.1f, () =>
            {
                _mode = Mode.Closed;
            });
            _sendStampMethod?.Invoke(master);
        }

        public void ShowStampBalloon(int player_id, string stamp_name, int party_order)
        {
            // Looks the stamp up by name in the core stamp masters, not in the list given to
            // Initialize.
            StampMasterVO stampMasterVO = App.core.stampMasters[stamp_name];
            CreateStampBalloon(stampMasterVO, player_id, party_order);
        }

        private void CreateStampBalloon(StampMasterVO vo, int player_id, int party_order)
        {
            StampBalloon balloon = Instantiate(_stampBalloonPrefab).GetComponent<StampBalloon>();
            balloon.transform.SetParent(_speakStampArea, false);
            // While a raid battle is set, every balloon counts as the local player's and is placed
            // by party slot instead of by player id.
            bool inBattleRecord = App.core.currentRaidBattle != null;
            bool isMine = player_id == App.core.playerVO.id || inBattleRecord;
            bool isLeft = false;

            RectTransform balloonRT = balloon.transform as RectTransform;
            if (isMine)
            { // 自分
                if (inBattleRecord)
                {
                    // Slot 0 of the battle's party list gets (250, 0), slot 1 gets (50, 150), and
                    // any other player gets (450, 150).
                    if (player_id == App.core.currentBattleVO.battle_partyVOs[0].player_id)
                    {
                        balloonRT.anchoredPosition = new Vector2(250f, 0f);
                    }
                    else if (player_id == App.core.currentBattleVO.battle_partyVOs[1].player_id)
                    {
                        balloonRT.anchoredPosition = new Vector2(50, 150);
                    }
                    else
                    {
                        balloonRT.anchoredPosition = new Vector2(450, 150);
                    }
                }
                else
                {
                    balloonRT.anchoredPosition = new Vector2(0f, -100f);
                }
            }
            else
            { // 他の人（友達/出撃中）
                // isLeft is true for any player other than the one shown in _isLeftPlayer; those
                // balloons go to x = 530 and the rest to x = -530, both at y = 100. It stays false
                // for the local player's balloons.
                isLeft = player_id != _isLeftPlayer.raidPlayer.playerVO.id;
                if (isLeft)
                {
                    balloonRT.anchoredPosition = new Vector2(530f, 100f);
                }
                else
                {
                    balloonRT.anchoredPosition = new Vector2(-530f, 100f);
                }
            }

            // The stamp sound plays for every balloon, local or remote.
            SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.STAMP);
            balloon.Initialize(vo, party_order, isLeft, isMine);
        }

        private void DisposeTween()
        {
            if (_scalingTween != null)
            {
                _scalingTween.destroy();
                // Nulling the field lets later calls skip destroying a tween that is already
                // destroyed.
                _scalingTween = null;
            }
        }
    }
}
