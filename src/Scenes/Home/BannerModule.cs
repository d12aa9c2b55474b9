/*
 * Builds a sliding home-screen banner carousel with one indicator button per banner. It moves on
 * by itself every SCROLL_TIME seconds and also on swipes. Initialize rebuilds the items and
 * buttons and resets the index and timer. Scroll steps the index with wrap-around, relights the
 * indicators and tweens the list's position. OnClickBannerButton sends a banner's function code to
 * a web view, the browser, the shop, an area quest, gacha or a tower. Dispose tears down the items
 * and buttons.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Util;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren;
using System.Linq;

namespace Scenes.Home {
  public class BannerModule : MonoBehaviour {

    [SerializeField] GameObject _bannerListItemPrefab = null;
    [SerializeField] Transform _bannerListParent = null;
    [SerializeField] GameObject _paymentShopWindowPrefab = null;
    [SerializeField] Transform _buttonParent = null;
    [SerializeField] GameObject _buttonPrefab = null;
    [SerializeField] Sprite _buttonUpTexture = null;
    [SerializeField] Sprite _buttonDownTexture = null;

    /// <summary>
    /// Seconds between automatic scrolls. BANNER_WIDTH is the horizontal step per banner in
    /// anchored-position units.
    /// </summary>
    const float SCROLL_TIME = 5.0f;
    const float BANNER_WIDTH = 296.0f;

    /// <summary>
    /// Indicator buttons in banner order; the one at _currentIndex gets the "up" sprite.
    /// </summary>
    List<GameObject> _createdButtons = new List<GameObject>();

    float _sec = 0;

    int _currentIndex = 0;

    GoTween _tween = null;

    //buttonを作る
    //gameobject配列で持っておく
    public void Initialize(List<HomeBannerVO> masterVOs) {
      // An empty list hides the module. An inactive GameObject gets no Update calls, so Scroll
      // never divides by a zero child count from here.
      if (masterVOs.Count == 0) {
        gameObject.SetActive(false);
        return;
      } else {
        gameObject.SetActive(true);
      }

      CreateBannerList(masterVOs);
      CreateButtons(masterVOs);

      // One frame later, the list is shifted 20 units left. This matches the -20 in Scroll's tween
      // target, so the first banner lines up the same way later ones do.
      Utils.NextFrameCall(() => {
        _bannerListParent.GetRectTransform().anchoredPosition = new Vector2(_bannerListParent.GetRectTransform().anchoredPosition.x - 20, _bannerListParent.GetRectTransform().anchoredPosition.y);
      });
      _currentIndex = 0;
      _sec = 0;
    }

    void CreateBannerList(List<HomeBannerVO> masterVOs) {
      // Old items are removed first so that calling Initialize again does not stack duplicates.
      if (_bannerListParent.childCount >= 1) _bannerListParent.DestroyAllChild();
      foreach (var bannerVO in masterVOs) {
        var item = Instantiate(_bannerListItemPrefab).GetComponent<HomeBannerListItem>();
        item.Initialize(bannerVO, OnClickBannerButton);
        item.transform.SetParent(_bannerListParent, false);
        item.gameObject.SetActive(true);

        // Each item prefab must carry a Swipe component. A left swipe advances (toRight true) and
        // a right swipe goes back.
        var script = item.GetComponent<Jalriren.UI.Swipe>();
        script.onSwipeLeft = () => OnSwipe(true);
        script.onSwipeRight = () => OnSwipe(false);
      }
    }

    void CreateButtons(List<HomeBannerVO> bannerVOs) {
      if (_buttonParent.childCount >= 1) {
        _buttonParent.DestroyAllChild();
        _createdButtons.Clear();
      }

      foreach (var bannerVO in bannerVOs) {
        var button = Instantiate(_buttonPrefab);
        button.gameObject.SetActive(true);
        _createdButtons.Add(button);
        button.transform.SetParent(_buttonParent, false);
      }

      SetButtonLighting();
    }

    public void Update() {
      // The check runs before the increment, so a scroll fires on the first frame where the
      // accumulated time has reached 5 seconds.
      if (_sec >= SCROLL_TIME) {
        Scroll();
        _sec = 0;
      }
      _sec += Time.deltaTime;
    }

    public void OnSwipe(bool toRight) {
      Scroll(toRight);
      // A manual swipe restarts the timer, so the next automatic scroll waits a full interval.
      _sec = 0;
    }

    void Scroll(bool toRight = true) {
      var max = _bannerListParent.childCount;

      if (toRight) {
        _currentIndex++;
      } else {
        _currentIndex--;
      }
      // C# % keeps the sign of the dividend, so adding max keeps the result non-negative. With 3
      // banners, 2+1 becomes (3+3)%3=0, and 0-1 becomes (-1+3)%3=2.
      _currentIndex = (_currentIndex + max) % max;

      SetButtonLighting();

      // Target x is -index*296-20, so index 2 gives -612. The tween runs over 1 with a QuartOut
      // ease.
      GoTween _tween = (_bannerListParent as RectTransform).anchoredPositionTo(
          1, new Vector2(-_currentIndex * BANNER_WIDTH - 20, 0), GoEaseType.QuartOut);
      _tween.play();
      _tween.setOnCompleteHandler(t => {
        _tween.destroy();
        _tween = null;
      });
    }

    public void OnClickBannerButton(HomeBannerVO master) {
      // The stored int is cast to the enum, and a value matching no case does nothing.
      var function = (HomeBannerVO.FUNCTION)master.function;

      switch (function) {
        case HomeBannerVO.FUNCTION.OPEN_WEBVIEW:
          App.webView.Show(master.site_url, "お知らせ");
          break;
        case HomeBannerVO.FUNCTION.OPEN_BROWSER:
          Application.OpenURL(master.site_url);
          break;
        case HomeBannerVO.FUNCTION.GO_PAYMENT_SHOP:
          SceneLoader.Instance.globalMenu.OnClickPaymentShopButton();
          break;
        case HomeBannerVO.FUNCTION.GO_AREA:
          // The indexer throws if the banner's address is not an area code in the dictionary.
          var areaMasterVO = MasterVO.Instance.AreaMasterDic[master.address];
          if (!areaMasterVO.isOpen) {
            ShortMessage.Show("このエリアは開催期間外です");
            break;
          }
          if (areaMasterVO.questMasterVOs.Count > 0) {
            // Picks the first quest in the area whose required quests are cleared and which can be
            // entered this week.
            var enterableQuest = areaMasterVO.questMasterVOs.FirstOrDefault(a => a.isCleardRequredQuest && a.ableToEnterWeekly);
            if (enterableQuest != null) {
              var questCode = enterableQuest.code;
              WorldSceneController.LoadWithOpenQuest(questCode: questCode, isWin: false);
            } else {
              // Otherwise it gathers the required quests that lie in other areas and lists them as
              // area/quest in a dialog. If there are none, only a short message is shown.
              var requiredQuests = areaMasterVO.questMasterVOs.SelectMany(questMaster => questMaster.required_quest_codes.FindAll(questCode => MasterVO.Instance.QuestMasterDic[questCode].area_code != master.address)).ToList();
              if (requiredQuests.Count > 0) {
                var text = "以下のクエストをクリア後に解放されます。\n\n";
                requiredQuests.ForEach(a => text += "・" + MasterVO.Instance.QuestMasterDic[a].areaMaster.name + "/" + MasterVO.Instance.QuestMasterDic[a].name + "\n");
                var dialog = ConfirmDialog.Build("確認", text, confirmButtonLabel: "決定");
                DialogManager.Open(dialog);
              } else ShortMessage.Show("このエリアは現在入ることはできません");
            }
          } else {
            ShortMessage.Show("該当のクエストが存在しません");
          }
          break;
        case HomeBannerVO.FUNCTION.GO_GACHA:
          GachaSceneController.Load();
          break;
        case HomeBannerVO.FUNCTION.GO_TOWER:
          // ContainsKey is checked before indexing, so an unknown tower code shows a message
          // instead of throwing.
          if (MasterVO.Instance.TowerMasterDic.ContainsKey(master.address) && MasterVO.Instance.TowerMasterDic[master.address].IsAvailable()) {
            var towerCode = master.address;
            WorldSceneController.LoadWithOpenTower(towerCode: towerCode);
          } else {
            ShortMessage.Show("該当の塔は現在開催されていません");
          }
          break;
      }
    }

    void SetButtonLighting() {
      for (var i = 0; i < _createdButtons.Count; i++) {
        var image = _createdButtons[i].GetComponent<Image>();
        if (i == _currentIndex) image.sprite = _buttonUpTexture;
        else image.sprite = _buttonDownTexture;
      }
    }

    /// <summary>
    /// Finishes any stored tween, destroys the indicator buttons, lets each banner item dispose
    /// itself, then destroys every child of the list.
    /// </summary>
    public void Dispose() {
      if (_tween != null) {
        _tween.complete();
        _tween = null;
      }

      foreach (var button in _createdButtons) {
        Destroy(button.gameObject);
      }
      _createdButtons.Clear();

      _bannerListParent.GetComponentsInChildren<HomeBannerListItem>().ForEach(item => item.Dispose());

      foreach (Transform item in _bannerListParent) {
        Destroy(item.gameObject);
      }
    }
  }
}
