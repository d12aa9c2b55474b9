/*
 * Controls the World scene. Static loaders start the scene load and queue the banner asset bundle
 * of each currently available tower. Once the scene is loaded, they set up this controller and its
 * WorldManager to open either a quest area or the tower area. A cloud intro plays only on quest
 * entry with no quest code. Init stores that choice in _isPlayCloudAnim, which the enter hooks
 * registered in Awake read, so Init has to run before those hooks fire. After entering, at most
 * one pending tutorial starts, and leaving the scene stops a running cloud coroutine.
 */
using System;
using System.Collections;
using System.Linq;
using Jalriren.Core;
using Jalriren.Core.Tutorial;
using Jalriren.Util;
using Jalriren.VO;
using DG.Tweening;
using Scenes.Shared;
using Scenes.World;
using UnityEngine;

namespace Jalriren.SceneController
{
    public class WorldSceneController : SceneControllerBase
    {
        [SerializeField]
        private WorldManager _worldManager = null;
        [SerializeField]
        private Animator _cloudInAnim = null;
        [SerializeField]
        private Transform _scalingObject = null;
        [NonSerialized]
        public bool _isPlayCloudAnim = false;
        /// <summary>
        /// Holds the running cloud coroutine so DisposeCloudAnimOp can stop that exact instance; it
        /// is null when nothing was started or after it was stopped.
        /// </summary>
        private IEnumerator _cloudAnimEnumerator = null;

        public override string sceneName
        {
            get
            {
                return "World";
            }
        }

        public override Action returnThisScene
        {
            get
            {
                // From the "Tower" scene this goes back to the tower list. From any other scene it
                // takes the quest path with default arguments, where the empty quest code means
                // the cloud intro plays.
                return () =>
                {
                    if (SceneLoader.Instance.currentSceneName.Equals("Tower"))
                    {
                        LoadWithOpenTower();
                    }
                    else
                    {
                        LoadWithOpenQuest();
                    }
                };
            }
        }

        public override string headerTitle
        {
            get
            {
                return "ワールド";
            }
        }

        public override string headerSubTitle
        {
            get
            {
                return "World";
            }
        }

        public override bool ableToReturnButton 
        {
            get 
            {
                return true;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            onBeforeEnter += () =>
            {
                // With the cloud intro, pinch is disabled and the map starts at scale 0.4 so
                // CloudAnimOp can grow it. Without it, the cloud object is hidden so no cloud
                // shows on entry.
                if (_isPlayCloudAnim)
                {
                    _worldManager.gameObject.GetComponent<PinchEventHandler>().enabled = false;
                    _scalingObject.localScale = Vector3.one * 0.4f;
                }
                else 
                {
                    _cloudInAnim.gameObject.SetActive(false);
                }
            };

            onEnterComplete += () =>
            {
                // The cloud intro and the tutorial check both start here; CheckAndPlayTutorial
                // does not wait for the clouds to finish.
                if (_isPlayCloudAnim)
                {
                    CloudAnim();
                }

                CheckAndPlayTutorial();
            };

            onBeforeQuit += () =>
            {
                // Stopping the coroutine on quit keeps it from re-enabling pinch or toggling the
                // cloud object after the scene starts closing.
                DisposeCloudAnimOp();
            };
        }

        public static void LoadWithOpenQuest(Action callback = null, string questCode = "", bool isWin = false, bool isWorldScene = false)
        {
            // The first callback runs before loading and adds the banner bundle of each tower that
            // is available at App.Now to the load list. The second callback receives the loaded
            // controller.
            SceneLoader.Instance.LoadSceneAsync("World", controller =>
            {
                var now = App.Now;
                global::Extensions.ForEach<TowerMasterVO>(MasterVO.Instance.tower_masters.Where(a => a.IsAvailable(now)), a =>
                {
                    SceneLoader.Instance.loadAssetBundleNameList.Add(a.bannerPath);
                });
            }, controller =>
            {
                var worldSceneController = controller as WorldSceneController;
                // The cloud intro is chosen only for a plain entry: a questCode of "" gives true,
                // and any quest code gives false.
                worldSceneController.Init(string.IsNullOrEmpty(questCode));

                // When isWorldScene is true, WorldManager skips building the map and only opens
                // the quest.
                worldSceneController._worldManager.InitializeWithOpenQuest(questCode, isWin, isWorldScene);

                if (callback != null) callback.Invoke();
            });
        }

        public static void LoadWithOpenTower(Action callback = null, string towerCode = "")
        {

            SceneLoader.Instance.LoadSceneAsync("World", controller =>
            {
                var now = App.Now;
                global::Extensions.ForEach<TowerMasterVO>(MasterVO.Instance.tower_masters.Where(a => a.IsAvailable(now)), a =>
                {
                    SceneLoader.Instance.loadAssetBundleNameList.Add(a.bannerPath);
                });
            }, controller =>
            {
                var worldSceneController = controller as WorldSceneController;
                // Tower entry never plays the cloud intro.
                worldSceneController.Init(false);

                worldSceneController._worldManager.InitializeWithOpenTower(towerCode);

                if (callback != null) callback.Invoke();
            });
        }

        public void Init(bool isPlayCloudAnim)
        {

            _isPlayCloudAnim = isPlayCloudAnim;
        }

        private void CloudAnim()
        {
            _cloudAnimEnumerator = CloudAnimOp();
            StartCoroutine(_cloudAnimEnumerator);
        }

        private IEnumerator CloudAnimOp()
        {
            // The duration is the length of the animator's current state on layer 0, read before
            // the animator is enabled. It is used both for the scale tween and for the wait.
            var sec = _cloudInAnim.GetCurrentAnimatorStateInfo(0).length;
                // Grows the map from the 0.4 set in onBeforeEnter to 0.5. For a 2-second state,
                // scale goes from 0.4 to 0.5 over 2 seconds with cubic ease-out.
                _scalingObject.scaleTo(sec, Vector3.one * 0.5f, GoEaseType.CubicOut, false);
            _cloudInAnim.gameObject.SetActive(true);
            _cloudInAnim.enabled = true;
            yield return new WaitForSeconds(sec);
            // Pinch stays off until the clouds finish; the cloud object is then hidden again.
            _worldManager.gameObject.GetComponent<PinchEventHandler>().enabled = true;
            _cloudInAnim.gameObject.SetActive(false);
        }

        private void DisposeCloudAnimOp()
        {
            // The null check and the reset make repeated calls harmless, including when no intro
            // was started.
            if (_cloudAnimEnumerator != null)
            {
                StopCoroutine(_cloudAnimEnumerator);
                _cloudAnimEnumerator = null;
            }
        }

        private void CheckAndPlayTutorial()
        {
            // Only the first matching branch runs, so at most one tutorial starts per entry. This
            // branch runs while tutorial 9 is not unlocked.
            if (!App.core.playerVO.IsUnlockTutorial(9))
            {
                // The modal is shown before the one-second delay so input is blocked during the
                // wait. When the WORLD_MAP tutorial ends, navigation text 1 appears, and closing
                // it points the tutorial modal at target 2.
                CanvasModal.Instance.Show(null);
                Utils.DelayCall(1f, () =>
                {
                    TutorialPlayer.instance.Play(TutorialDatas.KIND.WORLD_MAP, false, CanvasModal.Instance.Hide, () =>
                    {
                        var prefab = Instantiate(DialogManager.navigationMessageDialogPrefab).GetComponent<NavigationMessageDialog>();
                        prefab.Initialize(TutorialDatas.naviTextList[TutorialDatas.KIND.WORLD_MAP][1], () =>
                        {
                            TutorialPlayer.instance.modal.Set(TutorialDatas.targetName[TutorialDatas.KIND.WORLD_MAP][2], null);
                        });
                        DialogManager.Open(prefab, true, false);
                    });
                }, false);
            }
            else if (!App.core.playerVO.IsUnlockTutorial(19) && MasterVO.Instance.quest_masters.Count(a => a.kind == 4 && a.ableToEnter) > 0)
            {
                // Reached only when tutorial 9 is unlocked, tutorial 19 is not, and at least one
                // quest master with kind 4 has ableToEnter set; the SUB_STORY tutorial then plays.
                CanvasModal.Instance.Show(null);
                TutorialPlayer.instance.Play(TutorialDatas.KIND.SUB_STORY, true, CanvasModal.Instance.Hide, null);
            }
            else if (!App.core.playerVO.IsUnlockTutorial(21) && App.core.playerVO.IsUnlockTutorial(20))
            {
                // Reached only when neither earlier branch matched, tutorial 20 is unlocked and
                // tutorial 21 is not; the RAID tutorial then plays.
                CanvasModal.Instance.Show(null);
                TutorialPlayer.instance.Play(TutorialDatas.KIND.RAID, true, CanvasModal.Instance.Hide, null);
            }
        }
    }
}
