/*
 * Drives a skill panel for one unit that opens either as a slot assignment screen (ShowAsSet) or
 * as a power-up screen (ShowAsPowerUp), and from either can move to a skill book list for learning
 * or a material list for powering up. Initialize must run first, because it gives the child groups
 * and the UnitSkillInfo panel the callbacks that route selections and clicks back here. The unit,
 * target ability and slot position are kept in fields and reused by the click handlers and by the
 * return button. Slot changes edit position and active on ability objects, then call
 * activeAbilityProxy.Create with Hide as its callback.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.SceneController;
using Scenes.Unit.List.LearnedSkill;

namespace Scenes.Unit.List
{
    public class SkillBuildGroup : MonoBehaviour
    {
        /// <summary>
        /// SET_SKILL and POWER_SKILL are the two root screens; LEARN_BOOK and POWER_BOOK are
        /// sub-screens that OnClickReturnButton leaves by rebuilding the root screen.
        /// </summary>
        enum STATE
        {
            SET_SKILL = 0,
            POWER_SKILL = 1,
            LEARN_BOOK = 2,
            POWER_BOOK = 3,
        }
        
        [SerializeField] private LearnedSkillListGroup _learnedSkillListGroup;
        [SerializeField] private LearnSkillBookGroup _learnSkillBookGroup;
        [SerializeField] private PowerUpSkillBookGroup _powerUpSkillBookGroup;
        [SerializeField] private UnitSkillInfo _selectedSkillInfo;
        [SerializeField] private Text _headerText;

        private STATE _state;
        /// <summary>
        /// Records which root screen opened the panel, so that returning from a sub-screen calls
        /// the matching Show method again.
        /// </summary>
        private bool _showAsSet;
        private Action _onHide;
        private UnitVO _unitVO;
        private ActiveAbilityVO _abilityVO;
        /// <summary>
        /// Target slot number in set mode; ShowAsPowerUp sets it to -1, since no slot is involved
        /// there.
        /// </summary>
        private int _abilityPosition;

        public void Initialize(Action onHide)
        {
            _onHide = onHide;
            _learnedSkillListGroup.Initialize(OnSelectedLearnedSkillListItem);
            _learnSkillBookGroup.Initialize(OnSelectLearnSkillBookListItem);
            _powerUpSkillBookGroup.Initialize(OnSelectPowerSkillBookListItem);
            _selectedSkillInfo.Initialize(OnClickLearnSkillButton, OnClickToProduceSkillButton, OnClickProduceSkillButton, OnClickSetSkillButton);
        }

        public void ShowAsSet(UnitVO unitVO, ActiveAbilityVO abilityVO, int position)
        {
            _unitVO = unitVO;
            _abilityVO = abilityVO;
            _abilityPosition = position;
            _showAsSet = true;
            SetState(STATE.SET_SKILL);
            // The list holds the unit's learned abilities with null entries put in front: two when
            // the slot already holds a skill, one when it is empty. With abilities a and b and a
            // filled slot, the list becomes [null, null, a, b].
            List<ActiveAbilityVO> abilities = new List<ActiveAbilityVO>();
            abilities.AddRange(unitVO.active_abilities);
            if(abilityVO != null) abilities.Insert(0, null);
            abilities.Insert(0, null);
            _learnedSkillListGroup.InitListData(abilityVO, abilities, abilityVO != null, true, _unitVO);
            _learnedSkillListGroup.gameObject.SetActive(true);
            gameObject.Refresh();
            // Selecting the slot's current ability fills the info panel; with an empty slot, the
            // null selection hides the panel.
            OnSelectedLearnedSkillListItem(abilityVO);
        }

        public void ShowAsPowerUp(UnitVO unitVO)
        {
            _unitVO = unitVO;
            _abilityVO = null;
            _abilityPosition = -1;
            _showAsSet = false;
            SetState(STATE.POWER_SKILL);
            List<ActiveAbilityVO> abilities = new List<ActiveAbilityVO>();
            abilities.AddRange(unitVO.active_abilities);
            abilities.Insert(0, null);
            // Only one leading null is added here, and no preselected ability or unit is passed to
            // the list.
            _learnedSkillListGroup.InitListData(null, abilities, false, true, null);
            OnSelectedLearnedSkillListItem(null);
            _learnedSkillListGroup.gameObject.SetActive(true);
            gameObject.Refresh();
        }

        private void OnSelectedLearnedSkillListItem(ActiveAbilityVO abilityVO)
        {
            if (abilityVO != null)
            {
                // In set mode, the button state depends on whether the target slot is unlocked,
                // not on the selected ability's own slot. Every other state yields INACTIVE, which
                // hides the set button.
                int setButtonState;
                if (_state == STATE.SET_SKILL)
                {
                    setButtonState = _unitVO.unlocked_active_ability_positions.Contains(_abilityPosition) ? (int)UnitSkillInfo.SET_BUTTON_STATE.NORMAL : (int)UnitSkillInfo.SET_BUTTON_STATE.LOCK;
                }
                else setButtonState = (int)UnitSkillInfo.SET_BUTTON_STATE.INACTIVE;
                _selectedSkillInfo.SetLearnedAbilityVO(abilityVO, setButtonState);
                _selectedSkillInfo.gameObject.SetActive(true);
            }
            else _selectedSkillInfo.gameObject.SetActive(false);
        }

        public void OnClickUnSetListItem()
        {
            // A locked slot only shows the lock message. Otherwise, a skill in the slot is unset
            // with position 0 and active false, the same values given to a replaced skill in
            // OnClickSetSkillButton, and then saved. With an empty slot, nothing happens.
            if (!_unitVO.unlocked_active_ability_positions.Contains(_abilityPosition))
            {
                ShortMessage.Show(UnitSkillInfo.LOCKED_SKILL_SLOT_DESC);
            }
            else if (_abilityVO != null)
            {
                _abilityVO.position = 0;
                _abilityVO.active = false;
                App.proxy.activeAbilityProxy.Create(_unitVO, Hide);
            }
        }

        public void OnClickLearnSkillListItem()
        {
            if(_selectedSkillInfo.gameObject.activeSelf) _selectedSkillInfo.gameObject.SetActive(false);
            _learnSkillBookGroup.InitListData(_unitVO);
            SetState(STATE.LEARN_BOOK);
            _learnedSkillListGroup.gameObject.SetActive(false);
            _learnSkillBookGroup.gameObject.SetActive(true);
            gameObject.Refresh();
        }

        private void OnSelectLearnSkillBookListItem(string itemCode)
        {
            // A null or empty item code hides the info panel; any other code must be a key of
            // ItemMasterDic, or the indexer throws.
            if (string.IsNullOrEmpty(itemCode)) _selectedSkillInfo.gameObject.SetActive(false);
            else
            {
                var itemMaster = MasterVO.Instance.ItemMasterDic[itemCode];
                var masterVO = itemMaster.activeAbilityMaster;
                _selectedSkillInfo.SetSkillBookAbilityMasterVO(masterVO, _unitVO);
                _selectedSkillInfo.gameObject.SetActive(true);
            }
        }

        private void OnSelectPowerSkillBookListItem(ActiveAbilityVO activeAbilityVO, List<ItemVO> selectedItems)
        {
            // The number of selected items is passed as the added experience, so three selected
            // books preview the skill with 3 more exp.
            _selectedSkillInfo.SetAfterProduceAbilityVO(activeAbilityVO, selectedItems.Count);
            if (!_selectedSkillInfo.gameObject.activeSelf) _selectedSkillInfo.gameObject.SetActive(true);
        }

        private void OnClickLearnSkillButton(ActiveAbilityMasterVO abilityMasterVO)
        {
            _learnSkillBookGroup.OnLearnSkill();
            _selectedSkillInfo.gameObject.SetActive(false);
        }

        private void OnClickToProduceSkillButton(ActiveAbilityVO abilityVO)
        {
            _learnedSkillListGroup.gameObject.SetActive(false);
            SetState(STATE.POWER_BOOK);
            _powerUpSkillBookGroup.InitListData(_unitVO, abilityVO);
            _powerUpSkillBookGroup.gameObject.SetActive(true);
            gameObject.Refresh();
        }

        private void OnClickProduceSkillButton(ActiveAbilityVO abilityVO)
        {
            _powerUpSkillBookGroup.OnPowerUpSkill();
            _selectedSkillInfo.ShowPowerUpEffect();
        }

        private void OnClickSetSkillButton(ActiveAbilityVO abilityVO)
        {
            // Choosing the skill that is already in the slot just closes the panel without saving.
            if (_abilityVO != null && abilityVO.active_ability_code == _abilityVO.active_ability_code)
            {
                Hide();
            }
            else
            {
                if (_abilityVO != null)
                {
                    // The chosen skill already sits in another slot, so the two trade positions:
                    // chosen at slot 2 and current at slot 1 end up at 1 and 2.
                    if (abilityVO.active)
                    {
                        int temp = abilityVO.position;
                        abilityVO.position = _abilityVO.position;
                        _abilityVO.position = temp;
                    }
                    else
                    {
                        // The chosen skill was unset, so it takes over the slot, and the replaced
                        // skill becomes unset with position 0.
                        abilityVO.position = _abilityVO.position;
                        abilityVO.active = true;
                        _abilityVO.active = false;
                        _abilityVO.position = 0;
                    }
                }
                else
                {
                    // Empty slot: the chosen skill goes straight into the target position.
                    abilityVO.position = _abilityPosition;
                    abilityVO.active = true;
                }
                App.proxy.activeAbilityProxy.Create(_unitVO, Hide);
            }
        }

        private void SetState(STATE state)
        {
            _state = state;
            // Only the header text changes here; the callers show and hide the groups.
            switch (_state)
            {
                case STATE.SET_SKILL:
                    _headerText.text = "スキルセット";
                    break;
                case STATE.POWER_SKILL:
                    _headerText.text = "スキル強化・習得";
                    break;
                case STATE.POWER_BOOK:
                    _headerText.text = "強化素材選択";
                    break;
                case STATE.LEARN_BOOK:
                    _headerText.text = "スキルの書一覧";
                    break;
            }
        }
        
        public void OnClickReturnButton()
        {
            switch (_state)
            {
                case STATE.SET_SKILL:
                case STATE.POWER_SKILL:
                    Hide();
                    break;
                case STATE.LEARN_BOOK:
                    _learnSkillBookGroup.Hide();
                    // Rebuilding the root from the stored fields also resets the state and the
                    // header text.
                    if(_showAsSet) ShowAsSet(_unitVO, _abilityVO, _abilityPosition);
                    else ShowAsPowerUp(_unitVO);
                    break;
                case STATE.POWER_BOOK:
                    _powerUpSkillBookGroup.Hide();
                    if(_showAsSet) ShowAsSet(_unitVO, _abilityVO, _abilityPosition);
                    else ShowAsPowerUp(_unitVO);
                    break;
            }
        }

        private void Hide()
        {
            // The hide callback runs before the unit and ability references are cleared.
            // _abilityPosition and _showAsSet keep their values until the next Show call
            // overwrites them.
            if (_onHide != null) _onHide();
            _unitVO = null;
            _abilityVO = null;
            gameObject.SetActive(false);
        }
    }
}
