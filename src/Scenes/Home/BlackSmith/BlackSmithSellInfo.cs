/*
 * Panel under the sell list showing how many weapons are selected, how much sell currency they
 * yield and how much is held. Its buttons only forward to the callbacks set by Initialize, which
 * must run before any click.
 */
using System;

using UnityEngine;
using UnityEngine.UI;
using Jalriren.SceneController;
using Jalriren.VO;
using Jalriren.Core;

namespace Scenes.Home.BlackSmith
{
	public class BlackSmithSellInfo : MonoBehaviour
	{
		[SerializeField]
		private Text _sellNumText;
		[SerializeField]
		private Text _getCurrencyNumText;
		[SerializeField]
		private Text _haveCurrencyNumText;
		[SerializeField]
		private Button _sellButton;
		[SerializeField]
		private Button _autoSelectButton;

		private System.Action _onClickSellButton;
		private System.Action _onClickAutoSelectButton;
		private ItemMasterVO _currencyItemMaster;

		/// <summary>
		/// Looks up the currency master on first use and caches it. have_num is still read from the
		/// cached object on every SetData call.
		/// </summary>
		ItemMasterVO currencyItemMaster
		{
			get
			{
				if (_currencyItemMaster == null)
				{
					_currencyItemMaster = MasterVO.Instance.item_masters.Find(a => a.code == WeaponVO.SELL_CURRENCY_CODE);
				}
				return _currencyItemMaster;
			}
		}

		public void Initialize(System.Action onClickSellButton, System.Action onClickAutoSelectButton)
		{
			_onClickSellButton = onClickSellButton;
			_onClickAutoSelectButton = onClickAutoSelectButton;
		}

		//売却する欠片の数が一つでも変更された時に呼ぶ
		public void SetData(int sellNum, int getCoinNum)
		{
			// With zero weapons selected the sell button is disabled.
			_sellButton.interactable = sellNum == 0 ? false : true;
			_sellNumText.text = sellNum.ToString();
			// "N0" formats with group separators and no decimals, e.g. 12345 as "12,345" in an
			// English culture.
			_haveCurrencyNumText.text = currencyItemMaster.have_num.ToString("N0");
			_getCurrencyNumText.text = getCoinNum.ToString("N0");
		}

		public void OnClickSellButton()
		{
			_onClickSellButton();
		}

		public void OnClickAutoSelectButton()
		{
			_onClickAutoSelectButton();
		}

		public void OnClickSellButtonWhenInActive()
		{
			ShortMessage.Show("一つも選択されていません");
		}
	}
}
