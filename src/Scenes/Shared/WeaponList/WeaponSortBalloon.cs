/*
 * A weapon list's sort and filter popup, whose choices live in the shared SortStatus and
 * FilterStatus singletons rather than in this component. Initialize must run first: it stores the
 * two callbacks, syncs the header label and the icons, and wires one listener to each toggle under
 * the buttons parent. Each click writes the new choice to the singleton, runs the change callback,
 * refreshes the matching visuals and saves. GetSortedList reads that same state to order a weapon
 * list and optionally keep only favorites, so it matches whatever the popup last saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.VO;

namespace Scenes.Shared.WeaponList
{
	public class WeaponSortBalloon : MonoBehaviour
	{
		[SerializeField]
		private GameObject _windowGO;
		[SerializeField]
		private Transform _sortTypeButtonsParent;
		[SerializeField]
		private Text _currentSortLabel;
		[SerializeField]
		private GameObject _ascendingGO;
		[SerializeField]
		private GameObject _decendingGO;
		[SerializeField]
		private Image _bookMarkImage;

		/// <summary>
		/// Values run from 1 to 22 with no gaps, matching the case labels in GetSortedList and the
		/// one-based position of each toggle under the buttons parent; within this class only ID is
		/// referenced by name.
		/// </summary>
		public enum TYPE
		{
			ID = 1,
			RARITY,
			LEVEL,
			HP,
			MP,
			ATK,
			M_ATK,
			DEF,
			M_DEF,
			MIND,
			AGI,
			DOUBLE_RATIO,
			CRT_RATIO,
			COUNTER_RATIO,
			PHYSIC_REGIST,
			FIRE_REGIST,
			WATER_REGIST,
			WIND_REGIST,
			HOLY_REGIST,
			DARK_REGIST,
			POISON_REGIST,
			STUN_REGIST,
		}

		/// <summary>
		/// Both callbacks may be null; every call site checks before invoking.
		/// </summary>
		private Action _beforeShow = null;
		private Action _onChangeSort = null;

		/// <summary>
		/// Visibility is read from the window object's own active flag, so there is no separate
		/// field to keep in sync.
		/// </summary>
		public bool isShowWindow { get { return _windowGO.activeSelf; } }

		public void Initialize(Action onChangeSort, Action beforeShow)
		{
			_onChangeSort = onChangeSort;
			_beforeShow = beforeShow;
			// This runs before the loop because UpdateSortTypeLabel rewrites a stored 0 to ID, so
			// selectingType below sees 1 and the first toggle starts on.
			UpdateSortTypeLabel();
			UpdateAscendingImages();
			UpdateFavoriteImage();


			// Counting from 1 ties each child's sibling order to a sort type, for example the
			// third child to 3, LEVEL; reordering children in the hierarchy changes what each
			// button sorts by.
			int type = 1;
			int selectingType = SortStatus.Instance.weapon_sort_type;
			foreach (Transform child in _sortTypeButtonsParent)
			{
				// The loop variable type is declared outside the loop, so a lambda capturing it
				// directly would see its final value; this per-iteration copy gives each listener
				// its own number.
				int cacheSortType = type;
				// isOn is set before the listener is added, so the initial state does not trigger
				// OnClickSortButton or the sound.
				var toggle = child.GetComponent<Toggle>();

				// 初期状態切り替え
				toggle.isOn = selectingType == cacheSortType;

				// 選択時イベント
				toggle.onValueChanged.AddListener((bool isOn) => 
					{
						// 選択 Toggled On のタイミングで発火される
						if (isOn)
						{
							// Only the toggle turning on applies its sort type.
							OnClickSortButton(cacheSortType);
						}
						// The select sound plays for both on and off changes.
						SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
					});
				type++;
			}
		}

		public void Show()
		{
			// The hook runs on every call, even when the window is already open.
			if (_beforeShow != null)
			{
				_beforeShow();
			}

			if ( ! isShowWindow)
			{
				_windowGO.SetActive(true);
			}
		}

		public void Hide()
		{
			if (isShowWindow)
			{
				_windowGO.SetActive(false);
			}
		}

		private void OnClickSortButton(int sortType)
		{
			// Changes while the window is hidden are not applied or saved.
			if ( ! isShowWindow)
			{
				return;
			}
			// The new type is stored before the callback so anything it reads from SortStatus
			// already sees the new value; saving comes last, after the label update.
			SortStatus.Instance.weapon_sort_type = sortType;
			if (_onChangeSort != null) 
			{
				_onChangeSort();
			}
			UpdateSortTypeLabel();

			SortStatus.Instance.Save();
		}

		public void OnClickSwitchAscendingButton()
		{
			// Flipping the flag affects every sort type, including ID.
			SortStatus.Instance.weapon_sort_is_ascending = !SortStatus.Instance.weapon_sort_is_ascending;

			if (_onChangeSort != null) 
			{
				_onChangeSort();
			}

			UpdateAscendingImages();

			SortStatus.Instance.Save();
		}

		public void OnClickBookMarkButton()
		{
			// The favorites flag belongs to FilterStatus, so it is saved there, apart from the
			// sort settings.
			FilterStatus.Instance.weapon_favorite = !FilterStatus.Instance.weapon_favorite;

			if (_onChangeSort != null) 
			{
				_onChangeSort();
			}

			UpdateFavoriteImage();

			FilterStatus.Instance.Save();
		}

		private void UpdateSortTypeLabel()
		{

			var type = SortStatus.Instance.weapon_sort_type;
			// A stored 0 counts as unset; it becomes ID and is written back to the singleton here,
			// but it is only persisted by a later Save.
			if (type == 0)
			{
				type = SortStatus.Instance.weapon_sort_type = (int)TYPE.ID;
			}
			// Type 1 maps to child index 0, so the stored type must lie within the toggle count.
			var toggle = _sortTypeButtonsParent.GetChild(type - 1);
			if (toggle != null)
			{
				// The header copies the text of the selected toggle's Label, so it always reads
				// the same as the button.
				var label = toggle.FindDeep("Label", true).GetComponent<Text>().text;
				_currentSortLabel.text = label;
			}
		}

		private void UpdateAscendingImages()
		{
			var isAscending = SortStatus.Instance.weapon_sort_is_ascending;
			_ascendingGO.SetActive(isAscending);
			_decendingGO.SetActive(!isAscending);
		}

		private void UpdateFavoriteImage()
		{
			var isSortFavorite = FilterStatus.Instance.weapon_favorite;
			if (isSortFavorite)
			{
				_bookMarkImage.color = Color.white;
			}
			else
			{
				// A value of 131/255, about 0.51 per channel, greys out the bookmark while the
				// favorites filter is off.
				_bookMarkImage.color = new Color(131/255f, 131/255f, 131/255f);
			}
		}

		/// <summary>
		/// A new list is built with ToList, so the caller's list keeps its order. A type outside 1
		/// to 22 matches no case and leaves the order unchanged.
		/// </summary>
		public List<WeaponVO> GetSortedList(List<WeaponVO> weaponVOs)
		{
			var isAscending = SortStatus.Instance.weapon_sort_is_ascending;
			switch (SortStatus.Instance.weapon_sort_type)
			{
			case 1:
				if (isAscending)
				{
					weaponVOs = weaponVOs.OrderBy(a => a.id).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.id).ToList();
				}
				break;
			case 2:
				if (isAscending)
				{
					// For rarity and level, ties break by weapon_code ascending in both
					// directions; for example, two rarity-3 weapons with codes 10 and 12 always
					// list 10 first.
					weaponVOs = weaponVOs.OrderBy(a => a.master.rarity).ThenBy(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.master.rarity).ThenBy(a => a.weapon_code).ToList();
				}
				break;
			case 3:
				if (isAscending)
				{
					weaponVOs = weaponVOs.OrderBy(a => a.level).ThenBy(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.level).ThenBy(a => a.weapon_code).ToList();
				}
				break;
			case 4:
				if (isAscending)
				{
					// From case 4 on, ties break by weapon_code descending whatever the main
					// direction, so among equal HP values code 12 comes before 10.
					weaponVOs = weaponVOs.OrderBy(a => a.statusVO.hp).ThenByDescending(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.statusVO.hp).ThenByDescending(a => a.weapon_code).ToList();
				}
				break;
			case 5:
				if (isAscending)
				{
					weaponVOs = weaponVOs.OrderBy(a => a.statusVO.mp).ThenByDescending(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.statusVO.mp).ThenByDescending(a => a.weapon_code).ToList();
				}
				break;
			case 6:
				if (isAscending)
				{
					weaponVOs = weaponVOs.OrderBy(a => a.statusVO.physical_offence).ThenByDescending(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.statusVO.physical_offence).ThenByDescending(a => a.weapon_code).ToList();
				}
				break;
			case 7:
				if (isAscending)
				{
					weaponVOs = weaponVOs.OrderBy(a => a.statusVO.magical_offence).ThenByDescending(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.statusVO.magical_offence).ThenByDescending(a => a.weapon_code).ToList();
				}
				break;
			case 8:
				if (isAscending)
				{
					weaponVOs = weaponVOs.OrderBy(a => a.statusVO.physical_defence).ThenByDescending(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.statusVO.physical_defence).ThenByDescending(a => a.weapon_code).ToList();
				}
				break;
			case 9:
				if (isAscending)
				{
					weaponVOs = weaponVOs.OrderBy(a => a.statusVO.magical_defence).ThenByDescending(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.statusVO.magical_defence).ThenByDescending(a => a.weapon_code).ToList();
				}
				break;
			case 10:
				if (isAscending)
				{
					weaponVOs = weaponVOs.OrderBy(a => a.statusVO.mind).ThenByDescending(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.statusVO.mind).ThenByDescending(a => a.weapon_code).ToList();
				}
				break;
			case 11:
				if (isAscending)
				{
					weaponVOs = weaponVOs.OrderBy(a => a.statusVO.agility).ThenByDescending(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.statusVO.agility).ThenByDescending(a => a.weapon_code).ToList();
				}
				break;
			case 12:
				if (isAscending)
				{
					weaponVOs = weaponVOs.OrderBy(a => a.statusVO.double_ratio).ThenByDescending(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.statusVO.double_ratio).ThenByDescending(a => a.weapon_code).ToList();
				}
				break;
			case 13:
				if (isAscending)
				{
					weaponVOs = weaponVOs.OrderBy(a => a.statusVO.critical_ratio).ThenByDescending(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.statusVO.critical_ratio).ThenByDescending(a => a.weapon_code).ToList();
				}
				break;
			case 14:
				if (isAscending)
				{
					weaponVOs = weaponVOs.OrderBy(a => a.statusVO.counter_ratio).ThenByDescending(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.statusVO.counter_ratio).ThenByDescending(a => a.weapon_code).ToList();
				}
				break;
			case 15:
				if (isAscending)
				{
					// Cases 15 to 20 follow the enum order PHYSIC through DARK and read
					// resistance_attr1, 10, 11, 12, 20 and 21 in turn.
					weaponVOs = weaponVOs.OrderBy(a => a.statusVO.resistance_attr1).ThenByDescending(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.statusVO.resistance_attr1).ThenByDescending(a => a.weapon_code).ToList();
				}
				break;
			case 16:
				if (isAscending)
				{
					weaponVOs = weaponVOs.OrderBy(a => a.statusVO.resistance_attr10).ThenByDescending(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.statusVO.resistance_attr10).ThenByDescending(a => a.weapon_code).ToList();
				}
				break;
			case 17:
				if (isAscending)
				{
					weaponVOs = weaponVOs.OrderBy(a => a.statusVO.resistance_attr11).ThenByDescending(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.statusVO.resistance_attr11).ThenByDescending(a => a.weapon_code).ToList();
				}
				break;
			case 18:
				if (isAscending)
				{
					weaponVOs = weaponVOs.OrderBy(a => a.statusVO.resistance_attr12).ThenByDescending(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.statusVO.resistance_attr12).ThenByDescending(a => a.weapon_code).ToList();
				}
				break;
			case 19:
				if (isAscending)
				{
					weaponVOs = weaponVOs.OrderBy(a => a.statusVO.resistance_attr20).ThenByDescending(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.statusVO.resistance_attr20).ThenByDescending(a => a.weapon_code).ToList();
				}
				break;
			case 20:
				if (isAscending)
				{
					weaponVOs = weaponVOs.OrderBy(a => a.statusVO.resistance_attr21).ThenByDescending(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.statusVO.resistance_attr21).ThenByDescending(a => a.weapon_code).ToList();
				}
				break;
			case 21:
				if (isAscending)
				{
					weaponVOs = weaponVOs.OrderBy(a => a.statusVO.poison_resistance_ratio).ThenByDescending(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.statusVO.poison_resistance_ratio).ThenByDescending(a => a.weapon_code).ToList();
				}
				break;
			case 22:
				if (isAscending)
				{
					weaponVOs = weaponVOs.OrderBy(a => a.statusVO.stun_resistance_ratio).ThenByDescending(a => a.weapon_code).ToList();
				}
				else
				{
					weaponVOs = weaponVOs.OrderByDescending(a => a.statusVO.stun_resistance_ratio).ThenByDescending(a => a.weapon_code).ToList();
				}
				break;
			}

			// The filter runs after sorting, and Where keeps that order; if no weapon is
			// favorited, the result is empty.
			if (FilterStatus.Instance.weapon_favorite)
			{
				weaponVOs = weaponVOs.Where(a => a.favorited).ToList();
			}

			return weaponVOs;
		}
	}
}
