/*
 * Builds a panel of sort-type toggles for unit lists, keeps the chosen sort type, sort direction
 * and favourites-first flag in the saved SortStatus singleton, and sorts lists of UnitVO or
 * UnitListItemData by that state. Initialize must run first: it stores the change and before-show
 * callbacks, restores the favourite toggle and creates one toggle per TYPE. Each user change to
 * sort type, direction or favourites writes SortStatus and invokes the change callback so the
 * owner can call GetSortedList again. It then refreshes the visible label or arrow and saves.
 * GetSortedList reads SortStatus and the favourite toggle at call time, so it reflects the latest
 * choice.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.VO;
using Jalriren.Sound;
using UniLinq;

namespace Scenes.Shared.UnitList
{
    public class UnitSortBalloon : MonoBehaviour
    {
        public enum FILTER_TYPE
        {
            ALL = 0,
            FRONT = 1,
            MIDDLE = 2,
            REAR = 3
        }

        /// <summary>
        /// Values double as the saved unit_sort_type and as one-based positions of the toggles
        /// under _sortTypeButtonsParent, so they must stay contiguous from 1 and in this order.
        /// RARITY through COST are offered everywhere, and PHYSICS through DARK only in the garden
        /// variant.
        /// </summary>
        public enum TYPE
        {
            RARITY = 1,
            LEVEL = 2,
            POWER = 3,
            LOVE = 4,
            SOUL = 5,
            HP = 6,
            MP = 7,
            ATK = 8,
            M_ATK = 9,
            DEF = 10,
            M_DEF = 11,
            MIND = 12,
            AGI = 13,
            COST = 14,
            PHYSICS = 15,
            FIRE = 16,
            WIND = 17,
            WATER = 18,
            LIGHT = 19,
            DARK = 20
        }

        /// <summary>
        /// Caption for each sort type, shown on its toggle and copied into _currentSortLabel when
        /// that type is selected; a TYPE without an entry makes Initialize throw
        /// KeyNotFoundException.
        /// </summary>
        public static Dictionary<TYPE, string> typeLabelDic = new Dictionary<TYPE, string>
        {
            { TYPE.RARITY, "レアリティ順" },
            { TYPE.LEVEL, "Ｌｖ順" },
            { TYPE.POWER, "ＰＯＷ順" },
            { TYPE.LOVE, "親愛Lv順" },
            { TYPE.SOUL, "ソウル強化順" },
            { TYPE.HP, "ＨＰ順" },
            { TYPE.MP, "ＭＰ順" },
            { TYPE.ATK, "ＡＴＫ順" },
            { TYPE.M_ATK, "Ｍ-ＡＴＫ順" },
            { TYPE.DEF, "ＤＥＦ順" },
            { TYPE.M_DEF, "Ｍ-ＤＥＦ順" },
            { TYPE.MIND, "ＭＮＤ順" },
            { TYPE.AGI, "ＡＧＩ順" },
            { TYPE.COST, "コスト順" },
            { TYPE.PHYSICS, "物理カット率順" },
            { TYPE.FIRE, "火カット率順" },
            { TYPE.WIND, "風カット率順" },
            { TYPE.WATER, "水カット率順" },
            { TYPE.LIGHT, "光カット率順" },
            { TYPE.DARK, "闇カット率順" }
        };

        /// <summary>
        /// Template toggle cloned once per sort type; each clone is activated explicitly, so the
        /// template itself can stay inactive.
        /// </summary>
        [SerializeField] private GameObject _toggleBase;

        [SerializeField] private GameObject _windowGO;

        [SerializeField] private Transform _sortTypeButtonsParent;

        [SerializeField] private Text _currentSortLabel;

        /// <summary>
        /// UpdateAscendingImages keeps exactly one of this and _decendingGO active, matching the
        /// saved direction.
        /// </summary>
        [SerializeField] private GameObject _ascendingGO;

        [SerializeField] private GameObject _decendingGO;

        /// <summary>
        /// GetSortedList checks this toggle's isOn for favourites-first ordering;
        /// SortStatus.unit_favorite only carries the value between sessions.
        /// </summary>
        [SerializeField] private Toggle _favoriteToggle;

        [SerializeField] private UnitFilterBalloon _unitFilterBalloon;

        /// <summary>
        /// Show invokes this without a null check, so Initialize must supply a non-null action.
        /// </summary>
        private Action _beforeShow;

        /// <summary>
        /// Called after any sort setting changes and before it is saved, so the callback sees the
        /// new value in memory; null is allowed.
        /// </summary>
        private Action _onChangeSort;

        public UnitFilterBalloon unitFilterBalloon => _unitFilterBalloon;

        public bool isShowWindow => _windowGO.activeSelf;

        /// <summary>
        /// isGarden decides whether the cut-rate sort types PHYSICS to DARK get toggles.
        /// </summary>
        public void Initialize(Action onChangeSort, Action beforeShow, bool isGarden = false)
        {
            _onChangeSort = onChangeSort;
            _beforeShow = beforeShow;
            InitializeFavoriteToggle();
            // Removes toggles left by an earlier Initialize call before new ones are added.
            foreach (Transform child in _sortTypeButtonsParent)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
            // Outside the garden only types 1 to 14 have toggles, so a saved cut-rate type (15 to
            // 20) is reset to RARITY and saved, keeping GetChild in UpdateSortTypeLabel in range.
            if (!isGarden && SavableSingleton<SortStatus>.Instance.unit_sort_type > 14)
            {
                SavableSingleton<SortStatus>.Instance.unit_sort_type = 1;
                SavableSingleton<SortStatus>.Instance.Save();
            }
            // i tracks the TYPE value of the toggle being made: Enum.GetValues yields 1 to 20 in
            // ascending order, so i equals (int)type and is the toggle's child index plus one.
            int i = 1;
            int sortType = SavableSingleton<SortStatus>.Instance.unit_sort_type;
            foreach (TYPE type in Enum.GetValues(typeof(TYPE)))
            {
                // Cut-rate types begin at PHYSICS, so breaking here leaves 14 toggles.
                if (!isGarden && type == TYPE.PHYSICS)
                {
                    break;
                }
                Toggle toggle = UnityEngine.Object.Instantiate(_toggleBase).GetComponent<Toggle>();
                toggle.gameObject.SetActive(value: true);
                toggle.FindDeep("Label", false).GetComponent<Text>().text = typeLabelDic[type];
                toggle.transform.SetParent(_sortTypeButtonsParent, worldPositionStays: false);
                // Copied per iteration so each listener keeps its own sort type.
                int cacheSortType = i;
                // Set before the listener is attached, so marking the saved type on does not call
                // OnClickSortButton.
                toggle.isOn = (sortType == cacheSortType);
                toggle.onValueChanged.AddListener(delegate (bool isOn)
                {
                    // Only the toggle being turned on changes the sort; the select sound plays on
                    // every value change, including toggles turned off.
                    if (isOn)
                    {
                        OnClickSortButton(cacheSortType);
                    }
                    SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
                });
                i++;
            }
            UpdateSortTypeLabel();
            UpdateAscendingImages();
        }

        public void Show()
        {
            // Runs on every call, even when the window is already open.
            _beforeShow();
            if (!isShowWindow)
            {
                _windowGO.SetActive(value: true);
            }
        }

        public void Hide()
        {
            if (isShowWindow)
            {
                _windowGO.SetActive(value: false);
            }
        }

        private void OnClickSortButton(int sortType)
        {
            // Does nothing while the window is hidden, so toggle changes made then neither change
            // nor save the sort type.
            if (isShowWindow)
            {
                SavableSingleton<SortStatus>.Instance.unit_sort_type = sortType;
                if (_onChangeSort != null)
                {
                    _onChangeSort();
                }
                UpdateSortTypeLabel();
                SavableSingleton<SortStatus>.Instance.Save();
            }
        }

        public void OnClickSwitchAscendingButton()
        {
            // GetSortedList applies the direction by reversing its ascending result.
            SavableSingleton<SortStatus>.Instance.unit_sort_is_ascending = !SavableSingleton<SortStatus>.Instance.unit_sort_is_ascending;
            if (_onChangeSort != null)
            {
                _onChangeSort();
            }
            UpdateAscendingImages();
            SavableSingleton<SortStatus>.Instance.Save();
        }

        public void UpdateSortTypeLabel()
        {
            // Makes the toggle matching the saved sort type the only one on and shows its caption.
            int sortType = SavableSingleton<SortStatus>.Instance.unit_sort_type;
            // A saved 0 is treated as RARITY (1) and written back to SortStatus without saving.
            if (sortType == 0)
            {
                sortType = (SavableSingleton<SortStatus>.Instance.unit_sort_type = 1);
            }
            // Child index is the sort type minus one, e.g. ATK (8) selects child 7.
            Transform child = _sortTypeButtonsParent.GetChild(sortType - 1);
            Toggle selectedToggle = child.GetComponent<Toggle>();
            // Setting isOn on a Unity Toggle raises onValueChanged when the value changes, so the
            // listeners added in Initialize run for these assignments.
            selectedToggle.isOn = true;
            if (child != null)
            {
                foreach (Toggle toggle in _sortTypeButtonsParent.GetComponentsInChildren<Toggle>())
                {
                    if (toggle != selectedToggle)
                    {
                        toggle.isOn = false;
                    }
                }
                string text = child.FindDeep("Label", true).GetComponent<Text>().text;
                _currentSortLabel.text = text;
            }
        }

        private void UpdateAscendingImages()
        {
            bool isAscending = SavableSingleton<SortStatus>.Instance.unit_sort_is_ascending;
            _ascendingGO.SetActive(isAscending);
            _decendingGO.SetActive(!isAscending);
        }

        /// <summary>
        /// Sorts ascending by the key of the saved sort type and breaks ties by power. For
        /// descending order it reverses the whole result, and when the favourite toggle is on it
        /// moves favourited units ahead. T is expected to be UnitVO or UnitListItemData; noEquip is
        /// passed through to GetPower and GetStatusVO.
        /// </summary>
        public List<T> GetSortedList<T>(List<T> units, bool noEquip = false)
        {
            bool isAscending = SavableSingleton<SortStatus>.Instance.unit_sort_is_ascending;
            int sortType = SavableSingleton<SortStatus>.Instance.unit_sort_type;
            // Maps an item to its UnitVO: the item itself when T is UnitVO, otherwise the unitVO
            // field of the UnitListItemData.
            Func<T, UnitVO> getUnit = (T a) => (!(typeof(T) != typeof(UnitVO))) ? (a as UnitVO) : (a as UnitListItemData).unitVO;
            IOrderedEnumerable<T> orderedEnumerable = null;
            TYPE type = (TYPE)sortType;
            switch (type)
            {
                case TYPE.LEVEL:
                    orderedEnumerable = UniLinq.Enumerable.OrderBy(units, (T a) => getUnit(a).job_level);
                    break;
                case TYPE.POWER:
                    orderedEnumerable = UniLinq.Enumerable.OrderBy(units, (T a) => getUnit(a).GetPower(noEquip));
                    break;
                case TYPE.RARITY:
                    orderedEnumerable = UniLinq.Enumerable.OrderBy(units, (T a) => getUnit(a).unitMaster.rarityForSort);
                    break;
                case TYPE.SOUL:
                    orderedEnumerable = UniLinq.Enumerable.OrderBy(units, (T a) => getUnit(a).enhancement_level);
                    break;
                case TYPE.LOVE:
                    orderedEnumerable = UniLinq.Enumerable.OrderBy(units, (T a) => getUnit(a).grade);
                    break;
                case TYPE.HP:
                    // HP and MP read the hp and mp stored on UnitListItemData instead of calling
                    // GetStatusVO, so noEquip affects them only when T is UnitVO.
                    orderedEnumerable = UniLinq.Enumerable.OrderBy(units, delegate (T a)
                    {
                        if (!(typeof(T) != typeof(UnitVO)))
                        {
                            UnitVO unitVO = a as UnitVO;
                            return unitVO.GetStatusVO(noEquip).hp;
                        }
                        UnitListItemData itemData = a as UnitListItemData;
                        return itemData.hp;
                    });
                    break;
                case TYPE.MP:
                    orderedEnumerable = UniLinq.Enumerable.OrderBy(units, delegate (T a)
                    {
                        if (!(typeof(T) != typeof(UnitVO)))
                        {
                            UnitVO unitVO = a as UnitVO;
                            return unitVO.GetStatusVO(noEquip).mp;
                        }
                        UnitListItemData itemData = a as UnitListItemData;
                        return itemData.mp;
                    });
                    break;
                case TYPE.ATK:
                    orderedEnumerable = UniLinq.Enumerable.OrderBy(units, (T a) => getUnit(a).GetStatusVO(noEquip).physical_offence);
                    break;
                case TYPE.M_ATK:
                    orderedEnumerable = UniLinq.Enumerable.OrderBy(units, (T a) => getUnit(a).GetStatusVO(noEquip).magical_offence);
                    break;
                case TYPE.DEF:
                    orderedEnumerable = UniLinq.Enumerable.OrderBy(units, (T a) => getUnit(a).GetStatusVO(noEquip).physical_defence);
                    break;
                case TYPE.M_DEF:
                    orderedEnumerable = UniLinq.Enumerable.OrderBy(units, (T a) => getUnit(a).GetStatusVO(noEquip).magical_defence);
                    break;
                case TYPE.MIND:
                    orderedEnumerable = UniLinq.Enumerable.OrderBy(units, (T a) => getUnit(a).GetStatusVO(noEquip).mind);
                    break;
                case TYPE.AGI:
                    orderedEnumerable = UniLinq.Enumerable.OrderBy(units, (T a) => getUnit(a).GetStatusVO(noEquip).agility);
                    break;
                case TYPE.COST:
                    orderedEnumerable = UniLinq.Enumerable.OrderBy(units, (T a) => getUnit(a).cost);
                    break;
                case TYPE.PHYSICS:
                    orderedEnumerable = UniLinq.Enumerable.OrderBy(units, (T a) => getUnit(a).GetStatusVO(noEquip).GetAttrRegistStatus(StatusVO.ATTR_REGIST_KIND.PHYSICAL));
                    break;
                case TYPE.FIRE:
                    orderedEnumerable = UniLinq.Enumerable.OrderBy(units, (T a) => getUnit(a).GetStatusVO(noEquip).GetAttrRegistStatus(StatusVO.ATTR_REGIST_KIND.FIRE));
                    break;
                case TYPE.WIND:
                    orderedEnumerable = UniLinq.Enumerable.OrderBy(units, (T a) => getUnit(a).GetStatusVO(noEquip).GetAttrRegistStatus(StatusVO.ATTR_REGIST_KIND.WIND));
                    break;
                case TYPE.WATER:
                    orderedEnumerable = UniLinq.Enumerable.OrderBy(units, (T a) => getUnit(a).GetStatusVO(noEquip).GetAttrRegistStatus(StatusVO.ATTR_REGIST_KIND.WATER));
                    break;
                case TYPE.LIGHT:
                    orderedEnumerable = UniLinq.Enumerable.OrderBy(units, (T a) => getUnit(a).GetStatusVO(noEquip).GetAttrRegistStatus(StatusVO.ATTR_REGIST_KIND.LIGHT));
                    break;
                case TYPE.DARK:
                    orderedEnumerable = UniLinq.Enumerable.OrderBy(units, (T a) => getUnit(a).GetStatusVO(noEquip).GetAttrRegistStatus(StatusVO.ATTR_REGIST_KIND.DARK));
                    break;
            }
            // POWER (3) is already the primary key, so the power tie-break is added only for the
            // other types.
            if (sortType != 3)
            {
                orderedEnumerable = UniLinq.Enumerable.ThenBy(orderedEnumerable, (T a) => getUnit(a).GetPower(noEquip));
            }
            // Reversing after ThenBy also reverses the tie-break: levels 10, 30, 20 sort to 10,
            // 20, 30 and descending gives 30, 20, 10, with units of equal level coming out higher
            // power first.
            List<T> list = (!isAscending) ? UniLinq.Enumerable.ToList(UniLinq.Enumerable.Reverse(orderedEnumerable)) : UniLinq.Enumerable.ToList(orderedEnumerable);
            // OrderByDescending on the boolean favorited puts true before false.
            return (!_favoriteToggle.isOn) ? list : UniLinq.Enumerable.ToList(UniLinq.Enumerable.OrderByDescending(list, (T a) => getUnit(a).favorited));
        }

        private void InitializeFavoriteToggle()
        {
            // The saved state is applied before the listener is attached, so restoring it does not
            // call UpdateFavorite.
            _favoriteToggle.isOn = SavableSingleton<SortStatus>.Instance.unit_favorite;
            _favoriteToggle.onValueChanged.AddListener(delegate (bool isOn)
            {
                SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
                UpdateFavorite(isOn);
            });
        }

        private void UpdateFavorite(bool isFavorite)
        {
            // Stored only so the flag survives sessions; the re-sort triggered by the callback
            // reads _favoriteToggle itself.
            SavableSingleton<SortStatus>.Instance.unit_favorite = isFavorite;
            if (_onChangeSort != null)
            {
                _onChangeSort();
            }
            SavableSingleton<SortStatus>.Instance.Save();
        }
    }
}
