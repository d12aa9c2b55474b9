/*
 * Drives scene transitions for the app's UI. LoadSceneAsync asks the current scene controller to
 * quit, and when its onQuitComplete fires, the cached assets are unloaded and the Unity scene
 * loads in a coroutine. The new controller is then found by scene name, the listed asset bundles
 * load, and the controller is entered either under the menu camera or behind a blackout. Each
 * scene that is left gets a return entry in returnActionDic, and the global menu's return button
 * runs the entry with the highest index. Bundles can also be requested on demand into a
 * name-to-asset cache, with loads throttled and tracked so CancelLoadingAsset can stop them.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using System.Linq;
using System.Collections.Generic;
using Jalriren.SceneController;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using Jalriren.Core.AssetBundle;
using Jalriren.Util;

namespace Jalriren.Core
{
    public class SceneLoader : MonoBehaviour
    {
        private static SceneLoader _instance;
        /// <summary>
        /// Resolved lazily by a deep search under App.Instance and cached in _instance, so later
        /// reads skip the search. Unity's overloaded == makes a destroyed instance compare equal to
        /// null, so it is looked up again after destruction.
        /// </summary>
        public static SceneLoader Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = App.Instance.FindDeep("SceneLoader", true).GetComponent<SceneLoader>();
                }
                return _instance;
            }
        }

        /// <summary>
        /// Set to Initialize in Awake and replaced with the active scene's name only after each
        /// load finishes in LoadNewSceneOperation. Scene controllers are looked up by this name.
        /// </summary>
        public string currentSceneName { get; private set; }

        /// <summary>
        /// Holds the name of the last scene left, recorded when its quit completes. Dummy and
        /// SoloBattle are never recorded, so after passing through them this still names the scene
        /// before.
        /// </summary>
        public string preSceneName { get; private set; }

        //Entryの判定が入る前のイベントで弾く
        public static bool CanClickReturn()
        {
            // The result is true only when the loader exists, its global menu object is active,
            // and at least one return action has been recorded.
            if(Instance == null)
            {
                return false;
            }
            
            if(Instance.globalMenu == null || !Instance.globalMenu.gameObject.activeSelf)
            { 
                return false;
            }
            return Instance.returnActionDic.Count > 0;
        }
        
        private Camera _menuCamera;
        private Camera menuCamera
        {
            get
            {
                // Like the other lazy lookups here, the ?? assignment searches only while the
                // backing field is null and then caches the component. Because ?? checks the real
                // reference rather than Unity's overloaded null, a destroyed cached object is kept
                // and not searched for again.
                return _menuCamera ?? (_menuCamera = this.FindDeep("MenuCamera", true).GetComponent<Camera>());
            }
        }

        private HTTPConnectionModal _httpConnectionModal;
        private HTTPConnectionModal httpConnectionModal
        {
            get
            {
                return _httpConnectionModal ?? (_httpConnectionModal = this.FindDeep("HTTPConnectionModal", true).GetComponent<HTTPConnectionModal>());
            }
        }

        public bool httpConnectionModalIsActive
        {
            get
            {
                // Reading this resolves the modal first, then reports whether the modal's own
                // object is active.
                return httpConnectionModal.gameObject.activeSelf;
            }
        }

        private Canvas _mainCanvas;
        private Canvas mainCanvas
        {
            get
            {
                return _mainCanvas ?? (_mainCanvas = this.FindDeep("MainCanvas", true).GetComponent<Canvas>());
            }
        }

        private GameObject _mainContentGO;
        private GameObject mainContentGO
        {
            get
            {
                // Searched under the main canvas, so reading it also resolves mainCanvas.
                // Main-type controllers are reparented here, and scene controllers are searched
                // for here first.
                return _mainContentGO ?? (_mainContentGO = mainCanvas.FindDeep("MainContent", true));
            }
        }
        private GameObject _globalMenuGO;
        public GameObject globalMenuGO
        {
            get
            {
                return _globalMenuGO ?? (_globalMenuGO = mainCanvas.FindDeep("GlobalMenu", true));
            }
        }
        private GlobalMenu _globalMenu;
        public GlobalMenu globalMenu {
            get {
                return _globalMenu ?? (_globalMenu = globalMenuGO.GetComponent<GlobalMenu>());
            }
        }

        /// <summary>
        /// Public field with no lazy lookup, unlike the members around it. SetTapEffectEnable does
        /// nothing while it is null.
        /// </summary>
        public  TapEffectParent tapEffectParent;

        private Canvas _overlayCanvas;
        public Canvas overlayCanvas
        {
            get
            {
                return _overlayCanvas ?? (_overlayCanvas = transform.FindDeep("OverlayCanvas", true).GetComponent<Canvas>());
            }
        }

        private BlackOutInLayer _blackOutInLayer;
        public BlackOutInLayer blackOutInLayer
        {
            get
            {
                return _blackOutInLayer ?? (_blackOutInLayer = this.FindDeep("BlackOutInLayer", true).GetComponent<BlackOutInLayer>());
            }
        }

        private GameObject _cutInLayerGO;
        public GameObject cutInLayerGO
        {
            get
            {
                return _cutInLayerGO ?? (_cutInLayerGO = this.FindDeep("CutInLayer", true));
            }
        }


        /// <summary>
        /// Not cached here: each read goes through globalMenu and resolves it first.
        /// </summary>
        public ChatWindow chatWindow
        {
            get
            {
                return globalMenu.chatWindow;
            }
        }

        private BattleLoadTipsControl _battleloadtipscontrol;

        public BattleLoadTipsControl battleloadtipscontrol
        {
            get
            {
                return _battleloadtipscontrol ?? (_battleloadtipscontrol = this.FindDeep("BattleLoadTips", true).GetComponent<BattleLoadTipsControl>());
            }
        }

        /// <summary>
        /// Set by the return-button handler just before it runs a return action. The transition
        /// that action starts then skips recording the scene being left, so going back does not
        /// push a new entry. LoadSceneAsync resets the flag to false.
        /// </summary>
        private bool isClickReturn = false;

        /// <summary>
        /// Pairs a scene's return callback with an order index. The entry with the highest index is
        /// the one the return button runs.
        /// </summary>
        private class ReturnAction
        {
            public int index;
            public Action action;
            public ReturnAction(int index, Action action)
            {
                this.index = index;
                this.action = action;
            }
        }
        
        /// <summary>
        /// Keyed by the name of the controller that was left. Before a new entry is added, the
        /// entries for both the target scene and the scene being left are removed, so each name
        /// appears at most once.
        /// </summary>
        private Dictionary<string, ReturnAction> returnActionDic = new Dictionary<string, ReturnAction>();
        /// <summary>
        /// Bundle names queued to load after the next scene loads. Duplicates are removed in
        /// LoadListedAssetBundlesAsync.
        /// </summary>
        public List<string> loadAssetBundleNameList = new List<string>();
        /// <summary>
        /// Cache of loaded assets by bundle name, filled by AssetDownloader. DisposeCachedAsset
        /// unloads these bundles and clears the cache on every scene quit and on ReleaseMemory.
        /// </summary>
        public Dictionary<string, UnityEngine.Object> assetBundleNameToAssetMap = new Dictionary<string, UnityEngine.Object>();

        private  void Awake()
        {
            // This matches the special name checked in LoadSceneAsync and LoadNewSceneOperation,
            // so the first transition shows no modal and destroys no previous controller.
            currentSceneName = "Initialize";

            // The handler only logs the active scene's name each time a scene finishes loading.
            SceneManager.sceneLoaded += ( scene, loadSceneMode)=> 
            {
                Utils.Log("Scene '" + SceneManager.GetActiveScene().name + "' was loaded.",Utils.LogLevel.INFO);
            };
        }

        /// <summary>
        /// オーバーレイキャンバスのカメラを、引数の値に設定
        /// 引数が指定されていない場合は、メニューカメラを設定
        /// </summary>
        public void SetOverlayCanvasCamera(Camera camera = null)
        {
            if (camera != null)
            {
                overlayCanvas.worldCamera = camera;               
            }
            else
            {
                overlayCanvas.worldCamera = menuCamera;
            }
            // The chosen camera's object is activated here, so passing an inactive camera turns it
            // on.
            overlayCanvas.worldCamera.gameObject.SetActive(true);
        }

        public SceneControllerBase GetCurrentController()
        {
            // Goes through Instance rather than this, so the result reflects the singleton's
            // current scene even if called on another component.
            return Instance.GetCurrentControllerBySceneName(Instance.currentSceneName);
        }

        public void SetMainCanvasActive(bool isActive)
        {
            // Uses the backing field directly, so mainCanvas must have been read at least once
            // before this is called.
            _mainCanvas.enabled = isActive;
        }

        /// <summary>
        /// Searches MainContent first, then a root object named Canvas, and finally falls back to
        /// the first SceneControllerBase in the scene. When an object is found by name, the
        /// controller on it or on one of its children is returned.
        /// </summary>
        private SceneControllerBase GetCurrentControllerBySceneName(string sceneName)
        {
            GameObject controller = mainContentGO.FindDeep(sceneName, true);
            if (controller == null)
            {
                GameObject parentObj = GameObject.Find("/Canvas");
                if(parentObj != null)
                {
                    controller = parentObj.FindDeep(sceneName, true);
                }
            }
            return controller == null? FindObjectOfType<SceneControllerBase>() : controller.GetComponentInChildren<SceneControllerBase>();
            
        }

        private void SetMainContentChild(SceneControllerBase controller)
        {
            if (controller != null)
            {
                // Only Main controllers are moved under MainContent. The false argument keeps
                // their local position, rotation and scale instead of their world placement.
                if (controller.displayType == SceneControllerBase.DisplayType.Main)
                {
                    controller.gameObject.transform.SetParent(mainContentGO.transform, false);
                }
            }
        }

        private void InitRootCanvasGroup(SceneControllerBase newController)
        {
            if (newController.displayType == SceneControllerBase.DisplayType.Main)
            {
                // Main controllers start with their root canvas group fully transparent; Battle
                // controllers keep their alpha.
                newController.rootCanvasGroup.alpha = 0f;
            }
        }

        public void ShowHTTPConnectionModal(AppLoader.MODAL_TYPE modalType = AppLoader.MODAL_TYPE.NORMAL)
        {
            // TIPS passes the current tips record and NORMAL passes none, both with true as the
            // second argument. CLEAR_IMAGE passes none with false.
            switch(modalType)
            {
                case AppLoader.MODAL_TYPE.TIPS:

                    Jalriren.VO.TipsMasterVO tipsMasterVO;
                    string currentDownloadImagePath = App.core.tips.downloadImagePath;
                    if(currentDownloadImagePath != string.Empty  && Instance.assetBundleNameToAssetMap.Keys.Contains(App.core.tips.downloadImagePath))
                    {
                        tipsMasterVO = App.core.tips.GetCurrentTips();
                    }
                    else
                    {
                        tipsMasterVO = App.core.tips.GetCurrentTips();
                    }
                    httpConnectionModal.Show(tipsMasterVO, true);
                    break;

                case AppLoader.MODAL_TYPE.NORMAL:

                    httpConnectionModal.Show(null, true);
                    break;

                case AppLoader.MODAL_TYPE.CLEAR_IMAGE:

                    httpConnectionModal.Show(null, false);
                    break;
            }
        }

        public void HideHTTPConnectionModal(bool wait = false)
        {
            httpConnectionModal.Hide(wait);
        }

        /// <summary>
        /// Starts a transition that finishes asynchronously. This call only shows the modal,
        /// records the return action and asks the current controller to quit; loading continues
        /// from that controller's quit-complete callback.
        /// </summary>
        public void LoadSceneAsync(string newSceneName, Action<SceneControllerBase> assetBundleLoadCallback, Action<SceneControllerBase> beforeEnterCallback)
        {
            // The menu camera is turned on for every call, including the early returns below.
            menuCamera.enabled = true;
            menuCamera.gameObject.SetActive(true);

            if(newSceneName != "SoloBattle")//SoloBattlePvPの判断不要　すべてのステージにステートがいる,SoloBattleSceneのコントローラーはバトル後に消えるのでNG
            {
                Instance.SetOverlayCanvasCamera();
            }
            
            if (newSceneName == "Initialize")
            {
                //Quitも呼ばない
                return;
            }
            // Requesting the current scene again, except from TapStart, does not reload it. In
            // World a given beforeEnterCallback runs on the existing controller; otherwise all
            // open screens are closed.
            if (currentSceneName != "TapStart" && newSceneName == currentSceneName)
            {
                if(currentSceneName == "World" && beforeEnterCallback != null)
                {
                    beforeEnterCallback(GetCurrentControllerBySceneName("World"));
                }
                else
                {
                    ScreenManager.CloseAllScreen();
                }
                return;
            }
            // Leaving Initialize shows no modal. Transitions to or from Dummy, or while the battle
            // tips panel is active, get the plain modal; all others get the tips modal.
            if (currentSceneName != "Initialize")
            {
                if (currentSceneName == "Dummy" || newSceneName == "Dummy" || battleloadtipscontrol.gameObject.activeSelf)
                {
                    ShowHTTPConnectionModal();
                }
                else
                {
                    ShowHTTPConnectionModal(AppLoader.MODAL_TYPE.TIPS);
                }
            }
            // The controller being left is dereferenced below without a null check, so a
            // controller must exist for the current scene name.
            SceneControllerBase currentController = GetCurrentControllerBySceneName(currentSceneName);
            Action returnAction = null;
            if (!isClickReturn)
            {
                returnAction = currentController.returnThisScene;
            }
            
            // Dropping the target's entry keeps a scene from returning to itself. For example,
            // after going from A to B, loading A again removes A's entry and records B in its
            // place.
            if (returnActionDic.Keys.Contains(newSceneName))
            {
                returnActionDic.Remove(newSceneName);
            }
            
            if (returnActionDic.Keys.Contains(currentController.name))
            {
                returnActionDic.Remove(currentController.name);
            }
            
            if (returnAction != null)
            {
                if (returnActionDic.Keys.Contains(currentController.name))
                {
                    int tmpIndex = returnActionDic[currentController.name].index;
                    returnActionDic
                        .Where(a => a.Value.index > tmpIndex)
                        .ForEach((entry) =>
                        {
                            entry.Value.index--;
                        });
                    returnActionDic[currentController.name].index = returnActionDic.Count;

                }
                else
                {
                    // New entries go on top. With two entries recorded, the next gets index 3 and
                    // becomes the one the return button runs.
                    var retu = new ReturnAction(returnActionDic.Count + 1, returnAction);
                    returnActionDic.Add(currentController.name, retu);
                }
            }
            
            isClickReturn = false;
            
            // Continuing the transition waits for the controller's own quit to finish.
            // OnCompleteQuitCurrentScene later removes this handler through ClearCallbacks.
            currentController.onQuitComplete += () =>
            {
                OnCompleteQuitCurrentScene(newSceneName, currentController, assetBundleLoadCallback, beforeEnterCallback);
            };
            currentController.Quit();
        }

        private void OnCompleteQuitCurrentScene(string newSceneName, SceneControllerBase currentController, Action<SceneControllerBase> assetBundleLoadCallback, Action<SceneControllerBase> beforeEnterCallback)
        {
            if (currentSceneName != "Dummy" && currentSceneName != "SoloBattle")
            {
                preSceneName = currentSceneName;
            }
            // The old controller is hidden here; it is destroyed only after the new scene has
            // loaded.
            currentController.gameObject.SetActive(false);

            // All cached bundle assets are released on every transition, so anything the next
            // scene needs must be requested again.
            DisposeCachedAsset();

            // Leaving a Main scene only runs a managed GC. Leaving a Battle scene first covers the
            // screen with an immediate blackout, then also unloads unused Unity assets.
            switch (currentController.displayType)
            {
                case SceneControllerBase.DisplayType.Main:
                    System.GC.Collect();
                    break;
                case SceneControllerBase.DisplayType.Battle:
                    blackOutInLayer.gameObject.SetActive(true);
                    blackOutInLayer.BlackOutNowait();
                    var time = Time.realtimeSinceStartup;
                    Debug.unityLogger.Log("SceneLoader", "GC.Collect:" + (Time.realtimeSinceStartup - time));
                    System.GC.Collect();
                    Resources.UnloadUnusedAssets();
                    break;
                default:
                    Debug.unityLogger.LogError("Error", "out of range, unknown SceneControllerBase.DisplayType");
                    break;

            }

            // LoadNewScene only starts the coroutine, which runs up to its first yield on the
            // scene load. So ClearCallbacks runs here before the new scene is entered.
            LoadNewScene(newSceneName, assetBundleLoadCallback, beforeEnterCallback);
            currentController.ClearCallbacks();
        }

        private void LoadNewScene(string newSceneName, Action<SceneControllerBase> assetBundleLoadCallback, Action<SceneControllerBase> beforeEnterCallback)
        {
            // Runs once the new scene is active and before the listed bundles load. It resets the
            // return button, updates the tutorial button and queues the next tips image so it
            // loads with the scene's bundles. Because this lambda is always passed, the listed
            // bundles are loaded even when the caller gave no assetBundleLoadCallback.
            IEnumerator enumerator = this.LoadNewSceneOperation(newSceneName, (newController) =>
            {
                if (assetBundleLoadCallback != null)
                {
                    assetBundleLoadCallback(newController);
                }
                // Passing null rebuilds the return button from returnActionDic and the new
                // controller, unless a screen is open.
                SetOnClickReturnButtonAction(null);
                globalMenu.UpdateTutorialButtonActive(currentSceneName);
                string imagePath = App.core.tips.NextDownloadImagePath();
                if(imagePath != string.Empty)
                {
                    loadAssetBundleNameList.Add(imagePath);
                }
                chatWindow.Close();
            }, (newController) =>
            {
                // Entering Garden discards all recorded return actions.
                if (currentSceneName == "Garden")
                {
                    returnActionDic.Clear();
                }
                
                
                // The header is hidden for Garden, TapStart, Initialize, PlayerCreate and
                // AssetBundleDownload, and shown for every other scene.
                bool headerEnable = true;
                headerEnable = headerEnable && currentSceneName != "Garden";
                headerEnable = headerEnable && currentSceneName != "TapStart";
                headerEnable = headerEnable && currentSceneName != "Initialize";
                headerEnable = headerEnable && currentSceneName != "PlayerCreate";
                headerEnable = headerEnable && currentSceneName != "AssetBundleDownload";
                globalMenu.headerGO.SetActive(headerEnable);
                
                if (beforeEnterCallback != null)
                {
                    beforeEnterCallback(newController);
                }

                // Main scenes enter at once under the menu camera, hiding the modal only if the
                // controller asks. Battle scenes turn the menu camera off and enter, with the
                // modal hidden, only after the blackout finishes.
                switch (newController.displayType)
                {
                    case SceneControllerBase.DisplayType.Main:
                        menuCamera.gameObject.SetActive(true);
                        SetMainContentChild(newController);
                        if(newController.isHideWhenSceneLoaded)
                        {
                            HideHTTPConnectionModal();
                        }
                        newController.Enter();
                        break;
                    case SceneControllerBase.DisplayType.Battle:
                        menuCamera.gameObject.SetActive(false);
                        blackOutInLayer.BlackOut(() =>
                        {
                            HideHTTPConnectionModal();
                            newController.Enter();
                        });
                        break;
                }
            });

            StartCoroutine(enumerator);
        }

        private IEnumerator LoadNewSceneOperation(string sceneName, Action<SceneControllerBase> assetBundleLoadCallback, Action<SceneControllerBase> callback)
        {
            var async = SceneManager.LoadSceneAsync(sceneName);
            yield return async;

            // This lookup still uses the old currentSceneName. A previous controller that survived
            // the load is destroyed unless it is named like the new scene.
            SceneControllerBase currentScene = GetCurrentControllerBySceneName(currentSceneName);

            if (currentSceneName != "Initialize" && currentScene != null && currentScene.name != sceneName )
            {
                Destroy(currentScene.gameObject);
            }

            // currentSceneName changes only here, after the load completes, so code running during
            // the load still sees the old scene.
            currentSceneName = SceneManager.GetActiveScene().name;
            SceneControllerBase newController = GetCurrentControllerBySceneName(currentSceneName);
            // newController is used without a null check, so the loaded scene must contain a
            // SceneControllerBase.
            InitRootCanvasGroup(newController);

            newController.gameObject.SetActive(true);

            if (assetBundleLoadCallback != null)
            {
                assetBundleLoadCallback(newController);
                // Waiting on the nested coroutine keeps the enter callback from running until
                // every listed bundle is cached and the modal has been hidden.
                yield return StartCoroutine(LoadListedAssetBundlesAsync());
            }


            if (callback != null)
            {
                callback(newController);
            }

        }

        /// <summary>
        /// Omitted callbacks are passed as null, but the queued bundle list is still loaded after
        /// the scene loads.
        /// </summary>
        public void LoadSceneAsync(string newSceneName, Action<SceneControllerBase> beforeEnterCallback)
        {
            this.LoadSceneAsync(newSceneName, null, beforeEnterCallback);
        }

        public void LoadSceneAsync(string newSceneName)
        {
            this.LoadSceneAsync(newSceneName, null, null);
        }

        /// <summary>
        /// Only toggles the header object; QuitGlobalMenu hides it.
        /// </summary>
        public void EnterGrobalMenu(bool noTime = false)
        {
            globalMenu.headerGO.SetActive(true);
        }

        public void QuitGlobalMenu(bool noTime = false)
        {
            globalMenu.headerGO.SetActive(false);
        }
        
        /// <summary>
        /// Returns the cached asset for the name, or null when it is missing or not a T, since the
        /// as-cast yields null on a type mismatch.
        /// </summary>
        public T FindAsset<T>(string a_name) where T : UnityEngine.Object
        {
            UnityEngine.Object asset;
            assetBundleNameToAssetMap.TryGetValue(a_name, out asset);
            return (asset != null) ? asset as T : default(T);
        }
        

        private IEnumerator LoadListedAssetBundlesAsync()
        {
            // Distinct keeps the first occurrence of each name, and the deduplicated list is
            // written back to the field.
            loadAssetBundleNameList = loadAssetBundleNameList.Distinct().ToList();

            // DivideAssetNameList splits the names into groups, and each group loads fully before
            // the next one starts.
            List<List<string>> assetNames = AssetDownloader.DivideAssetNameList(loadAssetBundleNameList);
            foreach (var names in assetNames)
            {
                yield return AssetDownloader.LoadAssetBundlesAsyncInternal(names, assetBundleNameToAssetMap);
            }

            // The modal is hidden once all groups have loaded, even when the list was empty.
            Instance.HideHTTPConnectionModal();
        }

        /// <summary>
        /// Calls OnAllAssetLoadEnd once, after the number of completion callbacks reaches
        /// names.Count, or immediately with an empty dictionary when names is empty. Duplicate
        /// names are counted each time but stored once: [a, a, b] finishes after three callbacks
        /// with two entries. Names already cached complete synchronously and add null to the
        /// returned list. Disposing the returned subscriptions stops the waiting, so the final
        /// callback then never fires.
        /// </summary>
        public List<IDisposable> LoadAssetBundlesAsync(List<string> names, System.Action<Dictionary<string, UnityEngine.Object>> OnAllAssetLoadEnd)
        {

            Dictionary<string, UnityEngine.Object> loadedAsset = new Dictionary<string, UnityEngine.Object>();
            List<IDisposable> subscriptions = new List<IDisposable>();
            if (names.Count > 0)
            {
                int loadedCount = 0;
                for (int i = 0; i < names.Count; i++)
                {
                    string loadName = names[i];
                    var subscription = LoadAssetBundleAsync(loadName, (asset) =>
                    {
                        if (!loadedAsset.Keys.Contains(loadName))
                        {
                            loadedAsset.Add(loadName, asset);
                        }
                        loadedCount++;
                        if (loadedCount == names.Count)
                        {
                            OnAllAssetLoadEnd(loadedAsset);
                        }
                    });
                    subscriptions.Add(subscription);
                }
            }
            else
            {
                OnAllAssetLoadEnd(loadedAsset);
            }

            return subscriptions;
        }

        /// <summary>
        /// A cached name calls OnLoadEnd immediately and returns null. Otherwise a load coroutine
        /// starts unless the bundle manager is already downloading that name. A per-frame check on
        /// this transform then waits until the name appears in the cache and calls OnLoadEnd once.
        /// </summary>
        public IDisposable LoadAssetBundleAsync(string name, Action<UnityEngine.Object> OnLoadEnd)
        {
            IDisposable loadWaitSubscrption = null;
            if (assetBundleNameToAssetMap.ContainsKey(name))
            {
                if (OnLoadEnd != null)
                {
                    OnLoadEnd(assetBundleNameToAssetMap[name]);
                }
            }
            else
            {
                if (!AssetBundleManager.IsDownloading(name))
                {
                    var enumerator = this.WaitAndLoadBundleAsync(name);
                    StartCoroutine(enumerator);
                    if (!_currentLoadWaitIEnumerator.Keys.Contains(name))
                    {
                        _currentLoadWaitIEnumerator.Add(name, enumerator);
                    }
                }

                // Take(1) ends the stream after the first frame in which the name is cached. The
                // handler then disposes the subscription and drops it from the tracking map.
                loadWaitSubscrption = this.transform.UpdateAsObservable().Where((_) => { return Instance.assetBundleNameToAssetMap.ContainsKey(name); }).Take(1).Subscribe((_) =>
                {
                    if (OnLoadEnd != null)
                    {
                        OnLoadEnd(assetBundleNameToAssetMap[name]);
                    }
                    loadWaitSubscrption.Dispose();
                    loadWaitSubscrption = null;
                    if (_currentLoadingSubscription.Keys.Contains(name))
                    {
                        _currentLoadingSubscription.Remove(name);
                    }
                });
                if (!_currentLoadingSubscription.Keys.Contains(name))
                {
                    _currentLoadingSubscription.Add(name, loadWaitSubscrption);
                }
            }

            return loadWaitSubscrption;
        }

        private IEnumerator WaitAndLoadBundleAsync(string name)
        {
            List<string> list = new List<string>();
            list.Add(name);
            // The loop passes once at most MAX_PARALLEL_LOAD_NUM names are in progress, so with
            // the value 1, up to two loads run together.
            while (_currentWaitLoadEndNames.Count > MAX_PARALLEL_LOAD_NUM)
            {
                yield return null;
            }
            // Checked again after waiting, because another load may have cached or started this
            // name in the meantime.
            if (assetBundleNameToAssetMap.Keys.Contains(name) || AssetBundleManager.IsDownloading(name))
            {
                yield break;
            }
            _currentWaitLoadEndNames.Add(name);

            yield return AssetDownloader.LoadAssetBundlesAsyncInternal(list, assetBundleNameToAssetMap);

            // Bookkeeping is removed only after the load returns. A coroutine stopped by
            // CancelLoadingAsset never reaches this point, which is why that method clears the
            // collections itself.
            if (_currentWaitLoadEndNames.Contains(name))
            {
                _currentWaitLoadEndNames.Remove(name);
            }
            if(_currentLoadWaitIEnumerator.Keys.Contains(name))
            {
                _currentLoadWaitIEnumerator.Remove(name);
            }
        }
        /// <summary>
        /// Disposes the waiting subscriptions, stops the tracked load coroutines and empties all
        /// three tracking collections. Assets already in the cache are kept.
        /// </summary>
        public void CancelLoadingAsset()
        {
            _currentWaitLoadEndNames.Clear();
            _currentLoadingSubscription.ForEach((sub)=>sub.Value.Dispose());
            _currentLoadingSubscription.Clear();
            _currentLoadWaitIEnumerator.ForEach(enu => StopCoroutine(enu.Value));
            _currentLoadWaitIEnumerator.Clear();
            
        }
        /// <summary>
        /// Threshold compared with the size of _currentWaitLoadEndNames in WaitAndLoadBundleAsync.
        /// </summary>
        private int MAX_PARALLEL_LOAD_NUM = 1;
        /// <summary>
        /// Names whose load is running in WaitAndLoadBundleAsync; its size gates new loads.
        /// </summary>
        List<string> _currentWaitLoadEndNames = new List<string>();
        /// <summary>
        /// The first waiting subscription for each name, disposed by CancelLoadingAsset.
        /// </summary>
        Dictionary<string, IDisposable> _currentLoadingSubscription = new Dictionary<string, IDisposable>();

        /// <summary>
        /// The load coroutine for each name, stopped by CancelLoadingAsset.
        /// </summary>
        Dictionary<string, IEnumerator> _currentLoadWaitIEnumerator = new Dictionary<string, IEnumerator>();

        public void PlayCurrentSceneBgm()
        {
            GetCurrentControllerBySceneName(currentSceneName).PlayBGM();
        }

        /// <summary>
        /// An explicit action, or any open screen, takes priority and is passed through as it is,
        /// null included. Otherwise the button is wired when the current controller allows
        /// returning or a return entry exists; with neither, the button is cleared.
        /// </summary>
        public void SetOnClickReturnButtonAction(Action screenBackAction)
        {
            if(screenBackAction != null || ScreenManager.isOpenAnyScreen)
            {
                globalMenu.SetOnClickReturnButton(screenBackAction);
            }
            else
            {
                var root = GetCurrentControllerBySceneName(currentSceneName);
                if ((root != null && root.ableToReturnButton) || returnActionDic.Count > 0)
                {
                    // The order is captured now, so later changes to returnActionDic do not affect
                    // this handler until the button is set again.
                    var returnActions = returnActionDic.Values.OrderByDescending((returnAction) => returnAction.index).ToList();
                    globalMenu.SetOnClickReturnButton(() =>
                    {
                        // Flagging the click makes the transition this action starts skip
                        // recording the current scene.
                        isClickReturn = true;
                        if (returnActions.Count > 0)
                        {
                            returnActions[0].action();
                        }
                        else
                        {
                            // Falls back to the default scene when the controller allows returning
                            // but no entry has been recorded.
                            App.LoadDefaultScene(false);
                        }
                    });
                }
                else
                {
                    globalMenu.SetOnClickReturnButton(null);
                }
            }
        }

        public void SetTapEffectEnable(bool enable)
        {
            if(tapEffectParent != null)
            {
                tapEffectParent.enableEffect = enable;
            }
        }

        /// <summary>
        /// Pending loads are cancelled before the cache is unloaded, so no disposed waiter fires
        /// for a removed asset. Unity then unloads assets that are no longer referenced.
        /// </summary>
        public void ReleaseMemory()
        {
            CancelLoadingAsset();
            DisposeCachedAsset();
            Resources.UnloadUnusedAssets();
        }

        private void DisposeCachedAsset()
        {
            // Unloads every cached bundle through AssetBundleManager, then empties both the
            // pending name list and the cache.
            foreach (string name in assetBundleNameToAssetMap.Keys)
            {
                Debug.Log(name + " is UnLoaded");
                AssetBundleManager.UnloadAssetBundle(name);
            }
            loadAssetBundleNameList.Clear();
            assetBundleNameToAssetMap.Clear();
            
        }

        // BackボタンからのCloseに伴う遷移、及びボタン等からの呼び出しで使用する
        public void InvokeOnClickReturnButton()
        {
            globalMenu.InvokeOnClickReturnButton();
        }
    }

}
