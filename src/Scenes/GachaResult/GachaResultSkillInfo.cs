/*
 * Shows a skill's details with an animation chosen by rarity. When the skill's
 * special_ability_code exists in the active ability master, it also shows a button that toggles
 * between the base skill and that special skill. ableToNext is true immediately when
 * lookBackOrSkip is set, and otherwise turns true one second after Set.
 */
using UnityEngine;
using Scenes.Shared;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.Sound;
using Jalriren.Util;

namespace Scenes.GachaResult
{
    public class GachaResultSkillInfo : MonoBehaviour
    {
        [SerializeField]
        private DetailSkillInfo _skillInfo;
        [SerializeField]
        private GameObject _switchButton;
        [SerializeField]
        private Text _switchButtonText;
        [SerializeField]
        private Animator _anim;

        private ActiveAbilityMasterVO _baseAbilityMasterVO;
        private bool _ableToNext;
        private bool _showSpecial;

        public bool ableToNext { get { return _ableToNext; } }

        public void Set(ActiveAbilityMasterVO masterVO, bool lookBackOrSkip)
        {
            _baseAbilityMasterVO = masterVO;

            // Each Set starts on the base skill, so the toggle state from a previous skill does
            // not carry over.
            _showSpecial = false;
            _ableToNext = lookBackOrSkip;
            // Rarity 1 and any unlisted value use the normal clip, 2 uses the gold clip, and 3
            // uses the plain Gacha_SkillResult clip.
            switch (masterVO.rarity)
            {
                case 1:
                    _anim.Play("Gacha_SkillResult_Normal");
                    break;
                case 2:
                    _anim.Play("Gacha_SkillResult_Gold");
                    break;
                case 3:
                    _anim.Play("Gacha_SkillResult");
                    break;
                default:
                    _anim.Play("Gacha_SkillResult_Normal");
                    break;
            }
            _skillInfo.Set(masterVO, 1.0f, 1.0f);

            // The switch button appears only when special_ability_code is a key in the master
            // dictionary, which is also what lets the lookup in OnClickSwitchButton succeed.
            if (MasterVO.Instance.ActiveAbilityMasterDic.ContainsKey(masterVO.special_ability_code))
            {
                _switchButton.SetActive(true);
                UpdateButtonLabel();
            }
            else
            {
                _switchButton.SetActive(false);
            }

            if (!lookBackOrSkip)
            {
                Utils.DelayCall(1f, delegate
                {
                    _ableToNext = true;
                });
            }
        }

        private void UpdateButtonLabel()
        {
            // The label names the view the button switches to, not the one currently on screen.
            _switchButtonText.text = _showSpecial ? "▶通常" : "▶リミットブレイク";
        }

        public void OnClickSwitchButton()
        {
            // Toggles the state, relabels the button, then redraws either the special or the base
            // skill and swaps the icon to match.
            _showSpecial = !_showSpecial;
            UpdateButtonLabel();
            if (_showSpecial)
            {
                _skillInfo.Set(MasterVO.Instance.ActiveAbilityMasterDic[_baseAbilityMasterVO.special_ability_code], 1.0f, 1.0f, true, false);
            }
            else
            {
                _skillInfo.Set(_baseAbilityMasterVO, 1.0f, 1.0f, false);
            }
            _skillInfo.IconSwap(_showSpecial);
        }
    }
}
