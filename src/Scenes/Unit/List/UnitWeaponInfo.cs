/*
 * Extends WeaponInfoModule with an equip button and a comparison against the weapon the unit held
 * before, for a weapon chosen for that unit. The three-argument Set stores the unit and the
 * previous weapon, runs the base Set, and refreshes either the weapon view or the unit status view
 * depending on the mode. It then enables equipping only when allowed.
 */
using System;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared;
using Jalriren.SceneController;
using System.Linq;

namespace Scenes.Unit.List
{
    public class UnitWeaponInfo : WeaponInfoModule
    {
        [SerializeField] private Button _equipButton;

        private WeaponVO _beforeWeaponVO;
        private UnitVO _unitVO;
        private Action<WeaponVO> _onClickEquipButton;

        public void Initialize(Action<WeaponVO> onClickEquipButton, Action<WeaponVO> onClickToProduceButton, Action<WeaponVO> onClickProduceButton, Action<WeaponVO> onClickAutoSelectButton, Action onUpdate)
        {
            _onClickEquipButton = onClickEquipButton;
            // Only the equip callback is kept here; the other callbacks go to the base Initialize.
            Initialize(onClickToProduceButton, onClickProduceButton, onClickAutoSelectButton, onUpdate);
        }
        
        public void Set(WeaponVO newWeaponVO, WeaponVO beforeWeaponVO, UnitVO unitVO)
        {
            _beforeWeaponVO = beforeWeaponVO;
            _unitVO = unitVO;
            base.Set(newWeaponVO);
            if (_mode == MODE.WEAPON)
            {
                UpdateWeaponUI(0);
            }
            else if (_mode == MODE.UNIT)
            {
                UpdateAfterEquipUnitStatusUI();
            }
            // Equip is enabled only if the unit may equip the weapon and does not already hold it.
            _equipButton.interactable = unitVO.AbleToEquipWeapon(newWeaponVO) && newWeaponVO.unit_id != _unitVO.id;
            _equipButton.gameObject.SetActive(true);
        }

        public override void Set(WeaponVO newWeaponVO)
        {
            // This overload shows the button but leaves its interactable state as the last
            // three-argument Set left it.
            _equipButton.gameObject.SetActive(true);
            base.Set(newWeaponVO);
        }

        public override void SetAsProduce(WeaponVO newWeaponVO, int addExp)
        {
            _equipButton.gameObject.SetActive(false);
            base.SetAsProduce(newWeaponVO, addExp);
        }

        void UpdateAfterEquipUnitStatusUI()
        {
            UpdateAfterEquipUnitStatusUI(_unitVO);
        }

        protected override void SetStatusDif()
        {
            // With no previous weapon, the baseline is zeroStatus, so every stat of the new weapon
            // counts as a gain. Each differing stat and attribute resistance is added to its
            // display and its diff marker is shown.
            var baseStatusVO = _beforeWeaponVO != null ? _beforeWeaponVO.statusVO : zeroStatus;
            _statusDiffDisplay.SetData(baseStatusVO, _newWeaponVO.statusVO);
            _statusDiffDisplay.statusKindToDiffValue.ForEach(dic =>
            {
                _statusDisplay.AddStatus(dic.Key, dic.Value);
                _statusDiffDisplay.ShowObject(dic.Key);
            });
            _attrRegistDiffDisplay.SetData(baseStatusVO, _newWeaponVO.statusVO);
            _attrRegistDiffDisplay.GetAttrRegistKindToDiffValue().ForEach(dic =>
            {
                _attrRegistDisplay.AddAttrRegist(dic.Key, dic.Value);
                _attrRegistDiffDisplay.ShowObject(dic.Key);
            });
        }
        
        public void OnClickEquipButton()
        {
            if (_onClickEquipButton != null) _onClickEquipButton(_newWeaponVO);
        }

        public void OnClickDisableEquipButton()
        {
            if (!_unitVO.AbleToEquipWeapon(_newWeaponVO))
            {
                // When only the ability requirement fails, the message names the skill whose
                // group_code equals the first required ability code for the weapon's attribute
                // group at its current level.
                if (_unitVO.AbleToEquipWeaponExceptAbility(_newWeaponVO.master))
                {
                    var targetAttribute = MasterVO.Instance.WeaponAttributeMasterDic[_newWeaponVO.master.weapon_attribute_group_code][_newWeaponVO.level];
                    var activeAbilityMasterVO = MasterVO.Instance.active_ability_masters.FirstOrDefault(a => a.group_code == targetAttribute.required_active_ability_codes[0]);
                    ShortMessage.Show($"{activeAbilityMasterVO.name}を習得した魔神のみ装着することができます");
                }
                else
                {
                    ShortMessage.Show($"{_unitVO.unitMaster.name}は{_newWeaponVO.master.name}を装着できません");
                }
            }
            else if(_newWeaponVO.unit_id == _unitVO.id)
            {
                ShortMessage.Show("すでに装備済みです");
            }
        }

        protected override void Reset()
        {
            // Rebuilds the view from the stored new weapon, previous weapon and unit.
            Set(_newWeaponVO, _beforeWeaponVO, _unitVO);
        }
    }
}
