/*
 * Loads the shop scene and, once its controller is ready, starts its ShopManager with a shop code.
 * Reloading it as the return target passes code 0, which makes ShopManager show the shop entrance
 * rather than one shop.
 */
using Jalriren.Core;
using Scenes.Shop;
using UnityEngine;

namespace Jalriren.SceneController {
  public class ShopSceneController : SceneControllerBase {
    [SerializeField]
    private ShopManager _shopManager;

    public override string sceneName {
      get { return "Shop"; }
    }

    public override System.Action returnThisScene {
      get { return delegate { Load(); }; }
    }

    public override bool ableToReturnButton {
      get { return true; }
    }

    public override string headerTitle {
      get { return "ショップ"; }
    }

    public override string headerSubTitle {
      get { return "Shop"; }
    }

    public static void Load(System.Action callback = null, int shopCode = 0) {
      App.sceneLoader.LoadSceneAsync("Shop", delegate {  }, delegate(SceneControllerBase controller) {
        var shopController = controller as ShopSceneController;
        
        // Runs before the caller's callback, so the callback sees an initialized shop.
        shopController._shopManager.Initialize(shopCode);

        if (callback != null) {
          callback();
        }
      });
    }
  }
}
