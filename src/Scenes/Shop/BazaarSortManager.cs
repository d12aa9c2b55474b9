/*
 * Keeps the sort key, sort direction and weapon-kind filter for the bazaar item overview, and
 * applies them to a list of BazaarItem. The sort key and direction are saved in SortStatus, in
 * weapon or non-weapon fields chosen by a nonzero _isWeapon. The kind filter is saved in
 * FilterStatus. The sort and filter dialogs call back into OnClickSortButton or
 * OnClickFilterButton, which store the choice, run onChangeSort, refresh the label and save.
 * GetSortedList filters first, and only when _isWeapon is 2, then sorts.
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
	public partial class BazaarSortManager : MonoBehaviour
	{
		/// <summary>
		/// Ints stored in SortStatus and used as keys of Labels.
		/// </summary>
		public enum TYPE
		{
			EXHIBIT_NUM = 1,
			HAVE_NUM = 2
		}

        /// <summary>
        /// Kind codes handed to the filter dialog in this order; the chosen code is stored as-is
        /// and later compared with the kind of a unit master.
        /// </summary>
        public static List<string> requiredKindList = new List<string>()
        {
            "02",
            "03",
            "01",
            "22",
            "11",
            "21",
            "13",
            "12",
            "23",
            "31",
            "32",
            "41",
            "42",
        };

		[SerializeField]
		Text _currentSortLabel;
		[SerializeField]
		GameObject _ascendingGO;
		[SerializeField]
		GameObject _decendingGO;
		[SerializeField]
		GameObject _bazaarSortDialogBase;
		[SerializeField]
		GameObject _bazaarFilterDialogBase;
		
		
        /// <summary>
        /// An int rather than a flag: any nonzero value selects the weapon sort fields, and only 2
        /// turns on the kind filter in GetSortedList.
        /// </summary>
        int _isWeapon;

		System.Action _onChangeSort;
		bool isOpenedSortDialog = false;
		static readonly Dictionary<int, string> Labels = new Dictionary<int, string>() {
			{ 1, "出品数" },
			{ 2, "所持数" }
		};

		/// <summary>
		/// Reads and writes the weapon or non-weapon SortStatus field depending on whether
		/// _isWeapon is nonzero.
		/// </summary>
		int currentSortType {
			get
			{
                if (_isWeapon != 0) return SavableSingleton<SortStatus>.Instance.bazaar_weapon_sort_type;
                return SavableSingleton<SortStatus>.Instance.bazaar_sort_type;
			}
			set
			{
                if (_isWeapon != 0) SavableSingleton<SortStatus>.Instance.bazaar_weapon_sort_type = value;
				else SavableSingleton<SortStatus>.Instance.bazaar_sort_type = value;
			}
		}

		bool currentSortIsAscending {
			get
			{
                if (_isWeapon != 0) return SavableSingleton<SortStatus>.Instance.bazaar_weapon_sort_is_ascending;
				return SavableSingleton<SortStatus>.Instance.bazaar_sort_is_ascending;
			}
			set
			{
                if (_isWeapon != 0) SavableSingleton<SortStatus>.Instance.bazaar_weapon_sort_is_ascending = value;
				else SavableSingleton<SortStatus>.Instance.bazaar_sort_is_ascending = value;
			}
		}

        /// <summary>
        /// Call this first, since _isWeapon decides which saved fields and whether filtering
        /// applies. The label is refreshed only after OpenSortDialog has run, while the arrow
        /// objects are refreshed every time.
        /// </summary>
        public void Initialize(int isWeapon, System.Action onChangeSort)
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
			// One toggle per TYPE, pre-checked when it matches the stored type; only a toggle
			// turning on calls OnClickSortButton.
			foreach(TYPE type in Enum.GetValues(typeof(TYPE)))
			{
				dialog.CreateToggle(Labels[(int)type], currentSortType == (int)type, new UnityAction<bool>(super => {
					if (super)
					{
						OnClickSortButton((int)type);
					}
				}));
			}
			// For any nonzero _isWeapon, also adds toggles for the WEAPONTYPE values, labelled
			// through Labels by their ints.
			if(_isWeapon != 0)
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
			StartCoroutine(dialog.FixLogoPos());
		}

		/// <summary>
		/// Opens the filter dialog with requiredKindList, and OnClickFilterButton receives the code
		/// that was picked.
		/// </summary>
		public void OpenFilterDialog()
		{
			var dialog = Instantiate(_bazaarFilterDialogBase).GetComponent<BazaarFilterDialog>();
            dialog.Initialize(requiredKindList, new UnityAction<string>(OnClickFilterButton));
			DialogManager.Open(dialog, true);
        }
		
		void OnClickSortButton(int sortType)
		{
			currentSortType = sortType;
			if(_onChangeSort != null) _onChangeSort();
			UpdateSortTypeLabel();
			SortStatus.Instance.Save();
        }

		/// <summary>
		/// Stores the picked kind in FilterStatus and runs the callback, so the next GetSortedList
		/// filters by it. FilterStatus is saved, not SortStatus.
		/// </summary>
		void OnClickFilterButton(string filterType)
        {
            FilterStatus.Instance.bazaar_weapon_kind = filterType;
            if(_onChangeSort != null) _onChangeSort();
			UpdateSortTypeLabel();
            FilterStatus.Instance.Save();
        }

		public void OnClickSwitchAscendingButton()
		{
			currentSortIsAscending = !currentSortIsAscending;
			if (_onChangeSort != null) _onChangeSort();
			UpdateAscendingImages();
			SortStatus.Instance.Save();
		}

		/// <summary>
		/// A stored 0 becomes 1 (EXHIBIT_NUM) and is written back before the Labels lookup.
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

		public List<BazaarItem> GetSortedList(List<BazaarItem> marketItemVOs)
		{
			// Filtering applies only when _isWeapon is 2 and a kind is stored; an empty or null
			// kind means no filter.
			if(_isWeapon == 2 && !string.IsNullOrEmpty(FilterStatus.Instance.bazaar_weapon_kind))
			{
				// Keeps items whose weapon's required_unit_code, used as a string key into
				// UnitMasterDic, names a unit whose kind equals the stored kind. FindAll builds a
				// new list, so the caller's list is left as it was.
				marketItemVOs = marketItemVOs.FindAll(a => 
                                                      (MasterVO.Instance.UnitMasterDic[a.itemMaster.weaponMaster.required_unit_code.ToString()]).kind == FilterStatus.Instance.bazaar_weapon_kind);
			}

			bool isAscending = currentSortIsAscending;

			// Any stored type other than the two TYPE values returns the filtered list in its
			// existing order.
			switch (currentSortType)
			{
			case (int)TYPE.EXHIBIT_NUM:

                if (isAscending)
                    marketItemVOs = marketItemVOs.OrderBy(a => a.exhibitNum).ToList();
                else
                    marketItemVOs = marketItemVOs.OrderByDescending(a => a.exhibitNum).ToList();
                break;

			// Orders by the count held, read from the item master rather than from the BazaarItem
			// itself.
			case (int)TYPE.HAVE_NUM:

                if (isAscending)
                    marketItemVOs = marketItemVOs.OrderBy(a => a.itemMaster.have_num_in_bazaar).ToList();
                else
                    marketItemVOs = marketItemVOs.OrderByDescending(a => a.itemMaster.have_num_in_bazaar).ToList();
                break;
			}

			return marketItemVOs;
		}
	}
}
