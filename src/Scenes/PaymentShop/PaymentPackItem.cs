/*
 * Renders one purchasable pack tile in the paid shop and forwards taps to a caller-supplied
 * action. SetData fills in the title, currency amounts, price, an optional time-left label and a
 * purchase-limit label. It also builds one child PackItem per pack_items entry under _content,
 * starts an asynchronous icon load and registers the click listener. The load subscription is kept
 * so Dispose can release it before the tile is destroyed.
 */
using System;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.PaymentShop
{
	public class PaymentPackItem : MonoBehaviour
	{
		[SerializeField]
		private GameObject _campaign;

		[SerializeField]
		private Text _titleText;

		[SerializeField]
		private Text _numText;

		[SerializeField]
		private Text _omakeNumText;

		[SerializeField]
		private Text _priceText;

		[SerializeField]
		private Text _remainingTimeText;

		[SerializeField]
		private Text _buyLimitText;

		[SerializeField]
		private GameObject _packItemPrefab;

		[SerializeField]
		private Transform _content;

		[SerializeField]
		private Image _titleFrameImage;

		[SerializeField]
		private Image _mainFrameImage;

		[SerializeField]
		private GameObject _remainingTimeCherry;

		[SerializeField]
		private GameObject _buyLimitCherry;

		[SerializeField]
		private Sprite _titleYellowFrameSprite;

		[SerializeField]
		private Sprite _mainYellowFrameSprite;

		[SerializeField]
		private RawImage _packIconImage;

		[SerializeField]
		private GameObject _otokuImage;

		private IDisposable _loadIconSubScription;

		public void SetData(PaymentShopVO paymentShopVO, Action onClick)
		{
			//キャンペーン時にパーツを変更
			if (paymentShopVO.campaign == true)
			{
				// Campaign packs swap both frames to the yellow sprites; otherwise the prefab's
				// own sprites stay.
				_titleFrameImage.sprite = _titleYellowFrameSprite;
				_mainFrameImage.sprite = _mainYellowFrameSprite;
            }
			//タイトル
			_titleText.text = paymentShopVO.name;
			//ドロップスの横の個数表示
			//おまけドロップ数
			_numText.text = "神霊石" + paymentShopVO.add_charge_point.ToString();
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
			// A default end_at means no end time. Otherwise the sale badge is shown and the time
			// left is rounded up into days, hours or minutes.
			if(paymentShopVO.end_at != default(DateTime))
			{
				//期間を表示
				_otokuImage.SetActive(true);
				var remainingTime = paymentShopVO.end_at - App.Now;
				if (remainingTime.TotalHours > 24)
				{
					// Days are floored after adding one: 30 hours gives floor(1.25 + 1) = 2 days,
					// and exactly 48 hours gives 3.
					_remainingTimeText.text = "あと" + Mathf.FloorToInt((float)remainingTime.TotalHours / 24f + 1f) + "日";
				}
				else if (remainingTime.TotalHours < 1)
				{
					// Under an hour, minutes are floored after adding one: 29.5 minutes shows 30.
					_remainingTimeText.text = "あと" + Mathf.FloorToInt((float)remainingTime.TotalMinutes + 1f) + "分";
				}
				else
				{
					// From 1 to 24 hours, hours are floored after adding one: 5.2 hours shows 6.
					_remainingTimeText.text = "あと" + Mathf.FloorToInt((float)remainingTime.TotalHours + 1f) + "時間";
				}
			}
			else
			{
				_remainingTimeText.text = string.Empty;
				_remainingTimeCherry.SetActive(false);
            }

			//購入可能数制限表示
			if (paymentShopVO.maximum_count != 0)
			{
				// A maximum_count of zero means no limit. Otherwise the remainder is shown; e.g. a
				// maximum of 3 with 1 bought shows 2.
				_buyLimitText.text = "購入可能数あと：" + (paymentShopVO.maximum_count - paymentShopVO.current_count).ToString();
			}
			else
			{
				_buyLimitText.text = string.Empty;
				_buyLimitCherry.SetActive(false);
            }

			//アイテム表示
			foreach(var item in paymentShopVO.pack_items)
			{
                // Passing false to SetParent lets each PackItem take the content's layout instead
                // of keeping its spawn position.
                var pack_item = Instantiate(_packItemPrefab).GetComponent<PackItem>();
                pack_item.SetData(item);
				pack_item.transform.SetParent(_content, false);
			}

			//パックのアイコン画像
			_loadIconSubScription = SceneLoader.Instance.LoadAssetBundleAsync(paymentShopVO.icon_path, (asset) =>
			{
				_packIconImage.texture = (Texture2D)asset;
                _packIconImage.enabled = true;
            });
			// The whole tile acts as the button, so the object needs a Button component.
			GetComponent<Button>().onClick.AddListener(() =>
			{
				onClick();
			});
		}

		public void Dispose()
		{
			// The null check and reset make a repeated Dispose skip the subscription before
			// destruction.
			if (_loadIconSubScription != null) 
			{
                _loadIconSubScription.Dispose();
                _loadIconSubScription = null;
            }
			Destroy(gameObject);
        }
	}
}
