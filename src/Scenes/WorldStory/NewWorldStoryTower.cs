/*
 * Draws one chapter of the world story as a row of towers, one per quest, and walks the player's
 * character chip between them. WorldStoryLineManager builds a WorldStoryLineListItem for each
 * quest in chapter order, and each item picks a normal or end WorldStoryTower and passes it the
 * quest data. On Initialize the first uncleared quest becomes current and receives the chip.
 * UpdateTowerList recomputes each item's current flag from its predecessor's clear flag. When the
 * current tower changes, it plays a chained sequence: unlock or enemy-out on the old tower, a walk
 * of the chip, then an enemy-move animation on the new tower. WorldStoryAreaSymbol separately
 * places an area image and name.
 */
using Jalriren.Core;
using Jalriren.VO;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Util;
using Jalriren.SceneController;
using Jalriren.Sound;

namespace Scenes.WorldStory
{
    /// <summary>
    /// Wraps one quest's tower and keeps its current flag. It gates the enemy and unlock animations
    /// by the quest's target_kind and forwards clicks to the manager's callbacks.
    /// </summary>
    public class WorldStoryLineListItem : MonoBehaviour
    {
        /// <summary>
        /// Set by Initialize and again by UpdateData. The manager reads it to find where the chip
        /// belongs and where a move ends.
        /// </summary>
        public bool isCurrent { get; private set; }
        public QuestMasterVO questMaster { get; private set; }

        /// <summary>
        /// Initialize activates one of these two towers and stores it in _currentWorldStoryTower,
        /// which every other member uses. Because of that, Initialize must run before anything else
        /// on this item.
        /// </summary>
        [SerializeField] WorldStoryTower _worldStoryTower;
        [SerializeField] WorldStoryTower _endWorldStoryTower;
        private WorldStoryTower _currentWorldStoryTower;

        public Transform charChipParent { get { return _currentWorldStoryTower.charChipParent; } }

        /// <summary>
        /// Holds the running enemy or unlock coroutine so that OnDisable can stop it. The
        /// completion callback clears it.
        /// </summary>
        private Coroutine _currentCoroutine;

        private Action<string> _onClickInfoButton;
        private Action<string> _onClickTower;

        /// <summary>
        /// These values are passed to Animator.Play, so they must match state names in the enemy
        /// icon's animator controller.
        /// </summary>
        public static string ENEMY_ICON_DEFAULT = "Default";
        public static string ENEMY_ICON_DEFAULT_FIRST = "Default_first";
        public static string ENEMY_ICON_OUT = "MapEnemyIcon_out";
        public static string ENEMY_ICON_MOVE = "MapEnemyIcon_Move";

        public void Initialize(QuestMasterVO a_questMaster, Action<string> onClickInfoButton, Action<string> onClickTower, bool a_isCurrent, bool isLast)
        {
            this.gameObject.SetActive(true);

            questMaster = a_questMaster;
            _onClickInfoButton = onClickInfoButton;
            _onClickTower = onClickTower;
            isCurrent = a_isCurrent;

            // isLast picks the end tower for the chapter's final quest; every other quest uses the
            // normal tower.
            _currentWorldStoryTower = !isLast ? _worldStoryTower : _endWorldStoryTower;
            _currentWorldStoryTower.gameObject.SetActive(true);
            _currentWorldStoryTower.SetData(questMaster, isCurrent);
        }

        public bool UpdateData(bool prevQuestIsCleared)
        {
            // Re-reads the quest by code so the clear flag reflects the master data now, not the
            // record given to Initialize.
            questMaster = MasterVO.Instance.QuestMasterDic[questMaster.code];

            // Example: if the previous quest is cleared and this one is not, this item becomes
            // current. The return value is this quest's own clear flag, which the manager passes
            // to the next item.
            isCurrent = prevQuestIsCleared && !questMaster.isCleared;
            _currentWorldStoryTower.SetData(questMaster, isCurrent);

            return questMaster.isCleared;
        }

        /// <summary>
        /// 敵アイコン状態の設定
        /// </summary>
        public void SetEnemyAnimation(string state)
        {
            // Only target_kind 1 drives the enemy icon from here. For other kinds the call does
            // nothing.
            if (questMaster.target_kind == 1)
            {
                _currentWorldStoryTower.SetEnemyAnimation(state);
            }
        }

        /// <summary>
        /// 敵アイコンアニメーション再生
        /// </summary>
        public void PlayEnemyAnimation(string state, Action callback)
        {
            if (questMaster.target_kind == 1)
            {
                // For target_kind 1 the callback runs when the tower's coroutine ends. For any
                // other kind it runs at once, so callers always get a callback unless the
                // coroutine is stopped.
                _currentCoroutine = StartCoroutine(_currentWorldStoryTower.PlayEnemyAnimation(state, () =>
                {
                    _currentCoroutine = null;
                    callback();
                }));
            }
            else
            {
                callback();
            }
        }

        /// <summary>
        /// アンロック演出再生
        /// </summary>
        public void PlayUnLockAnimation(Action callback)
        {
            // Only target_kind 2 plays the unlock. For other kinds the callback runs immediately.
            if (questMaster.target_kind == 2)
            {
                _currentCoroutine = StartCoroutine(_currentWorldStoryTower.PlayUnLockAnimation(() =>
                {
                    _currentCoroutine = null;
                    callback();
                }));
            }
            else
            {
                callback();
            }
        }

        protected void OnDisable()
        {
            // A stopped coroutine never reaches its completion lambda, so its callback is not
            // invoked.
            if (_currentCoroutine != null)
            {
                StopCoroutine(_currentCoroutine);
                _currentCoroutine = null;
            }
        }

        public void OnClickInfoButton()
        {
            // The info button reacts only on the current tower. The tower itself also reacts when
            // its quest is cleared, so uncleared, non-current towers ignore both.
            if (isCurrent) _onClickInfoButton(questMaster.code);
        }

        public void OnClickTower()
        {
            if (questMaster.isCleared || isCurrent) _onClickTower(questMaster.code);
        }
    }

    /// <summary>
    /// Builds the chapter's tower list and owns the single character chip. It runs the move
    /// sequence between towers and blocks the arrow buttons while a walk is running.
    /// </summary>
    public class WorldStoryLineManager : MonoBehaviour
    {
        [SerializeField] RawImage _lineBg;
        [SerializeField] Button _leftArrowButton;
        [SerializeField] Button _rightArrowButton;
        [SerializeField] Transform _lineListItemParent;
        [SerializeField] GameObject _lineListItemPrefab;

        public string currentQuestCode { get; private set; }
        /// <summary>
        /// True from the start of a move sequence until its last animation ends.
        /// </summary>
        public bool isPlayingAnim { get; private set; } = false;

        private Action _onClickLeftButton;
        private Action _onClickRightButton;

        /// <summary>
        /// Created once, on the first CreateCharChip call that finds it null, and then reused. It
        /// stays null until the asset bundle load calls back.
        /// </summary>
        private ChipController _chip;

        /// <summary>
        /// Kept in chapter quest order, so an index here equals the quest's index in the chapter.
        /// </summary>
        private List<WorldStoryLineListItem> worldStoryItemList = new List<WorldStoryLineListItem>();
        /// <summary>
        /// Set while a walk runs and cleared when the walk tween completes. The arrow handlers
        /// check it.
        /// </summary>
        private Coroutine _currentCoroutine;

        private GoTween _currentTween;
        /// <summary>
        /// Kept so that disabling or destroying the manager can dispose a chip load that is still
        /// pending.
        /// </summary>
        private IDisposable _loadChipSubscription;

        public void Initialize(string chapterCode, Action<string> onClickQuestInfoButton, Action<string> onClickTower, 
            Action onClickLeftButton, Action onClickRightButton, bool isDefeatAndMove)
        {
            worldStoryItemList = new List<WorldStoryLineListItem>();

            // キャラチップの位置を解放
            if (_chip != null)
            {
                // The chip sits under an item that is destroyed just below. Moving it under the
                // manager first keeps it from being destroyed with that item.
                _chip.transform.SetParent(this.transform, false);
                _chip.gameObject.SetActive(false);
            }

            // 子オブジェクトの削除
            foreach (Transform child in _lineListItemParent) Destroy(child.gameObject);

            // 演出再生中フラグをセット
            isPlayingAnim = false;

            // クエストマスターからクエストのタワーリストを初期化
            _onClickLeftButton = onClickLeftButton;
            // An arrow is shown only when its callback is non-null, so passing null hides that
            // arrow.
            _leftArrowButton.gameObject.SetActive(_onClickLeftButton != null);

            _onClickRightButton = onClickRightButton;
            _rightArrowButton.gameObject.SetActive(_onClickRightButton != null);

            ChapterMasterVO cvo = MasterVO.Instance.ChapterMasterDic[chapterCode];
            List<QuestMasterVO> questList = cvo.questMasters;
            bool prevQuestIsCleared = true;
            for (int i = 0; i < questList.Count; i++)
            {
                // Each item is instantiated without a parent and then attached with
                // worldPositionStays false, so it keeps the prefab's local layout.
                WorldStoryLineListItem wsli = GameObject.Instantiate(_lineListItemPrefab).GetComponent<WorldStoryLineListItem>();
                // prevQuestIsCleared goes false after the first current quest and never returns to
                // true. Only the first uncleared quest becomes current here, even if later quests
                // are cleared.
                bool currentQuest = prevQuestIsCleared && !questList[i].isCleared;
                wsli.Initialize(questList[i], onClickQuestInfoButton, onClickTower, currentQuest, i == questList.Count - 1);
                wsli.transform.SetParent(_lineListItemParent, false);

                worldStoryItemList.Add(wsli);

                // 挑戦可能なクエストにキャラチップをセット
                if (currentQuest)
                {
                    currentQuestCode = questList[i].code;
                    // After a defeat with a move, the chip starts one tower back so it can walk
                    // forward. For example, a current quest at index 3 puts the chip at index 2,
                    // while index 0 has no earlier tower and keeps the chip at 0.
                    CreateCharChip(isDefeatAndMove && i != 0 ? i - 1 : i);
                    prevQuestIsCleared = false;
                }
            }

            // ミッションに敗北した場合、タワーを戻して敵世代演出
            if (isDefeatAndMove)
            {
                // If every quest is cleared, Find returns null and IndexOf gives -1, so moveIndex
                // is -2. If the current quest is at index 0, moveIndex is -1. In both cases no
                // move is played.
                var currentListItem = worldStoryItemList.Find(a => a.isCurrent);
                var moveIndex = worldStoryItemList.IndexOf(currentListItem) - 1;
                if (moveIndex >= 0)
                {
                    var beforeListItem = worldStoryItemList[moveIndex];
                    // The starting tower gets DEFAULT_FIRST, the state SetData gives a current
                    // tower, and the destination gets DEFAULT. The move sequence then plays OUT
                    // and MOVE from these states.
                    currentListItem.SetEnemyAnimation(WorldStoryLineListItem.ENEMY_ICON_DEFAULT);
                    beforeListItem.SetEnemyAnimation(WorldStoryLineListItem.ENEMY_ICON_DEFAULT_FIRST);
                    // The move waits for the chip, because CreateCharChip above may still be
                    // loading it.
                    StartCoroutine(WaitLoadCharChip(() => { PlayMoveAnimation(beforeListItem, currentListItem); }));
                }
            }
        }

        /// <summary>
        /// タワーリストを更新
        /// </summary>
        public void UpdateTowerList()
        {
            var prevQuestIsCleared = true;
            WorldStoryLineListItem currentListItem = null;
            foreach (var item in worldStoryItemList)
            {
                // The item that was current before this update is captured. Each item's flag is
                // read before its own UpdateData call overwrites it.
                if (currentListItem == null && item.isCurrent)
                    currentListItem = item;
                prevQuestIsCleared = item.UpdateData(prevQuestIsCleared);
                // A move is played when an item other than the previously current one is now
                // current.
                if (item.isCurrent && currentListItem.questMaster.code != item.questMaster.code)
                {
                    PlayMoveAnimation(currentListItem, item);
                }
            }
        }

        /// <summary>
        /// 移動演出再生
        /// </summary>
        private void PlayMoveAnimation(WorldStoryLineListItem prevListItem, WorldStoryLineListItem currentListItem)
        {
            // isPlayingAnim is cleared once the enemy animation ends at a non-lock tower, or once
            // the walk ends when the destination is a lock tower.
            isPlayingAnim = true;

            // The exit animation depends on the old tower: target_kind 2 plays the unlock, while
            // other kinds play the enemy OUT state. Both branches then do the same walk and
            // arrival steps.
            if (prevListItem.questMaster.target_kind == 2)
            {
                prevListItem.PlayUnLockAnimation(() =>
                {
                    // SetParent without false keeps the chip where it is on screen. Its
                    // anchoredPosition therefore becomes the offset from the new tower, which
                    // GoCurrentTower tweens to zero.
                    _chip.transform.SetParent(currentListItem.charChipParent);
                    _currentCoroutine = StartCoroutine(GoCurrentTower(() =>
                    {
                        if (currentListItem.questMaster.target_kind != 2)
                        {
                            currentListItem.PlayEnemyAnimation(WorldStoryLineListItem.ENEMY_ICON_MOVE, () =>
                            {
                                isPlayingAnim = false;
                            });
                        }
                        else
                        {
                            isPlayingAnim = false;
                        }
                    }));
                });
            }
            else
            {
                prevListItem.PlayEnemyAnimation(WorldStoryLineListItem.ENEMY_ICON_OUT, () =>
                {
                    _chip.transform.SetParent(currentListItem.charChipParent);
                    _currentCoroutine = StartCoroutine(GoCurrentTower(() =>
                    {
                        if (currentListItem.questMaster.target_kind != 2)
                        {
                            currentListItem.PlayEnemyAnimation(WorldStoryLineListItem.ENEMY_ICON_MOVE, () =>
                            {
                                isPlayingAnim = false;
                            });
                        }
                        else
                        {
                            isPlayingAnim = false;
                        }
                    }));
                });
            }
        }

        public void CreateCharChip(int index)
        {
            if (_chip != null)
            {
                _chip.gameObject.SetActive(true);
                // Reusing the chip moves it under the tower at index and centers it, with no load.
                _chip.transform.SetParent(worldStoryItemList[index].charChipParent, false);
                _chip.GetRectTransform().anchoredPosition = Vector2.zero;
            }
            else
            {
                // Only loads when no chip exists yet. The bundle path comes from the player's
                // favorite unit.
                _loadChipSubscription = SceneLoader.Instance.LoadAssetBundleAsync(
                App.core.playerVO.favoriteUnitChipPath,
                (obj) =>
                {
                    _chip = ChipController.Create(
                        (GameObject)obj,
                        worldStoryItemList[index].charChipParent,
                        0.5f,
                        false,
                        "wait_normal_1"
                    );
                    // A RectTransform is added so the chip can be placed with anchoredPosition
                    // under the UI parents.
                    _chip.gameObject.AddComponent<RectTransform>();
                    _chip.GetRectTransform().anchoredPosition = Vector2.zero;
                    _chip.SetSortingGroup("default", 1);
                    _chip.TurnRight();
                });
            }
        }

        public IEnumerator WaitLoadCharChip(Action callback)
        {
            // Polls every frame until the chip exists and no HTTP connection modal is active, then
            // runs the callback.
            yield return new WaitWhile(() => { return _chip == null; });

            yield return new WaitWhile(() => { return SceneLoader.Instance.httpConnectionModalIsActive; });

            callback();
        }

        public IEnumerator GoCurrentTower(Action callback)
        {
            // The target is the item flagged current when the coroutine starts, not an argument.
            var currentItem = worldStoryItemList.Find(a => a.isCurrent);
            var timeOutCount = 0;
            // The predicate counts its own evaluations, so after about 1000 checks without a chip
            // the wait ends. The error is then logged and the callback is not called.
            yield return new WaitWhile(() => {
                timeOutCount++;
                return _chip == null && timeOutCount < 1000; 
            });

            if (timeOutCount >= 1000)
            {
                Debug.LogError("キャラチップが見つかりません");
            }
            else
            {
                // The parent is set again with worldPositionStays false. Since the chip is already
                // under this parent from PlayMoveAnimation, its offset from the tower is kept for
                // the tween.
                _chip.transform.SetParent(currentItem.charChipParent, false);
                _chip.Play("walk", true);
                // Tweens anchoredPosition to zero with linear easing while the walk animation
                // loops. On completion it snaps to exactly zero, returns to the wait animation and
                // clears _currentCoroutine before continuing the chain.
                _currentTween = _chip.GetRectTransform().anchoredPositionTo(1, Vector2.zero, GoEaseType.Linear);
                _currentTween.setOnCompleteHandler((go) =>
                {
                    _chip.Play("wait", true);
                    _chip.GetRectTransform().anchoredPosition = Vector2.zero;
                    _currentCoroutine = null;
                    callback();
                });
            }
        }

        public void OnClickLeftButton()
        {
            // While a walk is running _currentCoroutine is set, so the arrows do nothing until the
            // walk tween completes.
            if (_currentCoroutine == null)
                _onClickLeftButton();
        }

        public void OnClickRightButton()
        {
            if (_currentCoroutine == null)
                _onClickRightButton();
        }

        protected void OnDisable()
        {
            // Stops the walk coroutine, destroys its tween and disposes a pending chip load. After
            // a cancelled load _chip stays null, so the next CreateCharChip starts a new load.
            if (_currentCoroutine != null)
            {
                StopCoroutine(_currentCoroutine);
                _currentCoroutine = null;
            }
            
            if(_currentTween != null)
            {
                _currentTween.destroy();
                _currentTween = null;
            }

            if (_loadChipSubscription != null)
            {
                _loadChipSubscription.Dispose();
                _loadChipSubscription = null;
            }
        }

        public void OnDestroy()
        {
            // The field is nulled after disposal, so if OnDisable already disposed it, nothing is
            // disposed a second time.
            if (_loadChipSubscription != null)
            {
                _loadChipSubscription.Dispose();
                _loadChipSubscription = null;
            }
        }
    }

    /// <summary>
    /// Shows one tower's state objects: cleared marker, lock, enemy icon, next marker, guide and
    /// speech balloon. It also plays the animators that the list item starts as coroutines.
    /// </summary>
    public class WorldStoryTower : MonoBehaviour
    {
        [SerializeField] GameObject _clearGO;
        [SerializeField] GameObject _nextGO;
        [SerializeField] Animator _lockAnimator;
        [SerializeField] Animator _enemyIconAnimator;
        [SerializeField] Transform _charChipParent;
        [SerializeField] GameObject _guideGO;
        [SerializeField] GameObject _speechBalloonGO;
        [SerializeField] SEData _lockBreakSE;

        public bool clearGOIsActive { set { _clearGO.SetActive(value); } }

        public bool lockGOIsActive
        {
            get { return _lockAnimator.gameObject.activeSelf; }
            set { _lockAnimator.gameObject.SetActive(value); }
        }

        public bool enemyIconGOIsActive
        {
            get { return _enemyIconAnimator.gameObject.activeSelf; }
            set { _enemyIconAnimator.gameObject.SetActive(value); }
        }

        public bool nextGOIsActive { set { _nextGO.SetActive(value); } }

        public Transform charChipParent { get { return _charChipParent; } }

        /// <summary>
        /// 設定
        /// </summary>
        public void SetData(QuestMasterVO questMaster, bool isCurrent)
        {
            var questIsCleared = questMaster.isCleared;

            // クリア以外のタワーを非表示
            if (questIsCleared)
            {
                // For a cleared quest SetData only turns the cleared marker on; it does not change
                // the lock or enemy icon.
                clearGOIsActive = true;
            }
            else
            {
                clearGOIsActive = false;

                // クエストの種類によって表示するアイコンを変える
                if(questMaster.target_kind == 2)
                {
                    lockGOIsActive = true;
                }
                else if (!enemyIconGOIsActive)
                {
                    enemyIconGOIsActive = true;
                    _enemyIconAnimator.Play(isCurrent ? WorldStoryLineListItem.ENEMY_ICON_DEFAULT_FIRST : WorldStoryLineListItem.ENEMY_ICON_DEFAULT);
                }
            }

            // このタワーの次のタワーを設定
            nextGOIsActive = isCurrent;

            // 設定したクエストが現在のヒストリに含まれていれば、ガイドを表示
            _guideGO.SetActive(isCurrent && !App.core.playerVO.clearTutorialStory);

            // The balloon appears on cleared quests whose before or after story code is not 0.
            _speechBalloonGO.SetActive(questMaster.isCleared && (questMaster.before_story_code != 0 || questMaster.after_story_code != 0));
        }

        /// <summary>
        /// 敵アイコン状態の設定
        /// </summary>
        public void SetEnemyAnimation(string state)
        {
            _enemyIconAnimator.gameObject.SetActive(true);
            // Rebind resets the animator before Play, so the state restarts from its beginning
            // even if it was already playing.
            _enemyIconAnimator.Rebind();
            _enemyIconAnimator.Play(state);
        }

        /// <summary>
        /// 敵アイコンアニメーション再生
        /// </summary>
        public IEnumerator PlayEnemyAnimation(string state, Action callback)
        {
            _enemyIconAnimator.Play(state);
            // One frame is skipped so that Play has taken effect before the state info is read.
            // Otherwise normalizedTime could still belong to the previous state.
            yield return null;

            yield return new WaitWhile(() =>
            {
                var flg = false;
                // The wait ends once layer 0's normalizedTime reaches 1, meaning the state has run
                // through one full cycle.
                if (_enemyIconAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f)
                {
                    flg = true;
                }
                return flg;
            });

            callback();
        }

        /// <summary>
        /// アンロック演出再生
        /// </summary>
        public IEnumerator PlayUnLockAnimation(Action callback)
        {
            // The sound and the LockBreak trigger fire together. The callback timing comes from
            // the fixed 1.5-second wait, not from the clip's length.
            SoundManager.Instance.PlaySE(_lockBreakSE);
            _lockAnimator.SetTrigger("LockBreak");
            yield return null;

            yield return new WaitForSeconds(1.5f);

            callback();
        }
    }

    public class WorldStoryAreaSymbol : MonoBehaviour
    {
        [SerializeField] RawImage _symbolRawImage;

        [SerializeField] Text _symbolNameText;

        public string symbolName
        {
            get { return _symbolNameText.text; }
        }

        public void Initialize(AreaMasterVO questBoardMasterVO)
        {
            this.gameObject.SetActive(true);

            // Areas of kind 2 get the fixed image position and size from the fields below. Other
            // kinds keep the prefab's values.
            if(questBoardMasterVO.kind == 2)
            {
                this._symbolRawImage.GetRectTransform().anchoredPosition = towerAreaSymbolPos;
                this._symbolRawImage.GetRectTransform().sizeDelta = towerAreaSymbolSize;
            }
            
            // The image stays disabled until the texture arrives, and the load subscription is
            // disposed once it has been used.
            this._symbolRawImage.enabled = false;
            _loadSub = SceneLoader.Instance.LoadAssetBundleAsync(questBoardMasterVO.image_path, (asset) =>
            {
                this._symbolRawImage.enabled = true;
                this._symbolRawImage.texture = (Texture2D)asset;

                DisposeLoadSubscription();
            });
            // The whole symbol is placed at the area's x and y from the master record.
            this.GetRectTransform().anchoredPosition = new Vector2(questBoardMasterVO.x, questBoardMasterVO.y);
            _symbolNameText.text = questBoardMasterVO.name;
        }

        private IDisposable _loadSub;
        private Vector2 towerAreaSymbolPos = new Vector2(14, 59);
        private Vector2 towerAreaSymbolSize = new Vector2(256, 256);

        private void DisposeLoadSubscription()
        {
            if (_loadSub != null)
            {
                _loadSub.Dispose();
                _loadSub = null;
            }
        }
    }
}
