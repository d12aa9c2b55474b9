/*
 * Purchase confirmation dialog for one shop entry, which is either an item (item_code set) or a
 * unit. Initialize fills in the name, the count held, the currency held and the price, and loads
 * the currency icon asynchronously. OnClickDecideButton checks funds against the currency's master
 * have_num and calls shopProxy.Buy. Closing, the after-buy callback and the result message all run
 * only in Buy's completion callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared.Icon;
using Jalriren.SceneController;
using Jalriren.Core;
using Jalriren.VO;

namespace Scenes.Shop
{
	public class BuyItemDialog : DialogBase
	{
		[SerializeField]
		ItemIcon _itemIcon;
		[SerializeField]
		SimpleUnitIcon _unitIcon;
		[SerializeField]
		Text _itemNameText;

		[SerializeField]
		Text _haveNumText;
		[SerializeField]
		Text _currencyHaveNumText;
		[SerializeField]
		Text _currencyPayNumText;

		[SerializeField]
		RawImage _haveCurrencyIconRawImage;
		[SerializeField]
		RawImage _payCurrencyIconRawImage;

		ShopItemVO _shopItemVO;
		Action _afterBuyCallback;
		/// <summary>
		/// Item code of the currency that pays for the purchase; it is read again in
		/// OnClickDecideButton for the funds check.
		/// </summary>
		string _currencyCode;
		/// <summary>
		/// Set in Initialize when the unit is already owned; it chooses the completion message.
		/// </summary>
		bool isChangeSoul = false;
		protected float ITEM_ICON_SIZE = 128f;

        /// <summary>
        /// Tapping outside the dialog closes it without buying.
        /// </summary>
        public override Action onClickModal
        {
            get { return () => { Close(); }; }
        }

		public void Initialize(ShopItemVO shopItemVO, string currencyCode, Action afterBuyCallback)
		{
			_shopItemVO = shopItemVO;
			_currencyCode = currencyCode;
			_afterBuyCallback = afterBuyCallback;

			// A non-empty item_code shows the item icon; otherwise unit_code is used and the unit
			// icon is shown instead.
			if (!string.IsNullOrEmpty(shopItemVO.item_code))
			{
				_itemIcon.gameObject.SetActive(true);
				_unitIcon.gameObject.SetActive(false);
				ItemMasterVO buyItemMaster = MasterVO.Instance.ItemMasterDic[shopItemVO.item_code];
				_itemNameText.text = buyItemMaster.name;
                // For kind 1, the count held is the number of player weapons whose weapon_code
                // equals the item's kind_code; for example, three matching weapons show 3. Other
                // kinds show have_num. N0 adds group separators and no decimals.
                if(buyItemMaster.kind != 1)
				{
					_haveNumText.text = buyItemMaster.have_num.ToString("N0");
				}
				else
				{
                    int haveNum = App.core.playerVO.weapons.FindAll((WeaponVO a) => (a.weapon_code == buyItemMaster.kind_code)).Count;
                    _haveNumText.text = haveNum.ToString("N0");
                }
                _itemIcon.Initialize(shopItemVO.item_code, ITEM_ICON_SIZE, shopItemVO.quantity, false, false);
			}
			else
			{
				_itemIcon.gameObject.SetActive(false);
				_unitIcon.gameObject.SetActive(true);
                UnitMasterVO buyUnitMaster = MasterVO.Instance.UnitMasterDic[shopItemVO.unit_code];
                _itemNameText.text = buyUnitMaster.name;
				// True when the player already has a unit with this code; the held count then
				// shows 1, otherwise 0.
				isChangeSoul = App.core.unitVOs.Find((UnitVO a) => (a.unit_code == buyUnitMaster.code)) != null;
				_haveNumText.text = (!isChangeSoul) ? "0":"1";
				_unitIcon.Set(buyUnitMaster.code);
			}

            ItemMasterVO currencyItemMaster = MasterVO.Instance.ItemMasterDic[currencyCode];

            _currencyHaveNumText.text = currencyItemMaster.have_num.ToString("N0");
			_currencyPayNumText.text = shopItemVO.price.ToString("N0");

            // Both currency images share the one loaded texture. The this != null check uses
            // Unity's destroyed-object comparison, so a load that finishes after the dialog is
            // gone leaves the images alone.
            SceneLoader.Instance.LoadAssetBundleAsync(currencyItemMaster.asset_bundle_icon_path, delegate(UnityEngine.Object icon) {
                if (this != null)
                {
                    _haveCurrencyIconRawImage.texture = _payCurrencyIconRawImage.texture = icon as Texture;
                }
            });
		}

		public void OnClickDecideButton()
		{
            // Blocks the purchase only when the price exceeds the amount held; an equal amount is
            // allowed.
            if (_shopItemVO.price > MasterVO.Instance.ItemMasterDic[_currencyCode].have_num) 
            {
                ShortMessage.Show("所持金が足りません");
                return;
            }

			// The dialog stays open until the purchase completes.
			App.proxy.shopProxy.Buy(_shopItemVO, _currencyCode, delegate() 
            {
				Close();
                if (_afterBuyCallback != null) _afterBuyCallback();
				// When isChangeSoul is set, the message says the unit was converted into 親愛の欠片
				// rather than bought.
				ShortMessage.Show(!isChangeSoul ? "購入完了" : "親愛の欠片に変換されました");
			});
		}

		public void OnClickCancelButton()
		{
			Close();
		}
	}
}
