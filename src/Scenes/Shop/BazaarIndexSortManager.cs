/*
 * Keeps the sort key and sort direction for a bazaar listing and applies them to a list of
 * MarketItemVO. Both values live in the saved SortStatus singleton, in separate weapon and
 * non-weapon fields chosen by the flag given to Initialize. OpenSortDialog builds one toggle per
 * sort type. Picking a toggle or flipping the direction stores the new value, runs the
 * onChangeSort callback, refreshes the label or arrow objects, and saves SortStatus. The caller is
 * then expected to call GetSortedList again to get the new order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Jalriren.SceneController;
using Jalriren.Core;
using Jalriren.VO;
using UniLinq;

namespace Scenes.Shop
{
	public partial class BazaarIndexSortManager : MonoBehaviour
	{
		/// <summary>
		/// These int values are what SortStatus stores and what Labels is keyed by, so renumbering
		/// one means changing the other and the saved data.
		/// </summary>
		public enum TYPE
		{
			COUNT = 1,
			SINGLE_PRICE = 2,
			PRICE = 3,
			SELLDATE = 4
		}

		[SerializeField]
		Text _currentSortLabel;
		[SerializeField]
		GameObject _ascendingGO;
		[SerializeField]
		GameObject _decendingGO;
		[SerializeField]
		GameObject _bazaarSortDialogBase;

		bool _isWeapon;

		System.Action _onChangeSort;
		bool isOpenedSortDialog = false;
		/// <summary>
		/// Display names keyed by the TYPE ints; both the dialog toggles and the current-sort label
		/// read from here.
		/// </summary>
		static readonly Dictionary<int, string> Labels = new Dictionary<int, string>() {
			{ 1, "個数" },
			{ 2, "単価" },
			{ 3, "価格" },
			{ 4, "出品日時" }
        };

		/// <summary>
		/// Reads and writes whichever SortStatus field matches _isWeapon, so the weapon and
		/// non-weapon listings each remember their own sort type.
		/// </summary>
		int currentSortType {
			get
			{
				if (_isWeapon) return SavableSingleton<SortStatus>.Instance.bazaar_weapon_index_sort_type;
				return SavableSingleton<SortStatus>.Instance.bazaar_index_sort_type;
			}
			set
			{
				if (_isWeapon) SavableSingleton<SortStatus>.Instance.bazaar_weapon_index_sort_type = value;
				else SavableSingleton<SortStatus>.Instance.bazaar_index_sort_type = value;
			}
		}

		/// <summary>
		/// Same split as currentSortType, applied to the direction; true means ascending.
		/// </summary>
		bool currentSortIsAscending {
			get
			{
				if (_isWeapon) return SavableSingleton<SortStatus>.Instance.bazaar_weapon_index_sort_is_ascending;
				return SavableSingleton<SortStatus>.Instance.bazaar_index_sort_is_ascending;
			}
			set
			{
				if (_isWeapon) SavableSingleton<SortStatus>.Instance.bazaar_weapon_index_sort_is_ascending = value;
				else SavableSingleton<SortStatus>.Instance.bazaar_index_sort_is_ascending = value;
			}
		}

		/// <summary>
		/// Call this first, because _isWeapon decides which saved fields every other member
		/// touches. The label is refreshed here only once OpenSortDialog has set
		/// isOpenedSortDialog, while the arrow objects are refreshed every time.
		/// </summary>
		public void Initialize(bool isWeapon, System.Action onChangeSort)
		{
			_isWeapon = isWeapon;
			_onChangeSort = onChangeSort;
			if (isOpenedSortDialog) UpdateSortTypeLabel();
			UpdateAscendingImages();
		}

		public void OpenSortDialog()
		{
			isOpenedSortDialog = true;
			var dialog = Instantiate(_bazaarSortDialogBase).GetComponent<BazaarSortDialog>();
			DialogManager.Open(dialog, true);
			// Adds one toggle per TYPE, pre-checked when it matches the stored type. The callback
			// acts only when a toggle turns on, so the toggle that turns off in the same change
			// triggers nothing.
			foreach(TYPE type in Enum.GetValues(typeof(TYPE)))
			{
				dialog.CreateToggle(Labels[(int)type], currentSortType == (int)type, new UnityAction<bool>(super => {
					if (super)
					{
						OnClickSortButton((int)type);
					}
				}));
			}
			// In weapon mode, also adds a toggle for each WEAPONTYPE value, labelled through
			// Labels by that value's int.
			if(_isWeapon)
			{
                foreach (WEAPONTYPE type in Enum.GetValues(typeof(WEAPONTYPE)))
                {
                    dialog.CreateToggle(Labels[(int)type], currentSortType == (int)type, new UnityAction<bool>(super => {
                        if (super)
                        {
                            OnClickSortButton((int)type);
                        }
                    }));
                }
            }
			// Runs on this manager's coroutine runner, after every toggle has been created.
			StartCoroutine(dialog.FixLogoPos());
        }
		
		/// <summary>
		/// Stores the type before invoking the callback, so a GetSortedList call made from inside
		/// the callback already sees the new key; saving comes last.
		/// </summary>
		void OnClickSortButton(int sortType)
		{
			currentSortType = sortType;
			if(_onChangeSort != null) _onChangeSort();
			UpdateSortTypeLabel();
			SortStatus.Instance.Save();
        }

		/// <summary>
		/// Flips the stored direction, then follows the same callback, refresh and save order as a
		/// sort-type change.
		/// </summary>
		public void OnClickSwitchAscendingButton()
		{
			currentSortIsAscending = !currentSortIsAscending;
			if (_onChangeSort != null) _onChangeSort();
			UpdateAscendingImages();
			SortStatus.Instance.Save();
		}

		/// <summary>
		/// A stored 0 is treated as 1 (COUNT) and written back, so Labels is never looked up with
		/// 0; for example, a stored 0 shows 個数.
		/// </summary>
		void UpdateSortTypeLabel()
		{
			var sortType = currentSortType;
			if (sortType == 0)
			{
				sortType = 1;
				currentSortType = sortType;
			}
			_currentSortLabel.text = Labels[currentSortType];
		}

		void UpdateAscendingImages()
		{
			var ascending = currentSortIsAscending;
			_ascendingGO.SetActive(ascending);
			_decendingGO.SetActive(!ascending);
        }

        /// <summary>
        /// Returns a new list for each of the four TYPE values; any other stored type, such as 0,
        /// returns the input list unchanged.
        /// </summary>
        public List<MarketItemVO> GetSortedList(List<MarketItemVO> marketItemVOs)
        {
            bool isAscending = currentSortIsAscending;

            switch (currentSortType)
            {
                case (int)TYPE.COUNT:

                    if (isAscending)
                        marketItemVOs = marketItemVOs.OrderBy(a => a.count).ToList();
                    else
                        marketItemVOs = marketItemVOs.OrderByDescending(a => a.count).ToList();
                    break;

                // SINGLE_PRICE orders by price, while PRICE (below) orders by totalPrice.
                case (int)TYPE.SINGLE_PRICE:

                    if (isAscending)
                        marketItemVOs = marketItemVOs.OrderBy(a => a.price).ToList();
                    else
                        marketItemVOs = marketItemVOs.OrderByDescending(a => a.price).ToList();
                    break;

                case (int)TYPE.PRICE:

                    if (isAscending)
                        marketItemVOs = marketItemVOs.OrderBy(a => a.totalPrice).ToList();
                    else
                        marketItemVOs = marketItemVOs.OrderByDescending(a => a.totalPrice).ToList();
                    break;

                // Orders by listing time, so ascending puts the oldest listing first.
                case (int)TYPE.SELLDATE:
                    if (isAscending)
                        marketItemVOs = marketItemVOs.OrderBy(a => a.display_at).ToList();
                    else
                        marketItemVOs = marketItemVOs.OrderByDescending(a => a.display_at).ToList();
                    break;
            }

            return marketItemVOs;
        }
	}
}
