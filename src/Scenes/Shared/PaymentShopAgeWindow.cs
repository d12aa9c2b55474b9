/*
 * Age-selection dialog shown before the paid shop. Choosing an age stores the age type and
 * switches from the selection group to the confirm group. Confirming saves the choice to
 * AgeVerification and opens a new buy window initialized with it. OpenPaymentShopBuyWindow skips
 * selection and uses the saved age type.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using UnityEngine;

namespace Scenes.Shared
{
	public class PaymentShopAgeWindow : DialogBase
	{
		[SerializeField]
		private CanvasGroup _selectAgeGroup;

		[SerializeField]
		private CanvasGroup _confirmGroup;

		[SerializeField]
		private GameObject _paymentShopBuyWindowPrefab;

		private int _ageType;

        //確定ボタン
		public void OnClickOpenBuyWindowButton()
		{
			// Closes this dialog first, then saves the age type before the buy window is
			// initialized with it.
			Close();
			var paymentShopBuyWindow = Instantiate(_paymentShopBuyWindowPrefab).GetComponent<PaymentShopBuyWindow>();
			AgeVerification.Instance.ageType = _ageType;
			AgeVerification.Instance.Save();
			DialogManager.Open(paymentShopBuyWindow);
			paymentShopBuyWindow.Initialize(_ageType);
		}

		//年齢の選択
		public void OnClickChildButton(int ageType)
		{
			_ageType = ageType;
			// The hidden group also stops taking input, so only the confirm buttons respond.
			_selectAgeGroup.alpha = 0f;
			_selectAgeGroup.blocksRaycasts = false;
			_confirmGroup.alpha = 1f;
			_confirmGroup.blocksRaycasts = true;
		}

		//変更ボタン
		public void OnClickCancelButton()
		{
			Close();
		}

		public void OpenPaymentShopBuyWindow()
		{
			var paymentShopBuyWindow = Instantiate(_paymentShopBuyWindowPrefab).GetComponent<PaymentShopBuyWindow>();
			DialogManager.Open(paymentShopBuyWindow);
			paymentShopBuyWindow.Initialize(AgeVerification.Instance.ageType);
			Destroy(gameObject);
		}

		protected override void Dispose()
		{
			base.Dispose();
			Destroy(gameObject);
		}
	}
}
