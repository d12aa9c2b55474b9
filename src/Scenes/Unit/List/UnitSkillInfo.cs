/*
 * Shows the details of one skill in one of three modes: a learned ability (SetLearnedAbilityVO), a
 * preview of that ability after adding material experience (SetAfterProduceAbilityVO), or a skill
 * book the unit could learn (SetSkillBookAbilityMasterVO). Each mode decides which of the learn,
 * to-produce, produce and set buttons are visible or interactable, then refreshes the master,
 * level and difference sections. The button handlers confirm the action or check slot locks, then
 * call the four callbacks given to Initialize. The limit button switches the display between the
 * base master and its special master, which are tracked in two master fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.SceneController;
using Jalriren.VO;
using Jalriren.Core;
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared;
using Jalriren.Util;

namespace Scenes.Unit.List
{
    public class UnitSkillInfo : MonoBehaviour
    {
        /// <summary>
        /// Shared lock message; SkillBuildGroup also shows it when the target slot is locked.
        /// </summary>
        public static string LOCKED_SKILL_SLOT_DESC = "親愛Lvを上げることでスキルロックが開放されます";

        /// <summary>
        /// NORMAL shows an interactable set button, INACTIVE hides it, and LOCK shows it disabled
        /// with the lock icon. Callers pass the value cast to int.
        /// </summary>
        public enum SET_BUTTON_STATE
        {
            NORMAL = 0,
            INACTIVE = 1,
            LOCK = 2
        }
        
        [SerializeField] private DetailSkillInfo _skillInfo;
        [SerializeField] private GameObject _activeAbilityInfoGO;
        [SerializeField] private Text _levelText;
        [SerializeField] private Image _expGauge;
        [SerializeField] private Text _expText;
        [SerializeField] private Text _mpText;
        [SerializeField] private Text _tpText;
        [SerializeField] private Text _ctText;
        [SerializeField] private Button _limitButton;
        [SerializeField] private Text _limitText;
        [SerializeField] private Button _learnButton;
        [SerializeField] private Button _toProoduceButton;
        [SerializeField] private Button _produceButton;
        [SerializeField] private Button _setButton;
        [SerializeField] private GameObject _lockIcon;
        [SerializeField] private GameObject _produceEffectGO;

        private Action<ActiveAbilityMasterVO> _onClickLearnButton;
        private Action<ActiveAbilityVO> _onClickToProduceButton;
        private Action<ActiveAbilityVO> _onClickProduceButton;
        private Action<ActiveAbilityVO> _onClickSetButton;
        private UnitVO _unitVO;
        private ActiveAbilityVO _abilityVO;
        /// <summary>
        /// _abilityMasterVO is the base master of the current skill; _showAbilityMasterVO is the
        /// one displayed, either that same master or its special master.
        /// </summary>
        private ActiveAbilityMasterVO _abilityMasterVO;
        private ActiveAbilityMasterVO _showAbilityMasterVO;

        /// <summary>
        /// True while the special master is displayed. Both fields must be set, so this is only
        /// read after one of the Set methods has run.
        /// </summary>
        private bool showSpecial => _abilityMasterVO.code != _showAbilityMasterVO.code;
        
        public void Initialize(Action<ActiveAbilityMasterVO> onClickLearnButton, Action<ActiveAbilityVO> onClickToProduceButton, Action<ActiveAbilityVO> onClickProduceButton, Action<ActiveAbilityVO> onClickSetButton)
        {
            _onClickLearnButton = onClickLearnButton;
            _onClickToProduceButton = onClickToProduceButton;
            _onClickProduceButton = onClickProduceButton;
            _onClickSetButton = onClickSetButton;
        }

        public void SetLearnedAbilityVO(ActiveAbilityVO abilityVO, int buttonState)
        {
            _abilityVO = abilityVO;
            // Both masters start out equal, so each Set method returns the display to the normal
            // version.
            _abilityMasterVO = _showAbilityMasterVO = abilityVO.master;
            UpdateAbilityMasterUI(false);
            // Element 1 of the returned list is the experience within the current level; with 0
            // added exp, it is the ability's own progress.
            UpdateAbilityUI(abilityVO, abilityVO.GetLevelAndFractionExpHash(0)[1], false, false);
            UpdateDiffUI(0, 0, 0);
            _produceButton.gameObject.SetActive(false);
            _toProoduceButton.gameObject.SetActive(true);
            _setButton.gameObject.SetActive(buttonState != (int)SET_BUTTON_STATE.INACTIVE);
            bool locked = buttonState == (int)SET_BUTTON_STATE.LOCK;
            _setButton.interactable = !locked;
            _lockIcon.SetActive(locked);
            _learnButton.gameObject.SetActive(false);
        }

        public void SetAfterProduceAbilityVO(ActiveAbilityVO abilityVO, int addExp)
        {
            ActiveAbilityVO tempAbilityVO = new ActiveAbilityVO();
            // Element 0 is the level reached and element 1 the leftover exp after adding addExp.
            // The preview uses the master of the same group_code at that level.
            List<int> levelAndFractionExp = abilityVO.GetLevelAndFractionExpHash(addExp);
            tempAbilityVO.active_ability_code = MasterVO.Instance.active_ability_masters.FirstOrDefault(a => a.group_code == abilityVO.master.group_code && a.level == levelAndFractionExp[0]).code;
            // _abilityVO now points at the preview object, so the produce confirm callback
            // receives the preview rather than the unit's own ability.
            _abilityVO = tempAbilityVO;
            _abilityMasterVO = _showAbilityMasterVO = tempAbilityVO.master;
            UpdateAbilityMasterUI(false);
            UpdateAbilityUI(tempAbilityVO, levelAndFractionExp[1], tempAbilityVO.level > abilityVO.level, addExp > 0);
            // Differences are preview minus current: mp going from 12 to 15 shows 3, and unchanged
            // values hide their rows.
            UpdateDiffUI(tempAbilityVO.mp - abilityVO.mp, tempAbilityVO.master.special_point - abilityVO.master.special_point, tempAbilityVO.recast_sec - abilityVO.recast_sec);
            _produceButton.gameObject.SetActive(true);
            _toProoduceButton.gameObject.SetActive(false);
            _setButton.gameObject.SetActive(false);
            _learnButton.gameObject.SetActive(false);
            // With no materials selected, the produce button stays visible but disabled, and
            // OnClickDisableProdceButton shows the prompt.
            _produceButton.interactable = addExp > 0;
        }

        public void SetSkillBookAbilityMasterVO(ActiveAbilityMasterVO abilityMaster, UnitVO unitVO)
        {
            _unitVO = unitVO;
            _abilityVO = null;
            _abilityMasterVO = _showAbilityMasterVO = abilityMaster;
            UpdateAbilityMasterUI(false);
            // A skill book has no learned ability yet, so the level and exp section is hidden.
            UpdateAbilityUI(null, 0, false, false);
            UpdateDiffUI(0, 0, 0);
            _produceButton.gameObject.SetActive(false);
            _toProoduceButton.gameObject.SetActive(false);
            _setButton.gameObject.SetActive(false);
            _learnButton.gameObject.SetActive(true);
            // Learning is allowed only when the unit master accepts this skill and no learned
            // ability shares its group_code, so a group cannot be learned twice at different
            // levels.
            _learnButton.interactable = _unitVO.unitMaster.AbleToLearnSkill(abilityMaster) && !_unitVO.active_abilities.Exists(a => a.master.group_code == abilityMaster.group_code);
        }
        
        public void UpdateAbilityMasterUI(bool ignoreUpdateSkillIcon)
        {
            // The display uses the shown master, while the limit button check below uses the base
            // master's special_ability_code.
            _skillInfo.Set(_showAbilityMasterVO, ignoreIcon: ignoreUpdateSkillIcon);
            _skillInfo.IconSwap(showSpecial);
            if (MasterVO.Instance.ActiveAbilityMasterDic.ContainsKey(_abilityMasterVO.special_ability_code))
            {
                _limitButton.gameObject.SetActive(true);
                
                if (showSpecial)
                {
                    _limitText.text = "通常";
                }
                else
                {
                    _limitText.text = "リミットブレイク";
                }
                // After the text changes, the label is resized to its preferred width and keeps
                // its height.
                _limitText.GetRectTransform().sizeDelta = new Vector2(_limitText.preferredWidth, _limitText.GetRectTransform().sizeDelta.y);
            }
            else
            {
                _limitButton.gameObject.SetActive(false);
            }
        }

        public void UpdateAbilityUI(ActiveAbilityVO abilityVO, int fractionExp, bool addedLevel, bool addedExp)
        {
            if (abilityVO != null)
            {
                // The cap shown is the last key enumerated from ActiveAbilityLevelMasterDic; a
                // raised level is drawn in color.
                if(addedLevel) _levelText.text = $"Lv.<color=#fce14e>{abilityVO.level}</color>/{MasterVO.Instance.ActiveAbilityLevelMasterDic.Keys.Last()}";
                else _levelText.text = $"Lv.{abilityVO.level}/{MasterVO.Instance.ActiveAbilityLevelMasterDic.Keys.Last()}";
                if (abilityVO.master.isMaxLevel)
                {
                    _expGauge.fillAmount = 1;
                    if(addedExp) _expText.text = $"<color=#fce14e>Max!</color>";
                    else _expText.text = $"Max!";
                }
                else
                {
                    // The gauge is leftover exp over the level's required_exp, so 30 of 120 gives
                    // 0.25.
                    _expGauge.fillAmount = (float)fractionExp / (float)abilityVO.master.levelMaster.required_exp;
                    if(addedExp) _expText.text = $"Exp.<color=#fce14e>{fractionExp}</color>/{abilityVO.master.levelMaster.required_exp}";
                    else _expText.text = $"Exp.{fractionExp}/{abilityVO.master.levelMaster.required_exp}";
                }
                _activeAbilityInfoGO.SetActive(true);
            }
            else _activeAbilityInfoGO.SetActive(false);
        }

        /// <summary>
        /// A value of 0 hides the parent object of its row. Other values are written with
        /// int.ToString, so a drop of 2 reads -2 and a rise of 2 has no plus sign.
        /// </summary>
        public void UpdateDiffUI(int mp, int tp, int ct)
        {
            if (mp == 0)
            {
                _mpText.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                _mpText.transform.parent.gameObject.SetActive(true);
                _mpText.text = mp.ToString();
            }

            if (tp == 0)
            {
                _tpText.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                _tpText.transform.parent.gameObject.SetActive(true);
                _tpText.text = tp.ToString();
            }
            
            if (ct == 0)
            {
                _ctText.transform.parent.gameObject.SetActive(false);
            }
            else
            {
                _ctText.transform.parent.gameObject.SetActive(true);
                _ctText.text = ct.ToString();
            }
        }

        public void OnClickSpecalButton()
        {
            // Switches between the base and special master when a special master exists; otherwise
            // it only refreshes the display. The icon sprite is not reloaded, but IconSwap still
            // follows showSpecial.
            if (MasterVO.Instance.ActiveAbilityMasterDic.ContainsKey(_abilityMasterVO.special_ability_code))
            {
                if (showSpecial)
                {
                    _showAbilityMasterVO = _abilityMasterVO;
                }
                else
                {
                    _showAbilityMasterVO = MasterVO.Instance.ActiveAbilityMasterDic[_abilityMasterVO.special_ability_code];
                }
            }
            UpdateAbilityMasterUI(true);
        }

        public void OnClickSetButton()
        {
            // A skill already placed in a slot (position above 0) is checked against its owning
            // unit, found by searching every unit's set abilities. If that slot is locked, the
            // message is shown and the callback is skipped.
            if (_abilityVO.position > 0)
            {
                var unit = App.core.unitVOs.Find(a => a.settedActiveAbilityVOs.Contains(_abilityVO));
                if (unit != null && !unit.unlocked_active_ability_positions.Contains(_abilityVO.position))
                {
                    ShortMessage.Show(LOCKED_SKILL_SLOT_DESC);
                    return;
                }
            }
            
            if (_onClickSetButton != null) _onClickSetButton(_abilityVO);
        }

        public void OnClickSetButtonWhenInteractable()
        {
            // Shows the lock message without any checks.
            ShortMessage.Show(LOCKED_SKILL_SLOT_DESC);
        }

        public void OnClickLearnButton()
        {
            // The learn callback runs only on confirm and receives the base master, even while the
            // special master is displayed.
            YesNoDialog yesNoDialog = YesNoDialog.Build(
                "スキル習得",
                "スキルの書を消費して、スキルを習得します。\nよろしいですか？",
                () =>
                {
                    if (_onClickLearnButton != null) _onClickLearnButton(_abilityMasterVO);
                },
                null,
                "決定",
                "戻る");
            DialogManager.Open(yesNoDialog);
        }
        
        public void OnClickToProduceButton()
        {
            if(_onClickToProduceButton != null) _onClickToProduceButton(_abilityVO);
        }

        public void OnClickProduceButton()
        {
            YesNoDialog yesNoDialog = YesNoDialog.Build(
                "スキル強化",
                "スキルを強化してよろしいですか？\n※素材にしたアイテムは無くなります。",
                () =>
                {
                    if (_onClickProduceButton != null) _onClickProduceButton(_abilityVO);
                },
                null,
                "決定",
                "戻る");
            DialogManager.Open(yesNoDialog);
        }

        public void ShowPowerUpEffect()
        {
            // Calls Refresh on the effect object, then passes DelayCall a 2.4f delay with a
            // callback that deactivates the object.
            _produceEffectGO.Refresh();
            Utils.DelayCall(2.4f, () =>
            {
                _produceEffectGO.SetActive(false);
            });
        }

        public void OnClickDisableLearnButton()
        {
            // Explains why the learn button is disabled. It tests the same two conditions as
            // SetSkillBookAbilityMasterVO in the same order, using the unit stored there; if
            // neither holds, nothing is shown.
            if (!_unitVO.unitMaster.AbleToLearnSkill(_abilityMasterVO))
            {
                ShortMessage.Show($"{_unitVO.unitMaster.name}は{_abilityMasterVO.name}を習得することができません");
            }
            else if (_unitVO.active_abilities.Exists(a =>  a.master.group_code == _abilityMasterVO.group_code))
            {
                ShortMessage.Show("すでに習得しています");
            }
        }

        public void OnClickDisableProdceButton()
        {
            ShortMessage.Show("強化素材を選択してください");
        }
    }
}
