/*
 * Displays one shop product, either an item or a unit, with its price, remaining stock and
 * currency icon, and decides whether a tap may go through. Initialize picks the item or unit
 * branch by whether item_code is set. It then runs the matching CheckDisabled overload to record a
 * blocking message and marks the row purchased when the product can no longer be bought. OnClick
 * shows the purchased or blocking message, or else calls the owner's callback.
 */
using System;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shop
{
	public class ShopListItem : MonoBehaviour
	{
		[SerializeField] private ItemIcon _itemIcon;
		[SerializeField] private SimpleUnitIcon _unitIcon;
		[SerializeField] private Text _itemname;
		[SerializeField] private Button _detailButton;
		[SerializeField] private RawImage _currencyIconRawImage;
		[SerializeField] private Text _priceText;
		[SerializeField] private Text _stockText;
		[SerializeField] private CanvasGroup _baseCanvasGroup;
		[SerializeField] private GameObject _purchasedGO;

		private Action _onClick;
		private Action _onClickDetailButton;
		private float ITEM_ICON_SIZE = 98.62f;
		/// <summary>
		/// Non-empty when the product can't be bought; OnClick shows it instead of invoking the
		/// callback.
		/// </summary>
		private string _disabledMessage;

		public void Initialize(ShopItemVO shopItemVO, string currencyCode, Action onClick, Action onClickDetailButton = null)
		{
			gameObject.SetActive(true);
			_onClick = onClick;
			_onClickDetailButton = onClickDetailButton;

			var currencyMaster = MasterVO.Instance.ItemMasterDic[currencyCode];
			// An empty item_code means the product is a unit, which is looked up by unit_code.
			if (!string.IsNullOrEmpty(shopItemVO.item_code)) {
				_itemIcon.gameObject.SetActive(true);
				_unitIcon.gameObject.SetActive(false);
				var itemMaster = MasterVO.Instance.ItemMasterDic[shopItemVO.item_code];
				_itemIcon.Initialize(shopItemVO.item_code, ITEM_ICON_SIZE, shopItemVO.quantity);
				_itemname.text = itemMaster.name;
				CheckDisabled(itemMaster);
			}
			else {
				_itemIcon.gameObject.SetActive(false);
				_unitIcon.gameObject.SetActive(true);
				var unitMaster = MasterVO.Instance.UnitMasterDic[shopItemVO.unit_code];
				_unitIcon.Set(unitMaster.code);
				_itemname.text = unitMaster.name;
				CheckDisabled(unitMaster);
			}
			_priceText.text = shopItemVO.price.ToString("N0");
			SetStockText(shopItemVO);
			// The detail button is shown only when a detail callback was passed.
			_detailButton.gameObject.SetActive(onClickDetailButton != null);
			SceneLoader.Instance.LoadAssetBundleAsync(currencyMaster.asset_bundle_icon_path, tex => {
				if(this != null) {
					// Destroyされたら何もしない.
					_currencyIconRawImage.texture = tex as Texture2D;
				}
			});
			// Runs after CheckDisabled, so the alpha set here replaces the dimming from
			// SetDisabled; the blocking message still stops taps in OnClick.
			IsPurchased(!shopItemVO.isPuchaseAvailable());
		}

		/// <summary>
		/// 在庫テキストのセット
		/// </summary>
		/// <param name="shopItemVO">Shop item vo.</param>
		public void SetStockText(ShopItemVO shopItemVO)
		{
			// A limit of 0 shows "多数" instead of a count; otherwise remaining stock is the limit
			// minus the bought count, so a limit of 5 with 2 bought shows "3".
			if (shopItemVO.limit_count == 0) {
				_stockText.text = "多数";
			}
			else {
				_stockText.text = (shopItemVO.limit_count - shopItemVO.buy_count).ToString("N0");
			}
		}

		/// <summary>
		/// 購入済みかどうかの設定
		/// </summary>
		public void IsPurchased(bool isPurchased)
		{
			_baseCanvasGroup.alpha = isPurchased ? 0.4f : 1.0f;
			_purchasedGO.SetActive(isPurchased);
		}

		private void SetDisabled(string message)
		{
			_baseCanvasGroup.alpha = 0.4f;
			_disabledMessage = message;
		}

		// MARK: - BUTTON

		/// <summary>
		/// クリック時コールバック
		/// </summary>
		public void OnClick()
		{
			// The purchased check comes first and reads the purchased marker's active state rather
			// than a stored flag.
			if (_purchasedGO.activeSelf) {
				ShortMessage.Show("購入済みです");
				return;
			}
			if (!string.IsNullOrEmpty(_disabledMessage)) {
				ShortMessage.Show(_disabledMessage);
				return ;
			}
			if (_onClick != null) {
				_onClick();
			}
		}

		/// <summary>
		/// 詳細ボタンのクリック時コールバック
		/// </summary>
		public void OnClickDetailButton()
		{
			if (_onClickDetailButton != null) {
				_onClickDetailButton();
			}
		}

		private void CheckDisabled(UnitMasterVO unitMaster)
		{
			// Reset first so that a row initialized again does not keep an older message.
			_disabledMessage = null;
			var unitVO = UnitVO.FindByCode(unitMaster.code);
			// A unit that is already at its grade limit can't be bought again.
			if (unitVO != null && unitVO.limit_grade) {
				SetDisabled("対象の魔神の親愛Lvがすでに最大のため購入できません");
				return ;
			}
		}

		private void CheckDisabled(ItemMasterVO itemMasterVO)
		{
			_disabledMessage = null;

			// Only weapons and souls can be blocked; every other kind leaves the message null.
			switch (((ItemMasterVO.ITEM_KIND)itemMasterVO.kind)) {
				case ItemMasterVO.ITEM_KIND.WEAPON: {
					// For weapons, kind_code holds the weapon master's integer key.
					var weapon = MasterVO.Instance.WeaponMasterDic[int.Parse(itemMasterVO.kind_code)];
					var requiredUnitCode = weapon.required_unit_code;
					// A required unit code of 0, or a weapon flagged isOnlyProduceItem, means no
					// owned unit is needed.
					if (requiredUnitCode == 0 || weapon.isOnlyProduceItem) {
						break;
					}
					var unitVO = UnitVO.FindByCode(requiredUnitCode.ToString());
					if (unitVO == null) {
						SetDisabled("対象の魔神が未入手のため購入できません");
					}
					break;
				}
				case ItemMasterVO.ITEM_KIND.SOUL: {
					// For souls, kind_code is the unit code; the purchase needs that unit owned
					// and not yet at its grade limit.
					var unitVO = UnitVO.FindByCode(itemMasterVO.kind_code);
					if (unitVO == null) {
						SetDisabled("対象の魔神が未入手のため購入できません");
						break;
					}
					if (unitVO.limit_grade) {
						SetDisabled("対象の魔神の親愛Lvがすでに最大のため購入できません");
					}
					break;
				}
			}
		}
	}
}
