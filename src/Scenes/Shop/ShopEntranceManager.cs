/*
 * Builds and runs the shop entrance screen, which has three tabs: normal shops, event shops and a
 * bazaar. Initialize stores the entry callback, shows the normal tab and builds the entry lists
 * from shop master data, filtered by kind and by availability at a single moment. Each entry
 * reports its shop code through that callback. Tab buttons switch panels through a coroutine that
 * plays the current panel's out animation and then the new panel's in animation, and
 * _currentCoroutine blocks a second switch until it finishes. RefleshCurrencyHaveNum re-reads held
 * currency for the bazaar labels and for every created entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Jalriren;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.UI;
using Jalriren.VO;
using DG.Tweening;
using Scenes.Shop;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shop
{
	public class ShopEntranceManager : MonoBehaviour
	{
		[SerializeField] private GameObject _shopEntranceListItemBase;
		[SerializeField] private GameObject _shopEntranceListItemParentBase;
		[SerializeField] private GameObject _lineBase;
		[SerializeField] private Transform _normalShopContent;
		[SerializeField] private Transform _eventShopContent;
		[SerializeField] private Animator _normalShopAnimator;
		[SerializeField] private Animator _eventShopAnimator;
		[SerializeField] private Animator _bazaarShopAnimator;
		[SerializeField] private ShopTabButton _normalShopButton;
		[SerializeField] private ShopTabButton _eventShopButton;
		[SerializeField] private ShopTabButton _bazaarButton;
		[SerializeField] private Text _bazaarBuyItemManaText;
		[SerializeField] private Text _bazaarBuyItemCoinText;
		[SerializeField] private Text _bazaarSellItemManaText;
		[SerializeField] private Text _bazaarSellItemCoinText;

		/// <summary>
		/// Panel currently shown; Initialize must run before any tab switch, because
		/// ChangeDispShopList starts by playing this panel's out animation.
		/// </summary>
		private Animator _currentAnimator;
		private List<ShopEntranceListItem> _shopListItems = new List<ShopEntranceListItem>();
		private Action<int> _onClickListItem;
		/// <summary>
		/// Non-null while a tab transition runs; the tab click handlers ignore taps until the
		/// coroutine sets it back to null.
		/// </summary>
		private Coroutine _currentCoroutine;

		/// <summary>
		/// 初期化
		/// </summary>
		/// <param name="onClickListItem"></param>
		public void Initialize(Action<int> onClickListItem)
		{
			_onClickListItem = onClickListItem;
			_normalShopAnimator.PlayInAnimation();
			_currentAnimator = _normalShopAnimator;

			SetShopEntranceList();

			_bazaarSellItemManaText.text = _bazaarBuyItemManaText.text = MasterVO.Instance.ItemMasterDic[MarketItemVO.BAZAAR_MANA_CODE].have_num.ToString("N0");
			_bazaarSellItemCoinText.text = _bazaarBuyItemCoinText.text = MasterVO.Instance.ItemMasterDic[MarketItemVO.BAZAAR_COIN_CODE].have_num.ToString("N0");
		}

		/// <summary>
		/// ショップリストのセット
		/// </summary>
		public void SetShopEntranceList()
		{
			_shopListItems.Clear();
			foreach (Transform transform in _normalShopContent) {
				Destroy(transform.gameObject);
			}
			// Reading the time once means all three filters judge availability at the same
			// instant.
			var now = App.Now;
			// The normal list takes normal-kind shops that are not power shops; power shops go
			// below the separator line whatever their kind.
			var normalShopMasters = MasterVO.Instance.shop_masters.FindAll(a => a.kind == (int)ShopMasterVO.SHOP_KIND.NORMAL && !a.IsPowerShop() && a.IsAvailable(now));
			CreateShopEntranceList(normalShopMasters, _normalShopContent);

			// 区切り線生成
			var line = Instantiate(_lineBase);
			line.SetActive(true);
			line.transform.SetParent(_normalShopContent, false);
			var powerShopMasters = MasterVO.Instance.shop_masters.FindAll(a => a.IsPowerShop() && a.IsAvailable(now));
			CreateShopEntranceList(powerShopMasters, _normalShopContent);

			var eventShopMasters = MasterVO.Instance.shop_masters.FindAll(a => a.kind == (int)ShopMasterVO.SHOP_KIND.EVENT && a.IsAvailable(now));
			// With no available event shops the event tab button is hidden and nothing is built
			// for it.
			if (eventShopMasters.Count == 0) {
				_eventShopButton.gameObject.SetActive(false);
			} else {
				_eventShopButton.gameObject.SetActive(true);
				CreateShopEntranceList(eventShopMasters, _eventShopContent);
			}
		}

		/// <summary>
		/// Lays entries out two per row, each row a copy of the parent template that is moved under
		/// content once it holds two entries. For three masters the rows hold entries 1–2 and then
		/// 3. After the loop the last row is attached only if it holds one entry, and an empty
		/// leftover row is not attached.
		/// </summary>
		private void CreateShopEntranceList(List<ShopMasterVO> shopMasters, Transform content)
		{
			var parent = Instantiate(_shopEntranceListItemParentBase).transform;
			foreach (var vo in shopMasters) {
				var item = Instantiate(_shopEntranceListItemBase).GetComponent<ShopEntranceListItem>();
				// The foreach variable is fresh on each iteration, so each lambda reports its own
				// shop's code.
				item.Initialize(vo, () => _onClickListItem(vo.code));
				_shopListItems.Add(item);
				item.transform.SetParent(parent, false);
				if (parent.childCount >= 2) {
					parent.SetParent(content, false);
					parent = Instantiate(_shopEntranceListItemParentBase).transform;
				}
			}
			if (parent.childCount == 1) {
				parent.SetParent(content, false);
			}
		}

		/// <summary>
		/// 通貨数を更新
		/// </summary>
		public void RefleshCurrencyHaveNum()
		{
			_bazaarSellItemManaText.text = _bazaarBuyItemManaText.text = MasterVO.Instance.ItemMasterDic[MarketItemVO.BAZAAR_MANA_CODE].have_num.ToString("N0");
			_bazaarSellItemCoinText.text = _bazaarBuyItemCoinText.text = MasterVO.Instance.ItemMasterDic[MarketItemVO.BAZAAR_COIN_CODE].have_num.ToString("N0");
			// Each tile re-reads its shop's currency count, so changed holdings show up without
			// rebuilding the lists.
			foreach (var shopListItem in _shopListItems) {
				shopListItem.SetCurrencyNum();
			}
		}

		// MARK: - BUTTON

		/// <summary>
		/// 一般ショップボタン
		/// </summary>
		public void OnClickNormalShopButton()
		{
			SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
			// The select sound above plays even when the tap is then ignored because a transition
			// is running or this tab is already on.
			if (_currentCoroutine == null && !_normalShopButton.isOn) {
				_normalShopButton.SetIsOn(true);
				_eventShopButton.SetIsOn(false);
				_bazaarButton.SetIsOn(false);
				_currentCoroutine = StartCoroutine(ChangeDispShopList(_normalShopAnimator));
			}
		}

		/// <summary>
		/// イベントショップボタン
		/// </summary>
		public void OnClickEventShopButton()
		{
			// The event tab is refused with a message while the event content has no rows.
			if(_eventShopContent.childCount == 0) {
				ShortMessage.Show("イベント商店が存在しません");
				return;
			}
			SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
			if (_currentCoroutine == null && !_eventShopButton.isOn) {
				_normalShopButton.SetIsOn(false);
				_eventShopButton.SetIsOn(true);
				_bazaarButton.SetIsOn(false);
				_currentCoroutine = StartCoroutine(ChangeDispShopList(_eventShopAnimator));
			}
		}

		/// <summary>
		/// バザーボタン
		/// </summary>
		public void OnClickBazaarButton()
		{
			// The bazaar stays locked until the player's tutorial unlock check passes; the message
			// quotes the required rank from game info.
			if (!App.core.playerVO.IsUnlockTutorial(17)) {
				ShortMessage.Show("バザーはプレイヤーRANK" + App.core.gameInfoVO.market_useable_rank + "になると解放されます");
				return;
			}
			if (_currentCoroutine == null && !_bazaarButton.isOn) {
				_normalShopButton.SetIsOn(false);
				_eventShopButton.SetIsOn(false);
				_bazaarButton.SetIsOn(true);
				_currentCoroutine = StartCoroutine(ChangeDispShopList(_bazaarShopAnimator));
			}
		}

		private IEnumerator ChangeDispShopList(Animator inAnimator)
		{
			SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
			_currentAnimator.PlayOutAnimation();
			// Waits until normalizedTime on layer 0 reaches 1, that is, until the out animation
			// has played through once, before hiding the panel.
			yield return new WaitWhile(() => _currentAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1);
			_currentAnimator.gameObject.SetActive(false);
			inAnimator.gameObject.SetActive(true);
			_currentAnimator = inAnimator;
			// Both list contents are scrolled back to the top (y 0), so a revisited tab starts at
			// its first rows.
			_normalShopContent.GetRectTransform().anchoredPosition = new Vector2(_normalShopContent.GetRectTransform().anchoredPosition.x, 0);
			_eventShopContent.GetRectTransform().anchoredPosition = new Vector2(_eventShopContent.GetRectTransform().anchoredPosition.x, 0);
			inAnimator.PlayInAnimation();
			yield return new WaitWhile(() => inAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1);
			// Clearing the handle re-enables the tab buttons only after the in animation has also
			// finished.
			_currentCoroutine = null;
		}
	}
}
