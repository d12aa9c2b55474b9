/*
 * Plays a story over the main UI. StoryPlay gathers every asset path the story's scenes, voices
 * and face variants need, loads them through SceneLoader, hides the main canvas, wires the skip
 * button, starts the StoryPlayer and fades this object's CanvasGroup up to full alpha. When the
 * player finishes, or the user confirms a skip, FadeIn fades the CanvasGroup to zero, releases
 * assets unless the story is a summon, shows the main canvas, optionally restarts scene BGM and
 * then calls Dispose to deactivate everything. A black panel covers the screen from the start of
 * loading until the story is fully shown. _currentFadeInTween lets a story started while the
 * previous one is still fading away cut that fade short.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.Core
{
    public class StoryManager : MonoBehaviour
    {
        /// <summary>
        /// _backgroundPanelGO is shown only for non-summon stories. The Button on _skipButtonGO
        /// gets its listeners replaced on each play.
        /// </summary>
        [SerializeField] GameObject _backgroundPanelGO, _skipButtonGO;
        [SerializeField] StoryPlayer _storyPlayer;
        [SerializeField] private Image _blackPanel;

        /// <summary>
        /// Filled lazily by StorySceneContentGO.
        /// </summary>
        private GameObject _storySceneContentGO;

        /// <summary>
        /// Holds the completion callback of the current story so that SkipAction can run it.
        /// Dispose replaces it with an empty delegate.
        /// </summary>
        private event Action onSkipButtonClick;

        /// <summary>
        /// Chooses what RestoreBGM does when a story ends: NONE leaves the audio as it is, and
        /// SCENE replays the current scene's BGM.
        /// </summary>
        public enum AfterBgmType
        {
            NONE,
            SCENE,
        }

        private AfterBgmType _afterBgmType;
        private bool _isSummon;
        /// <summary>
        /// The 0.5 second tween that hides the story. StoryPlay and FadeOut check it to see whether
        /// a previous story is still fading away.
        /// </summary>
        private GoTween _currentFadeInTween;

        //============================プロパティ============================

        private static StoryManager _instance;
        /// <summary>
        /// Resolved lazily by searching App for the object named "StoryManager". FadeIn, FadeOut
        /// and ForceStopStory read the _instance field directly rather than this property.
        /// </summary>
        public static StoryManager Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = App.Instance.FindDeep("StoryManager").GetComponent<StoryManager>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Looks up the same object that Instance takes its component from, so deactivating it in
        /// Dispose hides the whole story UI.
        /// </summary>
        GameObject StorySceneContentGO 
        {
            get{
                if (_storySceneContentGO == null)
                {
                    _storySceneContentGO = App.Instance.FindDeep("StoryManager");
                }
                return _storySceneContentGO;
            }
        }

        //============================メソッド============================　

        public void StoryPlay(StoryVO storyVO, AfterBgmType afterBgmType, Action callback = null, bool isGoBattle = true, bool isSummon = false)
        {
            // Stored for FadeIn and RestoreBGM, which run only when the story ends, so a second
            // StoryPlay before then overwrites them.
            _afterBgmType = afterBgmType;
            _isSummon = isSummon;

            // Per scene, the background, poem and sound-effect bundle paths are collected,
            // skipping null or empty ones. This is the same collection GetStoryAssetBundleList
            // builds.
            var assetBundleAndPath = new List<string>();

            foreach (SceneVO sc in storyVO.sceneVOs)
            {
                if (!String.IsNullOrEmpty(sc.bg_asset_bundle_path))
                {
                    assetBundleAndPath.Add(sc.bg_asset_bundle_path);
                }

                if (!String.IsNullOrEmpty(sc.poem_asset_bundle_path))
                {
                    assetBundleAndPath.Add(sc.poem_asset_bundle_path);
                }

                if (!String.IsNullOrEmpty(sc.se_asset_bundle_path))
                {
                    assetBundleAndPath.Add(sc.se_asset_bundle_path);
                }
            }

			//ボイス
			List<string> voicePaths = StoryCodeAndSceneIndexToVoiceMap.GetVoicePaths(storyVO.code);
			// Voice and face-variant paths are appended next. Distinct then keeps the first
			// occurrence of each path, so [bgA, se1, bgA] becomes [bgA, se1] and a bundle shared
			// by two scenes is loaded once.
			voicePaths.ForEach(a => assetBundleAndPath.Add(a));

			//顔差分
			assetBundleAndPath.AddRange(StoryFacePathBuilder.Run(storyVO.sceneVOs));

			//重複を削除
			assetBundleAndPath = assetBundleAndPath.Distinct().ToList();

            //ストーリーの演出中はブラックのパネルを被せる
            _blackPanel.gameObject.SetActive(true);

            //FadeIn中にストーリーを始めた場合
            if (_currentFadeInTween != null && _currentFadeInTween.state == GoTweenState.Running)
            {
                // The previous story is still fading out, so the panel starts opaque black and
                // covers it until FadeOut removes the panel.
                _blackPanel.color = Color.black;
            }
            else
            {
                _blackPanel.color = Color.clear;
            }

            if (_isSummon)
            {
                // A summon forces the panel clear whatever the branch above chose, and it hides
                // the background panel so the screen behind shows through.
                _blackPanel.color = Color.clear;
                _backgroundPanelGO.SetActive(false);
            }
            else
            {
                _backgroundPanelGO.SetActive(true);
            }

            // Loading is asynchronous. Everything below runs in the callback with the loaded
            // assets.
            SceneLoader.Instance.LoadAssetBundlesAsync(assetBundleAndPath, (assets) =>
            {
                SceneLoader.Instance.SetMainCanvasActive(false);

                //POINT チュートリアル抜けた後に再生した場合にスキップを効かせるのに必要
                OnClickSkipButton(callback, storyVO.skip_dialog_flg, _skipButtonGO);

                // The completion delegate runs the hide fade and then the caller's callback. The
                // last argument is true only for non-summon stories.
                _storyPlayer.Initialize(
                    storyVO, 
                    assets, 
                    delegate {
                        storyVO = null;
                        
                        FadeIn();
                        // The callback runs when the 0.5 second hide fade starts, before Dispose
                        // runs at its end.
                        if(callback !=null) callback();
                    },
                    isGoBattle,
                    !isSummon);
                // Runs after Initialize, so the player's content is already set up when the canvas
                // is revealed.
                FadeOut();
            });
        }

        public void PlayStory(StoryVO storyVO, Action callBack)
        {
            // Goes through Instance and wraps the callback with a null check. There is no BGM
            // restore, no battle and no summon.
            Instance.StoryPlay(storyVO, AfterBgmType.NONE, delegate
            {
                if (callBack != null)
                {
                    callBack();
                }
            }, isGoBattle: false, isSummon: false);
        }

        /// <summary>
        /// Runs at the end of the hide tween and from ForceStopStory. Swapping in an empty delegate
        /// makes a late SkipAction run nothing.
        /// </summary>
        protected virtual void Dispose()
        {
            _skipButtonGO.GetComponent<Button>().onClick.RemoveAllListeners();
            onSkipButtonClick = delegate {
            };

            StorySceneContentGO.SetActive(false);
            _storyPlayer.gameObject.SetActive(false);
            _storyPlayer.Dispose();
        }

        void OnClickSkipButton(Action callback, bool skip_dialog_fig, GameObject go)
        {
            // The callback is stored for SkipAction. Clearing the listeners keeps repeated plays
            // from stacking handlers, and re-enabling the button undoes the disable from a
            // previous skip.
            onSkipButtonClick = callback;

            var skipButton = go.GetComponent<Button>();
            skipButton.onClick.RemoveAllListeners();
            skipButton.enabled = true;

            skipButton.onClick.AddListener(delegate
            {
                // Each click opens a yes/no dialog. Only "yes" stops the voice and disables the
                // button, so a second confirmation cannot run SkipAction twice. "No" passes null
                // and does nothing.
                var popup = YesNoDialog.Build("スキップ", "この物語をスキップしてもよろしいですか？", () =>
                {
                    //押したら無効にしておく。押しても効かないように
                    SoundManager.Instance.StopVoice();
                    skipButton.enabled = false;
                    SkipAction();

                }, null);
                DialogManager.Open(popup);
            });
        }

        private void SkipAction()
        {
            // Takes the same ending path as normal completion: hide the story, then run the stored
            // callback.
            FadeIn();

            if (onSkipButtonClick != null)
            {
                onSkipButtonClick();
            }
        }

        void FadeIn()
        {
            GoTweenConfig config = new GoTweenConfig();

            // Tweens alpha from its current value to 0 over 0.5 seconds. The previous background
            // is disposed at once. For non-summon stories the asset cache and memory are released
            // at once too. The main canvas and BGM are also restored at once, without waiting for
            // the tween.
            var background = _instance.GetComponent<CanvasGroup>();

            config.floatProp("alpha", 0);
            _storyPlayer.DisposePrevBackGround();
            if (!_isSummon)
            {
                _storyPlayer.ClearLoadedAssetCache();
                SceneLoader.Instance.ReleaseMemory();
            }
            config.onComplete(delegate(AbstractGoTween tween)
            {
                background.alpha = 0;
                // Deactivation waits until the fade has finished.
                Dispose();
            });
            _currentFadeInTween = Go.to(background, 0.5f, config);

            SceneLoader.Instance.SetMainCanvasActive(true);
            RestoreBGM();
        }

        void FadeOut()
        {
            //フェードイン処理がまだ終わっていない時はすぐに終了する
            if (_currentFadeInTween != null && _currentFadeInTween.state == GoTweenState.Running)
            {
                // The hide tween is destroyed, so its onComplete, and with it Dispose, never runs
                // and cannot deactivate the new story. The story is shown at once at alpha 1 with
                // no tween.
                _currentFadeInTween.destroy();
                _storyPlayer.gameObject.SetActive(true);
                _instance.GetComponent<CanvasGroup>().alpha = 1.0f;
                _blackPanel.gameObject.SetActive(false);
                StorySceneContentGO.SetActive(true);
                return;
            }
            GoTweenConfig config = new GoTweenConfig();

            var background = _instance.GetComponent<CanvasGroup>();
            StorySceneContentGO.SetActive(true);
            _storyPlayer.gameObject.SetActive(true);
            // Forces the tween to start from transparent, even if the alpha was left at another
            // value.
            config.onInit(delegate(AbstractGoTween tween)
            {
                background.alpha = 0.0f;
            });
            config.floatProp("alpha", 1.0f);
            config.onComplete(delegate(AbstractGoTween tween)
            {
                background.alpha = 1.0f;
                // The black panel is removed only once the story is fully visible.
                _blackPanel.gameObject.SetActive(false);
            });
            Go.to(background, 0.25f, config);
        }

        void RestoreBGM()
        {
            if (_afterBgmType == AfterBgmType.NONE)
            {

            }
            else if (_afterBgmType == AfterBgmType.SCENE)
            {
                SceneLoader.Instance.PlayCurrentSceneBgm();
            }
        }

        /// <summary>
        /// ストーリーの発火条件に使う
        /// </summary>
        public bool IsStoryPlaying()
        {
            // True from FadeOut until Dispose or ForceStopStory deactivates the player. That
            // includes the 0.5 seconds of the hide fade.
            return _storyPlayer.gameObject.activeSelf;
        }

        public void ForceStopStory()
        {
            // Unlike FadeIn, this hides at once with no tween, and it stops all BGM rather than
            // restoring it.
            _instance.GetComponent<CanvasGroup>().alpha = 0.0f;

            _storyPlayer.DisposePrevBackGround();
            _storyPlayer.Dispose();
            Dispose();

            SoundManager.Instance.bgmPlayer.StopAll();
            SoundManager.Instance.StopVoice();
            SceneLoader.Instance.SetMainCanvasActive(true);
            SceneLoader.Instance.ReleaseMemory();
        }

        /// <summary>
        /// Builds the same deduplicated path list as StoryPlay without loading anything.
        /// </summary>
        public List<string> GetStoryAssetBundleList(StoryVO storyVO)
        {
            var assetBundleAndPath = new List<string>();

            foreach (SceneVO sc in storyVO.sceneVOs)
            {
                if (!String.IsNullOrEmpty(sc.bg_asset_bundle_path))
                {
                    assetBundleAndPath.Add(sc.bg_asset_bundle_path);
                }

                if (!String.IsNullOrEmpty(sc.poem_asset_bundle_path))
                {
                    assetBundleAndPath.Add(sc.poem_asset_bundle_path);
                }

                if (!String.IsNullOrEmpty(sc.se_asset_bundle_path))
                {
                    assetBundleAndPath.Add(sc.se_asset_bundle_path);
                }
            }

            //ボイス
			List<string> voicePaths = StoryCodeAndSceneIndexToVoiceMap.GetVoicePaths(storyVO.code);
			voicePaths.ForEach(a => assetBundleAndPath.Add(a));

            //顔差分
			assetBundleAndPath.AddRange(StoryFacePathBuilder.Run(storyVO.sceneVOs));

            //重複を削除
            assetBundleAndPath = assetBundleAndPath.Distinct().ToList();

            return assetBundleAndPath;
        }
    }
}
