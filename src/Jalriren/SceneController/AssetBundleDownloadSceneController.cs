/*
 * Runs a scene that downloads asset bundles not yet in the cache, while it cycles a background
 * picture and plays a voice for it. The static Load gathers candidate bundle names from voice
 * masters, special ability effects and manifest entries, and keeps the uncached ones. It then
 * either opens this scene, handing the list over through Initialize, or calls the pass-through
 * callback at once. Once the scene is entered, a size dialog opens and its confirm button starts
 * the download. Update then redraws progress each frame, rotates the picture every 12 seconds and
 * plays the pending voice. When every bundle has loaded, the screen becomes tappable, and a tap
 * stops sound and calls the static completion callback.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.Sound;
using Jalriren.VO;
using UniLinq;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
  public class AssetBundleDownloadSceneController : SceneControllerBase
  {
    [SerializeField]
    RawImage bgRawImage;
    [SerializeField]
    Texture[] bgTextureList;
    [SerializeField]
    RectTransform _barScale;
    [SerializeField]
    Text _progressText;
    [SerializeField]
    Button _tapScreen;
    [SerializeField]
    GameObject _progressGroupGO;
    [SerializeField]
    Text _completeText;
    /// <summary>
    /// Bundle names to download, replaced by Initialize; both the size dialog and the download read
    /// this list.
    /// </summary>
    List<string> _downloadAssetBundlePathList = new List<string>();

    // 横幅
    const int BAR_WIDTH = 736;
    /// <summary>
    /// Static because Load sets it before the scene instance exists; the tap handler added on enter
    /// calls it.
    /// </summary>
    static Action _onCompleteCallback;
    // ロードしたアセットの個数
    int _loadedCount;
    // ロードするアセットの総数
    int _maxCount;
    /// <summary>
    /// Seconds since the picture last changed; UpdateNpc resets it, and Update moves to the next
    /// picture once it passes 12.
    /// </summary>
    float _time;
    int _currentIndex;
    /// <summary>
    /// True from the start of the download until the screen is tapped; Update does nothing while it
    /// is false.
    /// </summary>
    bool _playVoice;
    /// <summary>
    /// Voice still waiting to be played for the current picture; it is cleared once played, so each
    /// picture change plays it at most once.
    /// </summary>
    VoiceMasterVO _observingVoiceMaster;

    //Scene名
    public override string sceneName
    {
      get { return SceneName.AssetBundleDownload; }
    }

    public override string bgmName
    {
      get { return bgmNone; }
    }

    protected override void Awake()
    {
      _loadedCount = 0;
      // A nonzero total keeps the division in SetProgress defined before LoadAssetBundlesAsync
      // sets the real count.
      _maxCount = 1;
      _currentIndex = 0;

      onBeforeEnter += (() =>
      {
        SceneLoader.Instance.QuitGlobalMenu(true);
      });

      onEnterComplete += (() =>
      {
        UpdateNpc(_currentIndex);
        _tapScreen.onClick.AddListener(() =>
        {
          _playVoice = false;
          SoundManager.Instance.Stop();
          _onCompleteCallback();
        });
        _progressText.text = "ダウンロードサイズを計算しています...";
        // StartDownload runs only when the size dialog is confirmed, not right away.
        OpenSizeConfirmDialog(StartDownload);
      });
    }

    protected override void Update()
    {
      if (!_playVoice) return;
      SetProgress();
      // _time grows by frame time, so without a click the picture advances after roughly 12
      // seconds.
      if (_time > 12)
      {
        UpdateNpc(_currentIndex + 1);
      }
      ObserveAndPlayVoice();
      _time += Time.deltaTime;
    }

    /// <summary>
    /// Uses one callback both for a finished download and for the case where nothing needs
    /// downloading.
    /// </summary>
    public static void Load(Action onCompleteCallback, bool isFirst = false)
    {
      Load(onCompleteCallback, onCompleteCallback, null, isFirst: isFirst);
    }

    public static void Load(Action onCompleteCallback, Action onThroughCallback, Action beforeEnterCallback = null, bool isFirst = false)
    {
      // ダウンロード対象となる、アセットバンドル名を追加
      List<string> assetBundleNameList = App.core.voiceMasterDic.Values
        .Where(a => a.kind == 14 && a.kind_value == 1)
        .Select(a => a.voice_path).ToList();

      _onCompleteCallback = onCompleteCallback;

      // キャラボイスのアセットバンドル名を追加
      List<VoiceMasterVO> characterVoiceMasterList = MasterVO.Instance.voice_masters.FindAll(a => a.kind == 14);
      var characterVoiceBundleNames = characterVoiceMasterList.Where(a => string.IsNullOrEmpty(a.label)).Select(a => a.voice_path);
      assetBundleNameList.AddRange(characterVoiceBundleNames);

      // Every bundle in the manifest; it is searched below by substring for BGM, character chip
      // and face scene paths.
      string[] allAssetBundles = AssetBundleManager.AssetBundleManifest.GetAllAssetBundles();

      List<string> effectAssetBundleNames = MasterVO.Instance.active_ability_masters.Where(a => a.special && !string.IsNullOrEmpty(a.effect)).Select(a => a.effect_path).ToList();
      assetBundleNameList.AddRange(effectAssetBundleNames);

      assetBundleNameList.AddRange(allAssetBundles.Where(a => a.Contains(AssetBundlePaths.bgm_path)));
      assetBundleNameList.AddRange(allAssetBundles.Where(a => a.Contains(AssetBundlePaths.char_chip_path)));
      assetBundleNameList.AddRange(allAssetBundles.Where(a => a.Contains(AssetBundlePaths.face_scene_path)));

      // 更新必要なものを取得
      List<string> downloadAssetBundlePathList = new List<string>();
      foreach (string assetBundleName in assetBundleNameList)
      {
        // The manifest and the cache are queried with the lowercased name, while the original name
        // is kept for the download list.
        string checkName = assetBundleName.ToLower();
        Hash128 hash = AssetBundleManager.AssetBundleManifest.GetAssetBundleHash(checkName);
        // Only bundles whose manifest hash is not already cached are kept; if every candidate is
        // cached, the scene is skipped.
        if (!Caching.IsVersionCached(checkName, hash))
        {
          downloadAssetBundlePathList.Add(assetBundleName);
        }
      }

      // 該当アセットがあれば、演出シーンへ飛ばす
      if (downloadAssetBundlePathList.Count > 0)
      {
        // In the load callback, the optional beforeEnterCallback runs first, and then the list is
        // handed to the new scene through Initialize.
        SceneLoader.Instance.LoadSceneAsync(SceneName.AssetBundleDownload, (c) =>
        {
          if(beforeEnterCallback != null)
            beforeEnterCallback();
          (c as AssetBundleDownloadSceneController).Initialize(downloadAssetBundlePathList);
        });
      }
      else
      {
        onThroughCallback();
      }
    }

    public void Initialize(List<String> downloadAssetBundlePathList)
    {
      _downloadAssetBundlePathList = downloadAssetBundlePathList;
    }

    public void UpdateNpc(int index)
    {
      // The index wraps both ways: with four textures, 4 becomes 0 and -1 becomes 3. Indices 0 to
      // 3 each pick a fixed NPC id for PickVoice, and setting _time to 0 restarts the rotation
      // timer.
      _currentIndex = index;

      // 足りなければ帳尻をあわせる
      if (_currentIndex < 0) _currentIndex = bgTextureList.Count() - 1;
      else if (_currentIndex >= bgTextureList.Count()) _currentIndex = 0;

      // 絵柄を変える
      bgRawImage.texture = bgTextureList[_currentIndex];

      string npcId = string.Empty;
      if (_currentIndex == 0)
      {
        npcId = 26.ToString();
      }
      else if (_currentIndex == 1)
      {
        npcId = 24.ToString();
      }
      else if (_currentIndex == 2)
      {
        npcId = 25.ToString();
      }
      else if (_currentIndex == 3)
      {
        npcId = 23.ToString();
      }

      _observingVoiceMaster = VoiceMasterVO.PickVoice(14, 1, npcId);

      // 今の表示をキャンセル
      _time = 0;
    }

    private void ObserveAndPlayVoice()
    {
      // Polled every frame by Update. The voice plays only when its bundle's asset is already in
      // the scene loader's asset map, which fills as downloads finish.
      if (!_playVoice)
        return;

      if (_observingVoiceMaster == null)
        return;

      if (SceneLoader.Instance.assetBundleNameToAssetMap.ContainsKey(_observingVoiceMaster.voice_path))
      {
        VoiceData data = ((GameObject)SceneLoader.Instance.assetBundleNameToAssetMap[_observingVoiceMaster.voice_path]).GetComponent<VoiceData>();
        SoundManager.Instance.PlayVoice(data);
        _observingVoiceMaster = null;
      }
    }

    void OpenSizeConfirmDialog(Action onClose)
    {
      // The size arrives in bytes and is shown in megabytes, so 5,242,880 bytes gives 5.00MB. The
      // dialog's confirm action is onClose.
      AssetBundleSizer.LoadDownloadSize(_downloadAssetBundlePathList, sizeB =>
      {
        string message = $"{sizeB / 1024f / 1024f:F2}MBの更新データがあります。\nダウンロードを開始します。";
        var dialog = ConfirmDialog.Build("確認", message, onClose, "開始する");
        DialogManager.Open(dialog);
      });
    }

    // 読み込みを開始
    void StartDownload()
    {
      // Setting this first lets Update draw progress and play voices while the bundles load.
      _playVoice = true;
      LoadAssetBundlesAsync(_downloadAssetBundlePathList, () =>
      {
        // Making the button interactable is also what switches SetProgress over to the completion
        // text.
        _tapScreen.interactable = true;
      });
    }

    void SetProgress()
    {
      // 進捗を計算
      float v = (float)_loadedCount / (float)_maxCount;

      // ゲージ幅を変える
      if (_tapScreen.IsInteractable())
      {
        _progressGroupGO.SetActive(false);
        _completeText.gameObject.SetActive(true);
      }
      else
      {
        _progressGroupGO.SetActive(true);
        _completeText.gameObject.SetActive(false);
        _progressText.text = "ダウンロード中..." + (v * 100f).ToString("0.0") + "%";
      }
      _barScale.sizeDelta = new Vector2(v * BAR_WIDTH, _barScale.sizeDelta.y);
    }

    public void OnClickRight()
    {
      UpdateNpc(_currentIndex + 1);
    }

    public void OnClickLeft()
    {
      UpdateNpc(_currentIndex - 1);
    }

    /// <summary>
    /// Load asset bundles asynchronously.
    /// </summary>
    /// <param name="names">Names.</param>
    /// <param name="OnAllAssetLoadEnd">On all asset load end.</param>
    private void LoadAssetBundlesAsync(List<string> names, Action OnAllAssetLoadEnd)
    {
      //ロードアセット名を設定
      _maxCount = names.Count;
      // Loaded non-SE bundle names whose map entries are dropped at the next cleanup point.
      List<string> loadedAssetNames = new List<string>();
      if (names.Count > 0)
      {
        _loadedCount = 0;
        for (int i = 0; i < names.Count; i++)
        {
          // Copied per iteration so that each callback sees its own bundle name.
          var loadName = names[i];

          //指定された名前のアセットバンドルを非同期でロードする。
          SceneLoader.Instance.LoadAssetBundleAsync(loadName, (UnityEngine.Object asset) =>
          {
            // Completion is decided by this count alone, not by which bundle finished.
            _loadedCount++;

            // バンドル毎にUnloadすると依存する他の方のAssetが取得できなくなる
            if (!loadName.Contains(AssetBundlePaths.se_path))
            {
              loadedAssetNames.Add(loadName);
            }

            //全アセットがロードされたら
            if (_loadedCount == names.Count)
            {
              // After the last load, the completion action runs and then every requested bundle is
              // unloaded.
              OnAllAssetLoadEnd();
              foreach (var name in names)
              {
                AssetBundleManager.UnloadAssetBundle(name);
              }
            }
            // True at counts 4, 9, 14 and so on. The recorded names are removed from the shared
            // asset map and unused assets are freed, so ObserveAndPlayVoice no longer finds those
            // entries.
            if (_loadedCount % 5 == 4)
            {
              foreach (var n in loadedAssetNames)
              {
                if (SceneLoader.Instance.assetBundleNameToAssetMap.ContainsKey(n))
                {
                  SceneLoader.Instance.assetBundleNameToAssetMap.Remove(n);
                }
              }
              loadedAssetNames.Clear();
              Resources.UnloadUnusedAssets();
            }
          });
        }
      }
      else
      {
        // With nothing to load, progress is set to 1 of 1, so SetProgress shows 100%, and
        // completion is signalled at once.
        _loadedCount = 1;
        _maxCount = 1;
        OnAllAssetLoadEnd();
      }
    }
  }
}
