/*
 * Lets the player list an item on the bazaar with a chosen quantity and a unit price entered digit
 * by digit. Initialize resolves the item and currency masters, seeds the digit counters from the
 * current lowest price, and sets up icons and quantity controls. The quantity and digit buttons
 * change _sellNum or _singlePriceCounterNumArray, then call SetNums to redraw. The sell button
 * sends a weapon or an item sell request and, when the proxy completes, closes and runs the sell
 * callback.
 */
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared.Icon;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
  public class BazaarSellDialog : DialogBase
  {
    [SerializeField] private GameObject _mainGO = null;
    [SerializeField] private Scenes.Shared.Icon.ItemIcon _itemIcon = null;
    [SerializeField] private Text _itemNameText = null;
    [SerializeField] private Text _itemHaveNumText = null;
    [SerializeField] private Text _itemSellNumText = null;
    [SerializeField] private List<Text> _singlePriceCounterTextList = null;
    [SerializeField] private GameObject _sellNumAreaGO = null;
    [SerializeField] private Text _minimumText = null;
    [SerializeField] private Button _sellNumPlusButton = null;
    [SerializeField] private Button _sellNumMinusButton = null;
    [SerializeField] private Button _sellNumPlusTenButton = null;
    [SerializeField] private GameObject _sellPriceManaIconGO = null;
    [SerializeField] private GameObject _sellPriceCoinIconGO = null;
    [SerializeField] private Text _sellPriceText = null;

    private ItemMasterVO _itemMasterVO;
    private ItemMasterVO _currencyItemMasterVO;

    private int _sellNum = 1;

    protected float ITEM_ICON_SIZE = 128f;

    /// <summary>
    /// Holds one decimal digit per counter text, index 0 being the ones place; its length equals
    /// _singlePriceCounterTextList.Count.
    /// </summary>
    private int[] _singlePriceCounterNumArray = null;

    /// <summary>
    /// Rebuilds the price as the sum of digit × 10^i, e.g. [0,3,2,1,0] gives 0+30+200+1000 = 1230.
    /// </summary>
    private int singlePrice {
      get {
        int price = 0;
        for (int i = 0; i < _singlePriceCounterNumArray.Length; i++) {
          price += _singlePriceCounterNumArray[i] * (int)Mathf.Pow(10.0f, i);
        }
        return price;
      }
    }

    private Action _sellCallback;
    private Action _onClickShowLog;

    public void Initialize(string itemCode, int minimumPrice, Action sellCallback, Action onClickShowLog) {
      gameObject.SetActive(true);
      _itemMasterVO = MasterVO.Instance.ItemMasterDic[itemCode];
      _singlePriceCounterNumArray = new int[_singlePriceCounterTextList.Count];
      _minimumText.text = "<現在の最安値:" + Utils.ConvertIntegerToCommaString(minimumPrice) + ">";
      // Splits minimumPrice into digits, lowest first, stopping when either the price or the
      // counters run out. Extra high digits are dropped: with three counters, 1230 becomes
      // [0,3,2], i.e. 230. A price of 0 or less leaves every digit at 0.
      for (int i = 0; minimumPrice > 0 && i < _singlePriceCounterNumArray.Length; minimumPrice /= 10, i++) {
        _singlePriceCounterNumArray[i] = minimumPrice % 10;
      }
      _currencyItemMasterVO = MarketItemVO.GetCurrencyMaster(_itemMasterVO.code);

      _sellCallback = sellCallback;
      _onClickShowLog = onClickShowLog;
      _itemNameText.text = _itemMasterVO.name;
      _sellPriceManaIconGO.SetActive(_currencyItemMasterVO.code == MarketItemVO.BAZAAR_MANA_CODE);
      _sellPriceCoinIconGO.SetActive(!_sellPriceManaIconGO.activeSelf);
      // Kind 1 items go through the single-weapon path in OnClickSellButton, so their quantity
      // buttons are disabled and the quantity area is hidden.
      var changeButtonActive = _itemMasterVO.kind != 1;
      _sellNumPlusButton.interactable = changeButtonActive;
      _sellNumMinusButton.interactable = changeButtonActive;
      _sellNumPlusTenButton.interactable = changeButtonActive;
      if (_itemMasterVO.kind == 1) {
        _sellNumAreaGO.SetActive(false);
        Utils.NextFrameCall(() => {
          _mainGO.gameObject.Refresh();
        });
      }
      _itemIcon.Initialize(_itemMasterVO.code, ITEM_ICON_SIZE);
      _itemHaveNumText.text = _itemMasterVO.have_num_in_bazaar.ToString("N0");

      SetNums();
    }

    public void OnClickChangeQuantityButton(int num) {
      _sellNum += num;
      // Clamps to the range 1 to have_num_in_bazaar. With 8 held, 5 + 10 gives 8 and 5 − 10 gives
      // 1. The upper bound is applied last, so a stock of 0 yields 0.
      _sellNum = _sellNum >= 1 ? (_sellNum <= _itemMasterVO.have_num_in_bazaar ? _sellNum : _itemMasterVO.have_num_in_bazaar) : 1;
      SetNums();
    }

    public void OnClickUpPriceButton(int index) {
      // Adding 11 then taking mod 10 raises the digit by one, wrapping 9 to 0. The down button
      // adds 9 instead, lowering it and wrapping 0 to 9.
      _singlePriceCounterNumArray[index] = (_singlePriceCounterNumArray[index] + 11) % 10;
      SetNums();
    }

    public void OnClickDownPriceButton(int index) {
      _singlePriceCounterNumArray[index] = (_singlePriceCounterNumArray[index] + 9) % 10;
      SetNums();
    }

    private void SetNums() {
      _itemSellNumText.text = _sellNum.ToString("N0");
      for (int i = 0; i < _singlePriceCounterNumArray.Length; i++) {
        _singlePriceCounterTextList[i].text = _singlePriceCounterNumArray[i].ToString();
      }
      _sellPriceText.text = (_sellNum * singlePrice).ToString("N0");
    }

    public void OnClickSellButton() {
      // If every digit is zero, a message is shown and no request is sent.
      if (this.singlePrice == 0) {
        ShortMessage.Show("価格を設定してください");
        return;
      }
      if (_itemMasterVO.kind == 1) {
        // Takes the first owned weapon whose weapon_code matches the item's kind_code, with level
        // at most 1 and unit_id not above 0. If none matches, a message is shown and the dialog
        // closes.
        var weapon = Core.App.core.playerVO.weapons.Find((a) => a.weapon_code == _itemMasterVO.kind_code.ToString() && a.level <= 1 && ! (a.unit_id > 0));
        if (weapon == null) {
          ShortMessage.Show("出品可能な装備が存在しません");
          Close();
          return;
        }
        Core.App.proxy.bazaarProxy.SellWeapon(weapon.id, singlePrice, () => {
          ShortMessage.Show("出品しました。出品が購入所に反映されるには一定時間かかります。");
          Close();
          _sellCallback();
        });
      } else {
        Core.App.proxy.bazaarProxy.SellItem(_itemMasterVO.code, _sellNum, singlePrice, () => {
          ShortMessage.Show("出品しました。出品が購入所に反映されるには一定時間かかります。");
          Close();
          _sellCallback();
        });
      }
    }

    public void OnClickShowLogButton() {
      _onClickShowLog();
    }

    public void OnClickCancelButton() {
      Close();
    }
  }
}
