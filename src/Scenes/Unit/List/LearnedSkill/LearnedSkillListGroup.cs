/*
 * Lists a unit's active abilities, tracks which one is selected and reports taps through the
 * callback set by Initialize. InitListData stores the selection and unit, shows or hides the
 * unequip and learn buttons, hands the abilities to the base SkillListGroup and refreshes. The
 * CreateAbilityListItemData override then marks each cell as selected or locked, and
 * UpdateScrollView passes the result to the scroll view.
 */
using Jalriren.VO;
using Scenes.Shared.SkillList;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Unit.List.LearnedSkill
{
    public class LearnedSkillListGroup : SkillListGroup<LearnedSkillListItemData>
    {
        [SerializeField] private LearnedSkillListScrollView _scrollView;
        [SerializeField] private GameObject _unEquipButtonGO;
        [SerializeField] private GameObject _learnButtonGO;

        private Action<ActiveAbilityVO> _onSelectedAbility;
        private ActiveAbilityVO _selectedAbilityVO;
        private UnitVO _unitVO;

        public void Initialize(Action<ActiveAbilityVO> onSelectedAbility)
        {
            _onSelectedAbility = onSelectedAbility;
        }

        public void InitListData(ActiveAbilityVO selectedAbilityVO, List<ActiveAbilityVO> listAbilityVOs, bool enableUnEquipButton, bool enableLearnButton, UnitVO unitVO = null)
        {
            // unitVO may be left null, and then no cell is ever marked locked.
            _unitVO = unitVO;
            _selectedAbilityVO = selectedAbilityVO;
            _unEquipButtonGO.SetActive(enableUnEquipButton);
            _learnButtonGO.SetActive(enableLearnButton);
            base.Initialize(listAbilityVOs);
            this.UpdateDatas();
        }

        protected override void UpdateScrollView(List<LearnedSkillListItemData> listItemDatas)
        {
            _scrollView.Init(listItemDatas, false);
        }

        public override List<LearnedSkillListItemData> CreateAbilityListItemData()
        {
            var listItemDatas = base.CreateAbilityListItemData();
            foreach (var listItemData in listItemDatas)
            {
                listItemData.onClick = OnClickAbilityListItem;
                if (listItemData.activeAbilityVO != null)
                {
                    // Matching is by active_ability_code rather than by object, so a new VO for
                    // the same ability still shows as selected.
                    listItemData.selected = _selectedAbilityVO != null && _selectedAbilityVO.active_ability_code == listItemData.activeAbilityVO.active_ability_code;
                    // A cell is locked when it sits in a slot (position above 0) the unit has not
                    // unlocked. For example, position 3 with unlocked positions {1, 2} locks the
                    // cell, while position 0 never does.
                    listItemData.isLocked = _unitVO != null
                        && listItemData.activeAbilityVO.position > 0
                        && !_unitVO.unlocked_active_ability_positions.Contains(listItemData.activeAbilityVO.position);
                }
            }

            return listItemDatas;
        }

        public void OnClickAbilityListItem(ActiveAbilityVO abilityVO)
        {
            // Taps on empty cells (null ability) are ignored and keep the current selection.
            if (abilityVO != null)
            {
                _selectedAbilityVO = abilityVO;
                this.UpdateDatas();
                if (_onSelectedAbility != null)
                {
                    _onSelectedAbility(abilityVO);
                }
            }
        }
    }
}
