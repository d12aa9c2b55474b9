/*
 * Lets the player pick several skill books to feed into one active ability, then performs the
 * power-up. InitListData keeps only matching books and expands each stack into one count-1 ItemVO
 * per copy. _selectedItemVOs is an ordered pick list whose positions become the badge numbers on
 * the cells. Each change to it refreshes the list and calls onSelected with the ability and the
 * current picks. OnPowerUpSkill sends the picked books to the proxy, plays effects and then
 * rebuilds with the upgraded ability.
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
    public class PowerUpSkillBookGroup : SkillBookGroup<PowerUpSkillBookListItemData>
    {
        [SerializeField] private PowerUpSkillBookScrollView _scrollView;
        [SerializeField] private SEData _powerUpSE;

        private Action<ActiveAbilityVO, List<ItemVO>> _onSelected;
        private UnitVO _unitVO;
        /// <summary>
        /// Picks in tap order. The same list instance goes to onSelected each time, so it keeps
        /// changing under any listener that holds on to it.
        /// </summary>
        private List<ItemVO> _selectedItemVOs = new List<ItemVO>();
        private ActiveAbilityVO _abilityVO;
        private List<PowerUpSkillBookListItemData> _currentDatas;

        public void Initialize(Action<ActiveAbilityVO, List<ItemVO>> onSelected)
        {
            _onSelected = onSelected;
        }

        public void InitListData(UnitVO unitVO, ActiveAbilityVO abilityVO)
        {
            _unitVO = unitVO;
            _abilityVO = abilityVO;
            // Keeps books of the same ability group as the target. It also keeps books whose
            // ability lists equipment type 98 and has the same rarity as the target ability.
            var items = App.core.items.Where(a => a.master.kind == (int)ItemMasterVO.ITEM_KIND.SKILL_BOOK && a.master.activeAbilityMaster != null && (a.master.activeAbilityMaster.group_code == abilityVO.master.group_code || (a.master.activeAbilityMaster.equipment_type.Contains(98.ToString()) && a.master.activeAbilityMaster.rarity == abilityVO.master.rarity)));
            List<ItemVO> targetItemVOs = new List<ItemVO>();
            items.ForEach(a =>
            {
                // One count-1 ItemVO per owned copy, so each copy can be picked on its own.
                for (int i = 0; i < a.num; i++)
                {
                    targetItemVOs.Add(new ItemVO(a.item_code, 1));
                }
            });

            // This calls the base overload taking the ItemVO list, not the callback setter above.
            Initialize(targetItemVOs);
            this.UpdateDatas();

            // Reports the current picks, which InitListData itself does not clear.
            if (_onSelected != null)
            {
                _onSelected(_abilityVO, _selectedItemVOs);
            }
        }

        protected override void UpdateScrollView(List<PowerUpSkillBookListItemData> listItemDatas)
        {
            _currentDatas = listItemDatas;
            _scrollView.Init(listItemDatas, false);
        }

        public override List<PowerUpSkillBookListItemData> CreateSkillBookListItemData()
        {
            var listItemDatas = base.CreateSkillBookListItemData();
            foreach (var listItemData in listItemDatas)
            {
                listItemData.onClick = OnClickSkillBookListItem;
                // The badge number is the 1-based position in the pick list, and 0 means not
                // picked. For example, with picks [A, B], B's cell shows 2.
                var index = _selectedItemVOs.IndexOf(listItemData.itemVO);
                if (index >= 0)
                {
                    listItemData.index = index + 1;
                }
                else
                {
                    listItemData.index = 0;
                }
            }

            return listItemDatas;
        }

        public void OnClickSkillBookListItem(ItemVO data)
        {
            // Tapping a picked copy removes it, and later badges shift down: removing A from [A,
            // B, C] turns B into 1 and C into 2. Tapping an unpicked copy adds it unless
            // IsMaxLevel reports true for the current pick count.
            var value = _selectedItemVOs.FirstOrDefault(a => a == data);
            if (value == null)
            {
                if (_abilityVO.IsMaxLevel(_selectedItemVOs.Count))
                {
                    ShortMessage.Show("これ以上レベルを上げることはできません。");
                }
                else
                {
                    _selectedItemVOs.Add(data);
                }
            }
            else
            {
                _selectedItemVOs.Remove(value);
            }

            this.UpdateDatas();
            if (_onSelected != null)
            {
                _onSelected(_abilityVO, _selectedItemVOs);
            }
        }

        public void OnPowerUpSkill()
        {
            // Picks are read from the last rendered list, so books reach the proxy in list order,
            // not in tap order.
            var datas = _currentDatas.Where(a => a.index > 0).ToList();
            if (datas.Count == 0) return;

            var bookList = datas.Select(a => a.itemVO.item_code).ToList();
            App.proxy.activeAbilityProxy.UseBook(_unitVO, _abilityVO.master.group_code, bookList, newAbilityVO =>
            {
                CanvasModal.Instance.Show(null);
                // Every live picked cell plays the vanish effect, and the rebuild waits 2.4
                // seconds for it.
                var listItems = GetComponent<ScrollRect>().content.GetComponentsInChildren<PowerUpSkillBookListItem>();
                var targetItems = listItems.Where(a => a.data.index > 0).ToList();
                SoundManager.Instance.PlaySE(_powerUpSE);
                if (targetItems.Count > 0)
                {
                    targetItems.ForEach(a => a.ShowEffect());
                    Utils.DelayCall(2.4f, () => OnEndPowerUp(newAbilityVO), false);
                }
                else
                {
                    OnEndPowerUp(newAbilityVO);
                }
            });
        }

        private void OnEndPowerUp(ActiveAbilityVO newAbilityVO)
        {
            CanvasModal.Instance.Hide();
            // The picks are cleared first so none carry over, and _abilityVO becomes the upgraded
            // ability so the filter and IsMaxLevel use it.
            _selectedItemVOs.Clear();
            _abilityVO = newAbilityVO;
            InitListData(_unitVO, newAbilityVO);
            ShortMessage.Show("スキルを強化しました");
        }

        public void Hide()
        {
            // Clearing here makes the next opening start with no picks.
            _selectedItemVOs.Clear();
            gameObject.SetActive(false);
        }
    }
}
