/*
 * Shows a confirmation dialog for withdrawing one of the player's bazaar listings. Initialize
 * activates the dialog, stores the listing and a callback, and fills in the icon, name, stock,
 * unit and total price, currency icons and listing-time label. The decide button asks the bazaar
 * proxy to cancel the listing. Only when that request reports back does the dialog close and run
 * the stored callback.
 */
using Jalriren.SceneController;
using Jalriren.VO;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
  public class BazaarCancelDialog : DialogBase
  {
    [SerializeField] private Scenes.Shared.Icon.ItemIcon _itemIcon = null;
    [SerializeField] private Text _itemNameText = null;
    [SerializeField] private Text _itemHaveNumText = null;
    [SerializeField] private GameObject _singlePriceManaIconGO = null;
    [SerializeField] private GameObject _singlePriceCoinIconGO = null;
    [SerializeField] private Text _singlePriceText = null;
    [SerializeField] private GameObject _priceManaIconGO = null;
    [SerializeField] private GameObject _priceCoinIconGO = null;
    [SerializeField] private Text _priceText = null;
    [SerializeField] private Text _createdAtText = null;

    private MarketItemVO _marketItem = null;
    private Action _cancelCallback = null;

    public void Initialize(MarketItemVO marketItem, Action cancelCallback)
    {
      gameObject.SetActive(true);
      _marketItem = marketItem;
      _cancelCallback = cancelCallback;

      var itemMaster = MasterVO.Instance.ItemMasterDic[marketItem.item_code];
      _itemIcon.Initialize(marketItem.item_code, 128, marketItem.count);
      _itemNameText.text = itemMaster.name;
      _itemHaveNumText.text = itemMaster.have_num_in_bazaar.ToString("N0");
      _singlePriceText.text = marketItem.price.ToString("N0");
      _priceText.text = marketItem.totalPrice.ToString("N0");
      // The mana icon is set first and the other three icon toggles read its activeSelf, so this
      // line must stay before them. Each price row shows either mana or coin, never both.
      _singlePriceManaIconGO.SetActive(marketItem.currencyMaster.code == MarketItemVO.BAZAAR_MANA_CODE);
      _priceManaIconGO.SetActive(_singlePriceManaIconGO.activeSelf);
      _singlePriceCoinIconGO.SetActive(!_singlePriceManaIconGO.activeSelf);
      _priceCoinIconGO.SetActive(!_singlePriceManaIconGO.activeSelf);

      // CompareTo <= 0 means display_at is at or before Core.App.Now. A listing whose display time
      // has arrived shows its formatted timestamp; a future one shows the pending label instead.
      _createdAtText.text = _marketItem.display_at.CompareTo(Core.App.Now) <= 0 ? "出品日時 " + _marketItem.display_at.ToString("yyyy/MM/dd HH:mm") : "出品準備中";
    }

    public void OnClickDecideButton()
    {
      // Close and _cancelCallback run only inside the completion callback, so the dialog stays
      // open until the proxy invokes it.
      Core.App.proxy.bazaarProxy.Cancel(_marketItem, () => {
        Close();
        _cancelCallback();
      });
    }

    public void OnClickCancelButton()
    {
      Close();
    }

    public BazaarCancelDialog() : base() { }
  }
}
