/*
 * Introduces a gacha's recommended items. Show loads the title image asynchronously, picks the
 * skill or weapon thumbnail from recommended_kind and shows the first recommended item in a skill
 * or weapon detail panel. When there is more than one item, Update rotates to the next one every
 * 10 seconds, and a tap on the area rotates at once. Each rotation is a coroutine that plays an
 * out animation, swaps the item and plays an in animation. Dispose resets the timer and index and
 * disposes the image load and any running rotation, and both Show and Hide call it first.
 */
using Jalriren.Core;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Scenes.Shared;
using System;

namespace Scenes.Gacha
{
    public class ItemIntroduction : MonoBehaviour
    {
        [SerializeField]
        private GameObject _skillThumbnailGO;
        [SerializeField]
        private GameObject _weaponThumbnail;
        [SerializeField]
        private DetailSkillInfo _detailSkillInfo;
        [SerializeField]
        private DetailWeaponInfo _detailWeaponInfo;
        [SerializeField]
        private RawImage _titleImage;
        [SerializeField]
        private Animator _anim;
        
        private GachaMasterVO _gachaMaster;
        /// <summary>
        /// Index into filtered_recommended_item_codes of the item on display.
        /// </summary>
        private int _currentDispIndex;
        private float _dispSec;
        /// <summary>
        /// The running rotation coroutine, or null when none is running. Taps are ignored while it
        /// is set.
        /// </summary>
        private IEnumerator _switchPageOp;
        /// <summary>
        /// Handle of the pending title image load, disposed when Show runs again or the view is
        /// hidden.
        /// </summary>
        private IDisposable _titleImageLoading;
        private string _recommendedKindCode;

        public bool showRecommendedSkill
        {
            get
            {
                return _detailSkillInfo.gameObject.activeSelf;
            }
        }

        public string recommendedKindCode
        {
            get {
                return _recommendedKindCode;
            }
        }

        public void Show(GachaMasterVO gachaMaster)
        {
            Dispose();
            _gachaMaster = gachaMaster;
            gameObject.Refresh();
            _skillThumbnailGO.SetActive(gachaMaster.recommended_kind == GachaMasterVO.RECOMMENDED_KIND.SKILL);
            _weaponThumbnail.SetActive(gachaMaster.recommended_kind == GachaMasterVO.RECOMMENDED_KIND.WEAPON);
            // The image stays hidden until the asset bundle callback supplies the texture.
            _titleImage.enabled = false;
            _titleImageLoading = SceneLoader.Instance.LoadAssetBundleAsync(gachaMaster.title_label_path, (a) => {
                _titleImage.texture = a as Texture2D;
                _titleImage.enabled = true;
            });
            SetRecommendItemInfo(0);
        }

        private void SetRecommendItemInfo(int index)
        {
            // An index past the end leaves the current display unchanged.
            if (_gachaMaster.filtered_recommended_item_codes.Count <= index) return;
            _currentDispIndex = index;
            var itemMasterVO = MasterVO.Instance.ItemMasterDic[_gachaMaster.filtered_recommended_item_codes[index]];
            _detailSkillInfo.gameObject.SetActive(itemMasterVO.kind == (int)ItemMasterVO.ITEM_KIND.SKILL_BOOK);
            _detailWeaponInfo.gameObject.SetActive(itemMasterVO.kind == (int)ItemMasterVO.ITEM_KIND.WEAPON);
            _recommendedKindCode = itemMasterVO.kind_code;
            switch ((ItemMasterVO.ITEM_KIND)itemMasterVO.kind)
            {
                case ItemMasterVO.ITEM_KIND.SKILL_BOOK:
                    // kind_code is parsed as the integer key into the ability or weapon master.
                    // Other kinds hide both panels and set nothing.
                    _detailSkillInfo.Set(MasterVO.Instance.ActiveAbilityMasterDic[int.Parse(itemMasterVO.kind_code)]);
                    break;
                case ItemMasterVO.ITEM_KIND.WEAPON:
                    _detailWeaponInfo.Set(MasterVO.Instance.WeaponMasterDic[int.Parse(itemMasterVO.kind_code)]);
                    break;
                default:
                    break;
            }
        }

        private void StartSwitchRecommendedItem()
        {
            _switchPageOp = SwitchRecommendedItem();
            StartCoroutine(_switchPageOp);
        }

        private IEnumerator SwitchRecommendedItem()
        {
            _anim.Play("Gacha_info_anime_out");
            // Waits for the length of the animator's current state on layer 0 before swapping the
            // item.
            yield return new WaitForSeconds(_anim.GetCurrentAnimatorStateInfo(0).length);
            // Wraps around, so with 3 items index 2 advances to 0.
            _currentDispIndex = (_currentDispIndex + 1) % _gachaMaster.filtered_recommended_item_codes.Count;
            SetRecommendItemInfo(_currentDispIndex);
            _anim.Play("Gacha_info_anime_in");
            yield return new WaitForSeconds(_anim.GetCurrentAnimatorStateInfo(0).length);
            // Clearing the handle lets taps start a rotation again.
            _switchPageOp = null;
        }

        private void Update()
        {
            _dispSec += Time.deltaTime;
            // Update reads _gachaMaster every frame, so it needs Show to have run first. With one
            // item or none, nothing rotates.
            if (_gachaMaster.filtered_recommended_item_codes.Count <= 1) return;
            if (_dispSec > 10f)
            {
                _dispSec = 0;
                StartSwitchRecommendedItem();
            }
        }

        public void OnClickRecommendedArea()
        {
            if (_gachaMaster.filtered_recommended_item_codes.Count <= 1) return;
            if (_switchPageOp != null) return;
            // Resetting the timer makes the automatic rotation wait a full 10 seconds after a tap.
            _dispSec = 0;
            StartSwitchRecommendedItem();
        }

        public void Hide()
        {
            Dispose();
            gameObject.SetActive(false);
        }

        public void Dispose()
        {
            _dispSec = 0;
            _currentDispIndex = 0;
            if(_titleImageLoading != null)
            {
                _titleImageLoading.Dispose();
                _titleImageLoading = null;
            }
            if(_switchPageOp != null)
            {
                StopCoroutine(_switchPageOp);
                _switchPageOp = null;
            }
        }
    }
}
