/*
 * Shows one gacha reward as a footer entry with a selection cursor and reports clicks back through
 * a callback. Init picks the icon by what the reward carries, checking item first, then weapon,
 * then unit. A reward with both an item and a unit is therefore drawn from the item. Every entry
 * starts selected, and callers clear the cursor with InActiveSelectedCursor when another entry is
 * added or chosen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.SceneController;
using Scenes.Shared.Icon;
using Jalriren.VO;
using Scenes.Shared;

namespace Scenes.GachaResult
{
    public class FooterGachaRewardListItem : MonoBehaviour
    {
        [SerializeField]
        private SimpleUnitIcon _unitIcon;
        [SerializeField]
        private RarityIcon _rarity;
        [SerializeField]
        private UnitKindIcon _kindIcon;
        [SerializeField]
        private GameObject _heartGO;
        [SerializeField]
        private GameObject _newGO;
        [SerializeField]
        private GameObject _rareParticleGO;
        [SerializeField]
        private ItemIconBase _weaponIcon;
        [SerializeField]
        private SkillIconCreator _skillIcon;
        [SerializeField]
        private ItemIcon _itemIcon;
        [SerializeField]
        private GameObject _selectedCursor;

        private GachaResultRewardVO _reward;
        private Action<GachaResultRewardVO> _onClick;

        public GachaResultRewardVO reward{ get { return _reward; } }

        public void Init(GachaResultRewardVO reward, Action<GachaResultRewardVO> onClick)
        {
            _reward = reward;
            _onClick = onClick;
            if (reward.item != null)
            {
                // ユニットの場合
                if (reward.item.master.kind == (int)ItemMasterVO.ITEM_KIND.SOUL)
                {
                    // A unit received as a SOUL item is drawn as that unit with the heart marker
                    // instead of the new marker.
                    SetUnit(MasterVO.Instance.UnitMasterDic[reward.item.master.kind_code.ToString()], true);
                }
                else if (reward.item.master.kind == (int)ItemMasterVO.ITEM_KIND.SKILL_BOOK)
                {
                    _skillIcon.gameObject.SetActive(true);
                    _skillIcon.SetBy(MasterVO.Instance.ActiveAbilityMasterDic[int.Parse(reward.item.master.kind_code)]);
                }
                // アイテムの場合
                else
                {
                    _itemIcon.gameObject.SetActive(true);
                    // Plain items also show the reward quantity on the icon.
                    _itemIcon.Initialize(reward.item.item_code, 128f, reward.quantity);
                }
            }
            // 武器の場合
            else if (reward.weapon != null)
            {
                _weaponIcon.gameObject.SetActive(true);
                _weaponIcon.InitializeBase(reward.weapon.master.itemMaster.code);
            }
            // ユニットの場合
            else if (reward.unit != null)
            {
                // A unit received directly shows the new marker.
                SetUnit(reward.unit.unitMaster, false);
            }
            _rareParticleGO.SetActive(reward.isRare);
            _selectedCursor.SetActive(true);
        }

        public void InActiveSelectedCursor()
        {
            _selectedCursor.SetActive(false);
        }

        private void SetUnit(UnitMasterVO unitMaster, bool heart)
        {
            _unitIcon.Set(unitMaster.code);
            _rarity.SetIcon(unitMaster.rarity);
            _kindIcon.Set(unitMaster.kind);

            // The heart and new markers are mutually exclusive: exactly one of them is active.
            _heartGO.SetActive(heart);
            _newGO.SetActive(!heart);

            _unitIcon.gameObject.SetActive(true);
        }

        public void OnClick()
        {
            // Clicking the already selected entry does nothing. Otherwise the cursor is set before
            // the callback runs, and the callback then clears the other entries' cursors.
            if (_selectedCursor.activeSelf)
            {
                return;
            }
            _selectedCursor.SetActive(true);
            if (_onClick != null)
            {
                _onClick(_reward);
            }
        }
    }
}
