/*
 * Renders one currency-only tile in the paid shop: campaign badge, charge and bonus amounts,
 * price, and an icon loaded asynchronously. Taps are forwarded to the supplied action. Like the
 * pack tile, it keeps the load subscription so Dispose can release it before destroying the tile.
 */
using System;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.PaymentShop
{
	public class PaymentPowerItem : MonoBehaviour
	{
		[SerializeField]
		private GameObject _campaign;

		[SerializeField]
		private Text _numText;

        [SerializeField]
		private Text _omakeNumText;

		[SerializeField]
		private Text _priceText;

		[SerializeField]
		private RawImage _powerRawImage;

		private IDisposable _loadIconSubScription;

		public void SetData(PaymentShopVO paymentShopVO, Action onClick)
		{
			//キャンペーン
			_campaign.SetActive(paymentShopVO.campaign);
			//ドロップスの横の個数表示
			//おまけドロップ数
			_numText.text = paymentShopVO.add_charge_point.ToString();
            // A bonus of zero leaves the bonus label blank.
            if (paymentShopVO.add_free_point != 0)
            {
                _omakeNumText.text = "＋おまけ " + paymentShopVO.add_free_point.ToString();
            }
            else
            {
                _omakeNumText.text = string.Empty;
            }
			//値段
			_priceText.text = string.Format("{0:#,0}", paymentShopVO.price) + "円";

			//ドロップスの画像
			_loadIconSubScription = SceneLoader.Instance.LoadAssetBundleAsync(paymentShopVO.icon_path, (asset) =>
			{
				// The image is turned on only once the loaded asset arrives.
				_powerRawImage.enabled = true;
				_powerRawImage.texture = (Texture2D)asset;
			});
			GetComponent<Button>().onClick.AddListener(() =>
			{
				onClick();
			});
		}

		public void Dispose()
		{
			// The reset makes a repeated Dispose skip the subscription.
			if (_loadIconSubScription != null) 
			{
                _loadIconSubScription.Dispose();
                _loadIconSubScription = null;
            }
			Destroy(gameObject);
        }
	}
}
