/*
 * Drives the list of skill books a unit can learn from and performs the learn action. InitListData
 * turns each owned stack into single-count ItemVOs, one per copy. It orders them with books the
 * unit's kind can learn first, preselects the first copy and reports its code through the
 * onSelected callback. CreateSkillBookListItemData and UpdateScrollView override the base group to
 * mark each cell's selection, learned state and kind eligibility, and to hand the list to the
 * scroll view. OnLearnSkill sends the selected book to the proxy, plays an effect and rebuilds the
 * list through InitListData.
 */
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.Util;
using Jalriren.VO;
using Jalriren.SceneController;
using Scenes.Shared;
using Scenes.Shared.SkillBookList;
using Scenes.Unit.List.SkillBook;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Unit.List.LearnedSkill
{
    public class LearnSkillBookGroup : SkillBookGroup<LearnSkillBookListItemData>
    {
        [SerializeField] private LearnSkillBookScrollView _scrollView;
        [SerializeField] private SEData _powerUpSE;

        /// <summary>
        /// Must be set through Initialize before InitListData, because InitListData invokes it
        /// without a null check.
        /// </summary>
        private Action<string> _onSelected;
        /// <summary>
        /// The copy currently chosen; it stays null when the player owns no skill books.
        /// </summary>
        private ItemVO _selectedItemVO;
        private UnitVO _unitVO;
        /// <summary>
        /// The list last handed to the scroll view; OnLearnSkill reads the selected cell from it.
        /// </summary>
        private List<LearnSkillBookListItemData> _currentDatas;

        public void Initialize(Action<string> onSelected)
        {
            _onSelected = onSelected;
        }

        public void InitListData(UnitVO unitVO)
        {
            _unitVO = unitVO;
            _selectedItemVO = null;

            // Keeps skill-book items that have an ability master. Sorting descending on a bool
            // puts true first, so books the unit can learn lead. Within each group, books whose
            // kind_code matches an ability group the unit already has come first.
            var items = App.core.items.Where(a => a.master.kind == (int)ItemMasterVO.ITEM_KIND.SKILL_BOOK && a.master.activeAbilityMaster != null).OrderByDescending(a => unitVO.unitMaster.AbleToLearnSkill(a.master.activeAbilityMaster)).ThenByDescending(_ => unitVO.active_abilities.Exists(abilityVO => abilityVO.master.group_code == _.master.kind_code.ToString()));
            List<ItemVO> targetItemVOs = new List<ItemVO>();
            bool first = true;
            items.ForEach(a =>
            {
                // Expands a stack into separate count-1 ItemVOs so each copy gets its own cell;
                // for example, num 3 gives three cells.
                for (int i = 0; i < a.num; i++)
                {
                    ItemVO itemVO = new ItemVO(a.item_code, 1);
                    targetItemVOs.Add(itemVO);

                    // Only the first copy of the first book in sort order is preselected and
                    // reported.
                    if (i == 0)
                    {
                        if (first)
                        {
                            _selectedItemVO = itemVO;
                            this._onSelected(itemVO.item_code);
                            first = false;
                        }
                    }
                }
            });

            // With no skill books at all, the listener gets an empty code so it can clear its
            // view.
            if (_selectedItemVO == null)
            {
                _onSelected(string.Empty);
            }

            // This calls the base overload taking the ItemVO list, not the callback setter above.
            Initialize(targetItemVOs);
            this.UpdateDatas();
        }

        protected override void UpdateScrollView(List<LearnSkillBookListItemData> listItemDatas)
        {
            _currentDatas = listItemDatas;
            _scrollView.Init(listItemDatas, false);
        }

        public override List<LearnSkillBookListItemData> CreateSkillBookListItemData()
        {
            var listItemDatas = base.CreateSkillBookListItemData();
            foreach (var listItemData in listItemDatas)
            {
                listItemData.onClick = OnClickSkillBookListItem;
                listItemData.selected = _selectedItemVO == listItemData.itemVO;

                var abilityMaster = listItemData.itemVO.master.activeAbilityMaster;
                // A book counts as already learned when the unit has an ability in the book's
                // ability group. Either this flag or a failed unit-kind check dims the cell.
                listItemData.already_learned = _unitVO.active_abilities.Exists(abilityVO => abilityVO.master.group_code == abilityMaster.group_code.ToString());
                listItemData.enable_unit_kind = _unitVO.unitMaster.AbleToLearnSkill(abilityMaster);
            }

            return listItemDatas;
        }

        public void OnClickSkillBookListItem(ItemVO data)
        {
            _selectedItemVO = data;
            this.UpdateDatas();
            if (_onSelected != null)
            {
                _onSelected(data.item_code);
            }
        }

        public void OnLearnSkill()
        {
            // Does nothing when no cell is selected, for example when InitListData found no books.
            var selectedData = _currentDatas.FirstOrDefault(a => a.selected);
            if (selectedData == null)
                return;

            var itemList = new List<string>() { selectedData.itemVO.item_code };

            // The second argument is null here, whereas PowerUpSkillBookGroup passes the group
            // code of the ability being upgraded.
            App.proxy.activeAbilityProxy.UseBook(_unitVO, null, itemList, newAbilityVO =>
            {
                CanvasModal.Instance.Show(null);
                // Looks for the selected cell among the live item components under the ScrollRect
                // content. If none is found, the list is rebuilt at once without an effect.
                var listItems = GetComponent<ScrollRect>().content.GetComponentsInChildren<LearnSkillBookListItem>();
                var targetItem = listItems.FirstOrDefault(a => a.data.selected);
                SoundManager.Instance.PlaySE(_powerUpSE);
                if (targetItem != null)
                {
                    targetItem.ShowEffect();
                    // Waits one second for the vanish animation before hiding the modal and
                    // rebuilding.
                    Utils.DelayCall(1f, OnEndLearn, false);
                }
                else
                {
                    OnEndLearn();
                }
            });
        }

        private void OnEndLearn()
        {
            CanvasModal.Instance.Hide();
            // Rebuilding resets the selection and calls onSelected again with the new first book.
            InitListData(this._unitVO);
            ShortMessage.Show("スキルを習得しました");
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
