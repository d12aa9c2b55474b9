/*
 * Lists the player's garden items as T entries in a window that slides in and out on a tween, for
 * subclasses that supply the primary ordering and fill the scroll view. Initialize stores the
 * garden and its items and hooks colour and sound onto the category tabs. Show then resolves the
 * category and filters items by category and kind, or groups them by theme in theme mode (category
 * 0). UpdateDatas builds the list, sorts it and hands it to UpdateScrollView. _category, the
 * per-category kind cache, the expanded theme and the sort settings persist across Show and Close,
 * so reopening restores the last view.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared.BuildingList
{
	public abstract class BuildingWindow<T> : MonoBehaviour where T : BuildingListData, new()
	{
		private const float CLOSE_ANCHORED_Y = -500f;

		private const float SHOW_ANCHORED_Y = 17f;

		protected GardenVO _gardenVO;

		protected List<ItemVO> _gardenItemVOs;

		private List<ItemVO> _showGardenItemVOs;

		protected GoTween _currentTween;

		public enum SORT_TYPE
		{
			NONE,
			ID,
			COST,
			PRICE
		}

		private static Color SELECTED_OBJECT_CATEGORY_COLOR = new Color(1f, 0.70703125f, 0.22265625f, 1f);

		private static Color UNSELECTED_OBJECT_CATEGORY_COLOR = new Color(0.484375f, 0.46484375f, 0.421875f, 1f);

		/// <summary>
		/// Sort button text for each sort type; NONE shows empty text.
		/// </summary>
		private Dictionary<SORT_TYPE, string> SortTypeToLabel = new Dictionary<SORT_TYPE, string>
		{
			{
				SORT_TYPE.NONE,
				string.Empty
			},
			{
				SORT_TYPE.ID,
				"入手順"
			},
			{
				SORT_TYPE.COST,
				"Cost順"
			},
			{
				SORT_TYPE.PRICE,
				"価格順"
			}
		};

		/// <summary>
		/// Sorting starts by ID, and _isSortAscending starts false, so the first order is
		/// descending.
		/// </summary>
		protected SORT_TYPE _sortType = SORT_TYPE.ID;

		protected bool _isSortAscending;

		[SerializeField]
		private Text _sortLabelText;

		[SerializeField]
		private GameObject _ascendingGO;

		[SerializeField]
		private GameObject _decendingGO;

		[SerializeField]
		private RectTransform _contentRT;

		[SerializeField]
		private GameObject _objectCategoryTabsGO;

		[SerializeField]
		private GameObject _wallCategoryTabsGO;

		[SerializeField]
		private GameObject _ceilingCategoryTabsGO;

		[SerializeField]
		private Text _footerText;

		/// <summary>
		/// -1 means no category has been picked yet; UpdateCategory turns it into 1.
		/// </summary>
		protected int _category = -1;

		/// <summary>
		/// Last kind chosen for each category, so returning to a category reopens its previous kind
		/// tab.
		/// </summary>
		protected Dictionary<GardenObjectMasterVO.CATEGORY, GardenObjectMasterVO.KIND> _kindCache = new Dictionary<GardenObjectMasterVO.CATEGORY, GardenObjectMasterVO.KIND>();

		/// <summary>
		/// Theme whose items are expanded in theme mode; an empty value means none is expanded.
		/// </summary>
		protected string _themeCode = string.Empty;

		protected GardenObjectMasterVO.KIND currentKind
		{
			get
			{
				// Throws if the current category has no entry yet, so read it only after
				// UpdateCategory has run.
				return _kindCache[(GardenObjectMasterVO.CATEGORY)_category];
			}
		}

		public bool isShowWindow
		{
			get
			{
				return base.gameObject.activeSelf;
			}
		}

		public bool isThemeMode
		{
			get
			{
				return _category == 0;
			}
		}

		/// <summary>
		/// Sort types the sort button cycles through; the base returns null, which turns cycling
		/// off in OnClickSortButton.
		/// </summary>
		protected virtual List<SORT_TYPE> sortTypeList
		{
			get
			{
				return null;
			}
		}

		public void Initialize(GardenVO gardenVO, List<ItemVO> gardenItemVOs)
		{
			_gardenVO = gardenVO;
			_gardenItemVOs = gardenItemVOs;
			// Each tab gets a listener that recolours its Label image and plays the select sound
			// when switched on; a tab lacking either component is skipped.
			Action<Transform> arg = delegate(Transform n)
			{
				Toggle toggle = n.GetComponent<Toggle>();
				Image toggleImage = n.FindDeep("Label", false).GetComponent<Image>();
				if (toggle != null && toggleImage != null)
				{
					toggle.onValueChanged.AddListener(delegate(bool isOn)
					{
						toggleImage.color = ((!isOn) ? UNSELECTED_OBJECT_CATEGORY_COLOR : SELECTED_OBJECT_CATEGORY_COLOR);
						if (isOn)
						{
							SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
						}
					});
				}
			};
			foreach (Transform tab in _objectCategoryTabsGO.transform)
			{
				arg(tab);
			}
			foreach (Transform tab in _ceilingCategoryTabsGO.transform)
			{
				arg(tab);
			}
			foreach (Transform tab in _wallCategoryTabsGO.transform)
			{
				arg(tab);
			}
		}

		protected virtual List<T> CreateBuilingDataList()
		{
			List<T> list = null;
			// Theme mode (category 0) groups items by theme; any other category lists the filtered
			// items directly.
			return (!isThemeMode) ? CreateNotThemeModeBuildingDataList() : CreateThemeModeBuildingDataList();
		}

		private List<T> CreateThemeModeBuildingDataList()
		{
			List<T> list = new List<T>();
			List<string> themeCodeList = new List<string>();
			// Collects distinct non-empty theme codes in first-seen order.
			_showGardenItemVOs.ForEach(delegate(ItemVO a)
			{
				string garden_theme_code = a.master.gardenObjectMaster.garden_theme_code;
				if (!string.IsNullOrEmpty(garden_theme_code) && !themeCodeList.Contains(garden_theme_code))
				{
					themeCodeList.Add(garden_theme_code);
				}
			});
			foreach (string item in themeCodeList)
			{
				// A theme absent from the master table gets no icon and no items.
				if (MasterVO.Instance.GardenThemeMasterDic.ContainsKey(item))
				{
					T val = new T();
					val.themeCode = item;
					val.onClickWhenTheme = OnClickThemeIcon;
					list.Add(val);
					// Only the expanded theme's items follow its icon, one entry per owned unit;
					// an item with num 3 yields three entries that share the item code and id.
					if (item == _themeCode)
					{
						_showGardenItemVOs.Where((ItemVO a) => a.master.gardenObjectMaster.garden_theme_code == item).ForEach(delegate(ItemVO a)
						{
							for (int i = 0; i < a.num; i++)
							{
								T itemData = new T();
								itemData.itemCode = a.item_code;
								itemData.itemId = a.id;
								list.Add(itemData);
							}
						});
					}
				}
			}
			return list;
		}

		private List<T> CreateNotThemeModeBuildingDataList()
		{
			List<T> list = new List<T>();
			foreach (ItemVO showGardenItemVO in _showGardenItemVOs)
			{
				// One entry per owned unit, so an item with num 0 adds nothing.
				for (int i = 0; i < showGardenItemVO.num; i++)
				{
					T val = new T();
					val.itemCode = showGardenItemVO.item_code;
					val.itemId = showGardenItemVO.id;
					list.Add(val);
				}
			}
			return list;
		}

		public void OnClickThemeIcon(string themeCode)
		{
			// Clicking the expanded theme collapses it; clicking a different theme switches the
			// expansion to it.
			if (_themeCode == themeCode)
			{
				_themeCode = string.Empty;
			}
			else
			{
				_themeCode = themeCode;
			}
			UpdateDatas();
		}

		public void UpdateDatas()
		{
			// The order matters: build from _showGardenItemVOs, sort, then let the subclass
			// render.
			List<T> datas = CreateBuilingDataList();
			datas = GetSortedDataList(datas);
			UpdateScrollView(datas);
		}

		public void Show(List<ItemVO> gardenItemVOs = null)
		{
			// A null argument keeps the item list given earlier, so Initialize must have run
			// first.
			if (gardenItemVOs != null)
			{
				_gardenItemVOs = gardenItemVOs;
			}
			base.gameObject.SetActive(true);
			UpdateSortButtonLabel();
			UpdateCategory(_category);
			// The running tween is destroyed first, so a pending Close handler cannot deactivate
			// the window after it reopens.
			DisposeTween();
			_currentTween = _contentRT.anchoredPositionTo(0.1f, Vector2.up * 17f);
			_currentTween.setOnCompleteHandler(delegate
			{
				DisposeTween();
			});
			_currentTween.play();
			UpdateDatas();
		}

		public void OnClickCategoryTab(int category)
		{
			// Re-selecting the current category does nothing and plays no sound.
			if (_category != category)
			{
				UpdateCategory(category);
				SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
			}
		}

		private void UpdateCategory(int category)
		{
			if (category == -1)
			{
				category = 1;
			}
			int kind = -1;
			// The first visit to a category caches a fixed starting kind; later visits reuse the
			// cached kind, which OnClickKindTab updates.
			if (!_kindCache.ContainsKey((GardenObjectMasterVO.CATEGORY)category))
			{
				switch ((GardenObjectMasterVO.CATEGORY)category)
				{
				case GardenObjectMasterVO.CATEGORY.OBJECT:
					kind = 5;
					break;
				case GardenObjectMasterVO.CATEGORY.ITEM:
					kind = 11;
					break;
				case GardenObjectMasterVO.CATEGORY.CARPET:
					kind = 12;
					break;
				case GardenObjectMasterVO.CATEGORY.FLOOR:
					kind = 14;
					break;
				case GardenObjectMasterVO.CATEGORY.WALL_PAPER:
					kind = 15;
					break;
				case GardenObjectMasterVO.CATEGORY.WALL:
					kind = 16;
					break;
				case GardenObjectMasterVO.CATEGORY.CEILING:
					kind = 18;
					break;
				case GardenObjectMasterVO.CATEGORY.NONE:
					kind = 0;
					break;
				}
				_kindCache.Add((GardenObjectMasterVO.CATEGORY)category, (GardenObjectMasterVO.KIND)kind);
			}
			else
			{
				kind = (int)_kindCache[(GardenObjectMasterVO.CATEGORY)category];
			}
			UpdateLayerAndKind(category, kind);
		}

		private void UpdateLayerAndKind(int category, int kind)
		{
			_category = category;
			// Theme mode shows all items unfiltered; otherwise filtering goes through
			// OnClickKindTab, which also records the kind.
			if (isThemeMode)
			{
				_showGardenItemVOs = _gardenItemVOs.ToList();
				UpdateDatas();
				UpdateFooterUI();
			}
			else
			{
				OnClickKindTab(kind);
			}
			// Only categories 1, 6 and 7 have a row of sub-tabs; any other category hides all
			// three rows.
			_objectCategoryTabsGO.SetActive(category == 1);
			_wallCategoryTabsGO.SetActive(category == 6);
			_ceilingCategoryTabsGO.SetActive(category == 7);
		}

		public void OnClickKindTab(int kind)
		{
			_kindCache[(GardenObjectMasterVO.CATEGORY)_category] = (GardenObjectMasterVO.KIND)kind;
			// An item must match both the current category and the kind.
			_showGardenItemVOs = _gardenItemVOs.Where((ItemVO a) => a.master.gardenObjectMaster.category == _category && a.master.gardenObjectMaster.kind == kind).ToList();
			UpdateDatas();
			UpdateFooterUI();
		}

		private void UpdateFooterUI()
		{
			if (!isThemeMode)
			{
				// The footer shows the kind label plus placed/limit, counting garden objects of
				// the current kind against the kind master's limit, for example 3/10.
				_footerText.text = GardenObjectMasterVO.GetKindLabel(currentKind) + " ";
				int limit = MasterVO.Instance.GardenObjectKindMasterDic[(int)currentKind].limit;
				int count = _gardenVO.objects.Count((GardenObjectVO a) => a.masterVO.kind == (int)currentKind);
				_footerText.text = _footerText.text + "設置数：" + count + "/" + limit;
			}
			else
			{
				_footerText.text = string.Empty;
			}
		}

		public virtual void Close()
		{
			DisposeTween();
			// Slides the content down and deactivates the window only when the tween completes.
			_currentTween = _contentRT.anchoredPositionTo(0.1f, Vector2.up * -500f);
			_currentTween.setOnCompleteHandler(delegate
			{
				DisposeTween();
				base.gameObject.SetActive(false);
			});
			_currentTween.play();
		}

		public void OnClickSortButton()
		{
			if (sortTypeList != null && sortTypeList.Count != 0)
			{
				// Advances to the next type with wraparound: in [ID, COST, PRICE], PRICE at index
				// 2 gives (2+1)%3 = 0, which is ID. If the current type is absent, FirstOrDefault
				// yields NONE; when NONE is absent too, IndexOf gives -1 and the step lands on
				// index 0.
				SORT_TYPE nowSortType = sortTypeList.FirstOrDefault((SORT_TYPE a) => a == _sortType);
				int num = sortTypeList.IndexOf(nowSortType);
				int index = (num + 1) % sortTypeList.Count;
				_sortType = sortTypeList[index];
				UpdateSortButtonLabel();
				UpdateDatas();
			}
		}

		public void OnClickAscending()
		{
			_isSortAscending = !_isSortAscending;
			UpdateSortButtonLabel();
			UpdateDatas();
		}

		public void UpdateSortButtonLabel()
		{
			_sortLabelText.text = SortTypeToLabel[_sortType];
			_ascendingGO.SetActive(_isSortAscending);
			_decendingGO.SetActive(!_isSortAscending);
		}

		protected List<T> GetSortedDataList(List<T> datas)
		{
			// The subclass's FirstSort sets the primary order, and the chosen type only breaks
			// ties within it, by item id, cost or price. NONE returns the list as built.
			switch (_sortType)
			{
			case SORT_TYPE.ID:
				return (_isSortAscending ? FirstSort(datas).ThenBy((T a) => a.itemId).ToList() : FirstSort(datas).ThenByDescending((T a) => a.itemId).ToList());
			case SORT_TYPE.COST:
				return (_isSortAscending ? FirstSort(datas).ThenBy((T a) => a.itemMaster.gardenObjectMaster.cost).ToList() : FirstSort(datas).ThenByDescending((T a) => a.itemMaster.gardenObjectMaster.cost).ToList());
			case SORT_TYPE.PRICE:
				return (_isSortAscending ? FirstSort(datas).ThenBy((T a) => a.itemMaster.gardenObjectMaster.price).ToList() : FirstSort(datas).ThenByDescending((T a) => a.itemMaster.gardenObjectMaster.price).ToList());
			default:
				return datas;
			}
		}

		protected abstract void UpdateScrollView(List<T> listItemDatas);

		private void DisposeTween()
		{
			// Destroying and clearing the tween drops its completion handler, such as Close's
			// deactivation.
			if (_currentTween != null)
			{
				_currentTween.destroy();
				_currentTween = null;
			}
		}

		protected abstract IOrderedEnumerable<T> FirstSort(List<T> datas);
	}
}
