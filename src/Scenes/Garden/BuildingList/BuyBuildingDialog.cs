/*
 * Dialog for buying a garden building with a currency item, with a quantity stepper and an option
 * to buy one and place it. Initialize works out the remaining purchase limit, and every quantity
 * change recomputes the price and button states in OnUpdateBuyNum. Disabled buttons go to handlers
 * that report which condition blocks the action.
 */
using UnityEngine.UI;
using Jalriren.VO;
using Scenes.Shared.Icon;
using Scenes.Shared;
using Scenes.Shared.BuildingList;
using UniRx;
using Jalriren.Util;
using Jalriren.Core;
using UnityEngine;
using System;
using Jalriren.SceneController;

namespace Scenes.Garden.BuildingList
{
	/// <summary>
	/// 建物のリストに表示する建物のデータです。
	/// </summary>
	public class HaveBuilidingListData : BuildingListData
	{
		public string disableText;
		public Action<string, string> onClick;
		public string gardenCode;
	}

	/// <summary>
	/// 建物の購入ダイアログのクラスです。
	/// </summary>
	public class BuyBuildingDialog : DialogBase
	{
		private GardenVO _gardenVO;
		private ItemMasterVO _itemMaster;
		private ItemMasterVO _currencyItemMaster;
		private Action _onClickBuy = null;
		private Action<string> _onClickBuyAndSet = null;

		[SerializeField]
		private BuildingIcon _buildingIcon;
		[SerializeField]
		private Text _buildingName;
		[SerializeField]
		private Text _limitText;
		[SerializeField]
		private Button _plusButton;
		[SerializeField]
		private Button _minusButton;
		[SerializeField]
		private Button _buyButton;
		[SerializeField]
		private Button _buyAndSetButton;
		[SerializeField]
		private ItemIconBase _itemIcon;
		[SerializeField]
		private Text _buyNum;
		[SerializeField]
		private Text _totalPrice;

		/// <summary>
		/// Chosen quantity, starting at 1 and bound to the quantity label.
		/// </summary>
		private ReactiveProperty<int> CurrentBuyNum;
		/// <summary>
		/// Remaining purchasable count; -1 means no limit.
		/// </summary>
		int ableToBuyNum = -1;

		/// <summary>
		/// 初期化します。
		/// </summary>
		/// <param name="itemMaster">アイテムマスターデータ</param>
		/// <param name="gardenVO">ガーデンデータ</param>
		/// <param name="onClickBuy">購入ボタンのデリゲート</param>
		/// <param name="currencyItemCode">課金アイテムコード</param>
		/// <param name="onClickBuyAndSet">セットボタンのデリゲート</param>
		public void Initialize(GardenVO gardenVO, ItemMasterVO itemMaster, Action onClickBuy, string currencyItemCode, Action<string> onClickBuyAndSet)
		{
			this._gardenVO = gardenVO;
			this._itemMaster = itemMaster;
			this._onClickBuy = onClickBuy;
			this._onClickBuyAndSet = onClickBuyAndSet;
			this._currencyItemMaster = MasterVO.Instance.ItemMasterDic[currencyItemCode];

			CurrentBuyNum = new ReactiveProperty<int>(1);

			CurrentBuyNum.SubscribeToText(_buyNum);

			// Viewを更新する。
			this._buildingIcon.SetIcon(itemMaster);
			this._itemIcon.InitializeBase(this._currencyItemMaster.code);

			this._buildingName.text = itemMaster.name;

			// A negative limit means unlimited: the limit label is hidden and ableToBuyNum stays
			// -1. Example: limit 5 with 2 owned gives 3.
			if(itemMaster.gardenObjectMaster.limit >= 0)
			{
				ableToBuyNum = itemMaster.gardenObjectMaster.limit - itemMaster.have_num;
				this._limitText.text = "/" + ableToBuyNum;
			}
			else
			{
				this._limitText.gameObject.SetActive(false);
			}

			this.OnUpdateBuyNum();
		}

		private void OnUpdateBuyNum()
		{
			// Minus stops at 1; plus stops when the count reaches the remaining limit, e.g. with 3
			// left, plus is disabled at 3.
			this._minusButton.interactable = (CurrentBuyNum.Value > 1);
			this._plusButton.interactable = (ableToBuyNum == -1 || ableToBuyNum > CurrentBuyNum.Value);

			// Price is quantity times unit price; when it exceeds the currency held, the total
			// shows in the disabled colour and buying is blocked.
			int totalPrice = CurrentBuyNum.Value * this._itemMaster.gardenObjectMaster.price;

			this._totalPrice.text = Utils.ConvertIntegerToCommaString(totalPrice);
			this._totalPrice.color = (totalPrice > this._currencyItemMaster.have_num ? Jalriren.StaticValue.UIStaticValues.DISABLE_TEXT_COLOR : Color.black);
			this._buyButton.interactable = (totalPrice <= this._currencyItemMaster.have_num);

			this.UpdateBuyAndSetButton(totalPrice);
		}

		private void UpdateBuyAndSetButton(int totalPrice)
		{
			bool isBuyCheap = (CurrentBuyNum.Value == 1);
			bool isDisplayBuyCheap = (totalPrice <= this._currencyItemMaster.have_num);
			// True when the garden's current cost plus this object's cost stays within max_cost,
			// e.g. 90 + 10 against 100 passes.
			bool isOverGardenCost = (this._gardenVO.max_cost >= this._itemMaster.gardenObjectMaster.cost + this._gardenVO.cost);

			// Buy-and-place needs a quantity of 1, enough currency, room under the kind's
			// placement limit, and the garden cost check.
			this._buyAndSetButton.interactable = isBuyCheap && isDisplayBuyCheap && this._gardenVO.NotOverSetNum(this._itemMaster.gardenObjectMaster.kind) && isOverGardenCost;
		}

		/// <summary>
		/// ＋ボタン押下時のイベントです。
		/// </summary>
		public void OnClickPlusButton()
		{
			CurrentBuyNum.Value += 1;
			this.OnUpdateBuyNum();
		}

		/// <summary>
		/// −ボタン押下時のイベントです。
		/// </summary>
		public void OnClickMinusButton()
		{
			CurrentBuyNum.Value -= 1;
			this.OnUpdateBuyNum();
		}

		/// <summary>
		/// 購入ボタン押下時のイベントです。
		/// </summary>
		public void OnClickBuy()
		{
			// The callback and Close run only after gardenProxy.Buy completes.
			App.proxy.gardenProxy.Buy(this._itemMaster.gardenObjectMaster, CurrentBuyNum.Value, () =>
			{
				if (this._onClickBuy != null) { this._onClickBuy(); }
				this.Close();
			});
		}

		/// <summary>
		/// 購入ボタン押下時(購入できない場合)のイベントです。
		/// </summary>
		public void OnClickDisableBuy()
		{
			ShortMessage.Show(this._currencyItemMaster.name + "が不足しています");
		}

		/// <summary>
		/// セットボタン押下時のイベントです。
		/// </summary>
		public void OnClickBuyAndSet()
		{
			// Sends no purchase request here; the callback receives the item code and the dialog
			// closes.
			if (this._onClickBuyAndSet != null) { this._onClickBuyAndSet(this._itemMaster.code); }
			this.Close();
		}

		/// <summary>
		/// セットボタン押下時(交換できない場合)のイベントです。
		/// </summary>
		public void OnClickDisableBuyAndSet()
		{
			// Reports the first blocking reason in order: quantity, then garden cost, then
			// placement limit, otherwise missing currency.
			if (CurrentBuyNum.Value > 1)
			{
				ShortMessage.Show("購入数が1つの時のみ可能です");
			}
			else if (this._itemMaster.gardenObjectMaster.cost + this._gardenVO.cost > this._gardenVO.max_cost)
			{
				ShortMessage.Show("コスト超過するため設置できません");
			}
			else if (!this._gardenVO.NotOverSetNum(this._itemMaster.gardenObjectMaster.kind))
			{
				ShortMessage.Show(GardenObjectMasterVO.GetKindLabel((GardenObjectMasterVO.KIND)this._itemMaster.gardenObjectMaster.kind) + "の設置上限を超過します");
			}
			else
			{
				ShortMessage.Show(this._currencyItemMaster.name + "が不足しています");
			}
		}
	}
}
