/*
 * Runs a quest: an optional story plays before the battle scene loads, and an optional story plays
 * after a won battle. The selected quest is kept in _questMasterVO between PlayQuest and
 * PlayStoryAfterBattle, and isWon is set from outside between those two calls. Reset clears that
 * state and hides the overlay Image once the after-battle path finishes.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.SceneController;

namespace Jalriren.Core {
    public class QuestPlayer : MonoBehaviour {
        public string questCode { get { return _questMasterVO == null ? string.Empty : _questMasterVO.code; } }
        /// <summary>
        /// Only other classes can set this value. It is read only inside PlayStoryAfterBattle to
        /// decide whether the after-battle story plays.
        /// </summary>
        public bool isWon { private get; set; }
        private QuestMasterVO _questMasterVO = null;
        private static QuestPlayer _instance;
        public static QuestPlayer Instance {
            get {
                if(_instance == null) {
                    // On first access the component is found by object name through App.Instance
                    // and then cached in the static field.
                    _instance = App.Instance.FindDeep("QuestPlayer", true).GetComponent<QuestPlayer>();
                }
                return _instance;
            }
        }

        private Image _blackOutGO;

        private void Start() {
            // This Image covers the screen while the after-battle story loads. Reset turns it off
            // again.
            _blackOutGO = GetComponent<Image>();
        }

        public void PlayQuest(QuestMasterVO questMasterVO, List<int> unitIds, List<int> supportUnitIds, Action returnAction = null, bool isRetry = false) {
            _questMasterVO = questMasterVO;
            // Quests with target_kind 2, and any retry, skip the before-battle story and load the
            // battle scene at once.
            if(_questMasterVO.target_kind != 2 && !isRetry) {
                Action callback = () => {
                    SoloBattleScene.Load(questMasterVO.code, 0, unitIds, supportUnitIds, 0, 0);
                };
                PlayStoryBeforeBattle(callback, StoryManager.AfterBgmType.NONE);
            } else {
                SoloBattleScene.Load(questMasterVO.code, 0, unitIds, supportUnitIds, 0, 0);
            }
        }

        private void PlayStoryBeforeBattle(Action callback, StoryManager.AfterBgmType afterBgmType) {
            // A story code of 0 means there is no story, so the battle callback runs straight
            // away.
            if(_questMasterVO.before_story_code != 0) {
                App.proxy.storyProxy.StoryScenes(_questMasterVO.before_story_code, (storyVO) => {
                    // All open screens are closed before the story starts. When the story ends,
                    // the callback loads the battle.
                    ScreenManager.CloseAllScreen();
                    StoryManager.Instance.StoryPlay(storyVO, afterBgmType, callback, true, false);
                }, AppLoader.MODAL_TYPE.NORMAL);
            } else {
                callback();
            }
        }

        public void PlayStoryAfterBattle(Action onComplete) {
            // Any failed check skips the story, but onComplete and Reset still run, so callers
            // always get their completion call.
            if (isWon && _questMasterVO != null && _questMasterVO.target_kind != 2 && _questMasterVO.after_story_code != 0) {
                _blackOutGO.enabled = true;
                App.proxy.storyProxy.StoryScenes(_questMasterVO.after_story_code, (storyVO) => {
                    StoryManager.Instance.StoryPlay(storyVO, StoryManager.AfterBgmType.NONE, () => {
                        // onComplete runs before Reset, so it can still read questCode and the
                        // quest state before they are cleared.
                        onComplete();
                        Reset();
                    }, false, false);
                }, AppLoader.MODAL_TYPE.NORMAL);
            } else {
                onComplete();
                Reset();
            }
        }

        public void Reset() {
            _questMasterVO = null;
            isWon = false;
            _blackOutGO.enabled = false;
        }
    }
}
