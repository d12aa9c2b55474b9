/*
 * Lets the player pick a fixed number of items for a select-type gacha. Initialize builds the item
 * list from the step master's gacha items, wires click and long-press handlers, and sets the
 * labels from the first item's kind. A click toggles an item up to _selectMaxNum,
 * UpdateSelectedIcon redraws the selected strip and counter, and OnClickDecide goes on only at
 * exactly that count, through a yes/no confirmation that calls the stored callback.
 */
using System;
using System.Collections.Generic;
using Jalriren.SceneController;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Gacha
{
    public class GachaSelectScreen : ScreenBase
    {
		[SerializeField]
		GachaSelectUnitListWindow _gachaSelectUnitList;
		[SerializeField]
		GachaSelectUnitListItem _selectedUnitIconBase;
		[SerializeField]
		Transform _selectedUnitIconParent;

		[SerializeField] private UnitInfoDialog _unitInfoDialog = null;
        [SerializeField] private GachaSkillInfoDialog _gachaSkillsDetailInfo = null;

		[SerializeField]
		Text _titleText;
		[SerializeField]
		Text _subText;

		[SerializeField]
		Text _counterText;

		List<ItemMasterVO> _selectedItems;
		int _selectMaxNum;

		System.Action<List<ItemMasterVO>> _decideCallBack;

		const int _gachaSelectItemKindUnit = 20;
		const int _gachaSelectItemKindSkillBook = 9;
		private string _nowSelectSummonText;
		private string _nowSelectItemKindText;
		private string _nowSelectItemKind_UnitText;

		public void Initialize(GachaStepMasterVO gachaStepMasterVO, int selectCount, Action<List<ItemMasterVO>> callback)
		{
            List<ItemMasterVO> itemList = new List<ItemMasterVO>();
			// Each gacha item's item_code is looked up in ItemMasterDic, keeping the step master's
			// order.
			gachaStepMasterVO.gacha_item_masters.ForEach(a => itemList.Add(MasterVO.Instance.ItemMasterDic[a.item_code]));

			_gachaSelectUnitList.Initialize(itemList, OnClickListItem, OnLongClickUnitListItem);
			_gachaSelectUnitList.UpdateDatas(false, _selectedItems);
			_gachaSelectUnitList.Show();

			_selectMaxNum = selectCount;
			_decideCallBack = callback;
			// A fresh list is set before UpdateSelectedIcon, which reads both this list and
			// _selectMaxNum.
			_selectedItems = new List<ItemMasterVO>();
			UpdateSelectedIcon();

			// Labels depend on the first item alone, so the list must hold at least one item, and
			// mixed kinds get the first item's wording.
			switch (itemList[0].kind)
			{
				case _gachaSelectItemKindUnit:
					_nowSelectSummonText = "召喚";
					_nowSelectItemKindText = "魔神";
					_nowSelectItemKind_UnitText = "柱";
					break;
				case _gachaSelectItemKindSkillBook:
					_nowSelectSummonText = "錬成";
					_nowSelectItemKindText = "スキル書";
					_nowSelectItemKind_UnitText = "冊";
					break;
				default:
					_nowSelectSummonText = "錬成";
					_nowSelectItemKindText = "アイテム";
					_nowSelectItemKind_UnitText = "個";
					break;
			}
			_titleText.text = _nowSelectSummonText + "する" + _nowSelectItemKindText + "を" + _selectMaxNum + _nowSelectItemKind_UnitText + "選択してください";
			_subText.text = "長押しで" + _nowSelectItemKindText + "の詳細を確認することが出来ます";
		}

		/// <summary>
		/// Clicking a selected item removes it. An unselected item is added only while under the
		/// cap, for example with a cap of 3 and 3 chosen a message is shown instead. The list is
		/// refreshed in every case.
		/// </summary>
		void OnClickListItem(ItemMasterVO itemMasterVO)
		{
			if (_selectedItems.Contains(itemMasterVO))
			{
				_selectedItems.Remove(itemMasterVO);
				UpdateSelectedIcon();
			}
			else
			{
				if (_selectedItems.Count < _selectMaxNum)
				{
					_selectedItems.Add(itemMasterVO);
					UpdateSelectedIcon();
				}
				else
				{
					ShortMessage.instance.ShowOperation("選べる" + _nowSelectItemKindText + "は" + _selectMaxNum + _nowSelectItemKind_UnitText + "までです");
				}
			}
			_gachaSelectUnitList.UpdateDatas(false, _selectedItems);
		}

        /// <summary>
        /// A long press opens unit details for the unit kind, skill info for the skill-book kind
        /// (kind_code parsed as an int), and the item dialog for kind 1. Any other kind does
        /// nothing.
        /// </summary>
        private void OnLongClickUnitListItem (ItemMasterVO itemMasterVO)
        {
            if (itemMasterVO.kind == _gachaSelectItemKindUnit)
            {
                UnitInfoDialog dialog = Instantiate(_unitInfoDialog);
                dialog.Initialize(MasterVO.Instance.UnitMasterDic[itemMasterVO.kind_code]);
                DialogManager.Open(dialog);
            }
            else if (itemMasterVO.kind == _gachaSelectItemKindSkillBook)
            {
                GachaSkillInfoDialog dialog = Instantiate(_gachaSkillsDetailInfo);
                dialog.Initialize(int.Parse(itemMasterVO.kind_code));
                DialogManager.Open(dialog);
            }
            else if (itemMasterVO.kind == 1)
            {
                var dialog = Instantiate(DialogManager.itemInfoDialogPrefab).GetComponent<ItemInfoDialog>();
                dialog.Initialize(itemMasterVO.code);
                DialogManager.Open(dialog);
            }
        }

		public void OnClickDecide()
		{
			// The callback receives this screen's own _selectedItems list, so any later change to
			// it is visible to the receiver.
			if (_selectedItems.Count == _selectMaxNum)
			{
                YesNoDialog dialog_ = null;
                dialog_ = YesNoDialog.Build("確認", "選択した" + _nowSelectItemKindText + "で召喚を開始してよろしいですか？", () => { _decideCallBack(_selectedItems); }, null, "決定", "戻る");
                DialogManager.Open(dialog_);
				return;
			}
			else
			{
				ShortMessage.Show(_nowSelectItemKindText + "が" + _selectMaxNum + _nowSelectItemKind_UnitText + "選択されていません");
				return;
			}
		}

		public void OnClickReturn()
		{
			onReturnClick();
		}

		/// <summary>
		/// The strip is rebuilt from scratch on each call, showing the counter as chosen over
		/// maximum, such as 2/3. Each icon uses the same click handler, so tapping an icon in the
		/// strip deselects that item.
		/// </summary>
		public void UpdateSelectedIcon()
		{
			_selectedUnitIconParent.DestroyAllChild();
			_counterText.text = _selectedItems.Count + "/" + _selectMaxNum;
			_selectedItems.ForEach(a =>
			{
				var unitIcon = Instantiate(_selectedUnitIconBase, _selectedUnitIconParent);
				var targetIconData = new GachaSelectUnitListItemData()
                {
                    _itemMasterVO = a,
                    _onClick = OnClickListItem,
                    _onLongClick = OnLongClickUnitListItem,
                    _selected = _selectedItems.Contains(a)
                };

                unitIcon.UpdateContent(targetIconData, true);
                unitIcon.gameObject.SetActive(true);
			});
		}
    }
}
