/*
 * Pages through active skills in a carousel, with one DetailSkillInfo per skill code. Set builds
 * one page per code, adds page dots when there is more than one page and shows page 1. The
 * carousel calls UpdateActiveAbility with 1-based page numbers, which shows only that page's info,
 * moves the active dot and updates the arrows. Each page's toggle button swaps between the skill
 * and its special ability through OnClickSwitchLimitButton, and _showLimit records which of the
 * two is shown.
 */
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared;
using Scenes.Shared.Icon;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Gacha
{
    public class GachaSkillsDetailInfo : MonoBehaviour
    {
        [SerializeField]
        Shared.CarouselScrollView _carouselScrollView;
        [SerializeField]
        GameObject _skillInfoPrefab;
        [SerializeField]
        GameObject _activeDotPrefab;
        [SerializeField]
        GameObject _inActiveDotPrefab;
        [SerializeField]
        GameObject _rightArrowGO;
        [SerializeField]
        GameObject _leftArrowGO;
        [SerializeField]
        GameObject _nonSkillTextGO;

        /// <summary>
        /// Clone of the active-dot template that marks the current page by its sibling position. It
        /// stays null when only one page exists.
        /// </summary>
        Transform _activeDot;

        List<DetailSkillInfo> _skillInfos = new List<DetailSkillInfo>();
        List<int> _activeAbilityCodes;
        bool _showLimit;

        public void Set(List<int> activeAbilityCodes)
        {
            _activeAbilityCodes = activeAbilityCodes;
            
            // With no codes, only the no-skill text is visible, and the carousel and both arrows
            // are hidden.
            if (_activeAbilityCodes == null || _activeAbilityCodes.Count == 0)
            {
                _nonSkillTextGO.gameObject.SetActive(true);
                _carouselScrollView.gameObject.SetActive(false);

                _rightArrowGO.SetActive(false);
                _leftArrowGO.SetActive(false);
                return;
            }
            _nonSkillTextGO.SetActive(false);

            for (int i = 0; i < activeAbilityCodes.Count; i++)
            {
                GameObject go = Instantiate(_skillInfoPrefab, _carouselScrollView.content);
                var activeSkill = go.GetComponent<DetailSkillInfo>();
                _skillInfos.Add(activeSkill);
            }

            _carouselScrollView.Initialize(UpdateActiveAbility, 1);

            // Dots are built only when there is more than one page. One code gives one child, so
            // no dots are made and the carousel component is disabled.
            if (_carouselScrollView.content.childCount > 1)
                CreatePageDot(activeAbilityCodes.Count, 0);
            else
                _carouselScrollView.enabled = false;

            if (_carouselScrollView.content.childCount > 0)
                UpdateActiveAbility(1);
        }

        private void UpdateActiveAbility(int page)
        {
            // Carousel pages start at 1 and lists at 0, so page 3 maps to index 2.
            var convertPage = page - 1;

            var ability = MasterVO.Instance.ActiveAbilityMasterDic[_activeAbilityCodes[convertPage]];

            _skillInfos.ForEach(a => {
                a.gameObject.SetActive(false);
            });

            _skillInfos[convertPage].Set(ability);
            _skillInfos[convertPage].gameObject.SetActive(true);
            _skillInfos[convertPage].FindDeep("LimitSkillIcon", true).transform.SetAsFirstSibling();

            // The sibling index is the page index plus 2, so index 2 puts the active dot at
            // sibling 4 in the dot parent.
            if (_activeDot != null)
                _activeDot.SetSiblingIndex(convertPage + 2);

            // With 3 codes, index 0 shows only the right arrow and index 2 shows only the left.
            _leftArrowGO.SetActive(convertPage > 0);
            _rightArrowGO.SetActive(convertPage < _activeAbilityCodes.Count - 1);

            var switchButton = _skillInfos[convertPage].FindDeep("LimitNormalToggle", true).GetComponent<Button>();
            // The toggle appears only when the ability's special_ability_code has its own entry in
            // the master dictionary.
            switchButton.gameObject.SetActive(MasterVO.Instance.ActiveAbilityMasterDic.ContainsKey(ability.special_ability_code));
            // Clearing the listeners first keeps one handler per button even when a page is shown
            // again.
            switchButton.onClick.RemoveAllListeners();
            switchButton.onClick.AddListener(()=> OnClickSwitchLimitButton(switchButton));
            // Each page change starts back on the normal ability.
            _showLimit = false;
        }

        public void OnClickSwitchLimitButton(Button button)
        {
            // Reads the current page from the carousel rather than from a stored index.
            var convertPage = _carouselScrollView.page - 1;
            var ability = MasterVO.Instance.ActiveAbilityMasterDic[_activeAbilityCodes[convertPage]];

            if (!_showLimit)
            {
                var toAbility = MasterVO.Instance.ActiveAbilityMasterDic[ability.special_ability_code];
                // Shows the special ability with the extra arguments and moves the LimitSkillIcon
                // object to the last sibling. The else branch restores the normal ability and puts
                // that icon first.
                _skillInfos[convertPage].Set(toAbility, 1f, 1f, true);
                _skillInfos[convertPage].FindDeep("LimitSkillIcon", true).transform.SetAsLastSibling();
            }
            else
            {
                _skillInfos[convertPage].Set(ability);
                _skillInfos[convertPage].FindDeep("LimitSkillIcon", true).transform.SetAsFirstSibling();
            }

            var text = button.FindDeep("Text", true).GetComponent<Text>();
            _showLimit = !_showLimit;
            // The label names the view not on screen: the limit-break text while the normal
            // ability shows, and the normal text while the special one shows.
            text.text = !_showLimit ? "▶リミットブレイク" : "▶通常";
        }

        private void CreatePageDot(int totalIndex, int index)
        {
            for (int i = 0; i < totalIndex; ++i)
            {
                Transform prefab;
                if (i == index)
                {
                    // Clones go under the templates' own parent and are activated explicitly, so
                    // they show whatever the templates' active state is.
                    prefab = Instantiate(_activeDotPrefab, _activeDotPrefab.transform.parent).transform;
                    _activeDot = prefab;
                }
                else
                    prefab = Instantiate(_inActiveDotPrefab, _inActiveDotPrefab.transform.parent).transform;

                prefab.gameObject.SetActive(true);
            }
        }
    }
}
