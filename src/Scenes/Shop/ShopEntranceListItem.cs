/*
 * Fills one shop entry tile from a shop master record and passes taps on to a callback supplied by
 * its owner. Initialize shows the tile and sets the name and description text at once. It also
 * starts two asynchronous icon loads whose callbacks fill in the shop and currency images later.
 * SetCurrencyNum can be called again afterwards to refresh the held amount of the shop's currency.
 */
using System;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shop
{
	public class ShopEntranceListItem : MonoBehaviour
	{
		[SerializeField] private RawImage _shopRawImage;
		[SerializeField] private Text _shopNameText;
		[SerializeField] private Text _descriptionText;
		[SerializeField] private RawImage _currencyIconRawImage;
		[SerializeField] private Text _currencyNumText;

		private ShopMasterVO _shopMaster;
		private Action _onClick;

		/// <summary>
		/// Initialize the specified shopMaster and onClick.
		/// </summary>
		/// <param name="shopMaster">Shop master.</param>
		/// <param name="onClick">On click.</param>
		public void Initialize(ShopMasterVO shopMaster, Action onClick)
		{
			gameObject.SetActive(true);
			_shopMaster = shopMaster;
			_onClick = onClick;
			SceneLoader.Instance.LoadAssetBundleAsync(shopMaster.asset_bundle_icon_path, icon => {
				// Unity's overloaded equality makes a destroyed component compare equal to null,
				// so a load that finishes after the tile is gone changes nothing.
				if(this != null) {
					// Destroyされたら何もしない.
					_shopRawImage.texture = icon as Texture;
					_shopRawImage.gameObject.SetActive(true);
				}
			});
			SceneLoader.Instance.LoadAssetBundleAsync(shopMaster.currencyItemMaster.asset_bundle_icon_path, icon => {
				if(this != null) {
					// Destroyされたら何もしない.
					_currencyIconRawImage.texture = icon as Texture;
					// The currency icon's parent is what gets activated, so the whole currency
					// group stays hidden until its icon arrives.
					_currencyIconRawImage.transform.parent.gameObject.SetActive(true);
				}
			});
			_shopNameText.text = shopMaster.name;
			_descriptionText.text = shopMaster.description;
			SetCurrencyNum();
		}

		/// <summary>
		/// 通貨の総数を設定
		/// </summary>
		public void SetCurrencyNum() {
			// "N0" groups thousands with no decimals, so 12345 becomes "12,345" under an English
			// culture.
			_currencyNumText.text = _shopMaster.currencyItemMaster.have_num.ToString("N0");
		}

		/// <summary>
		/// クリック時コールバック
		/// </summary>
		public void OnClick()
		{
			_onClick();
		}
	}
}
