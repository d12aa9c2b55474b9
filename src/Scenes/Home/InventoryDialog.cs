/*
 * Shows the player's held items in a scrolling list, with a detail panel for the selected one.
 * Initialize filters and sorts the item masters, selects the first one and builds list data whose
 * callbacks read and change selectedItemCode. A click updates that code, redraws the cells so the
 * cursor moves, and refreshes the panel.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Jalriren.SceneController;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared.Icon;

namespace Scenes.Home
{
    public class InventoryDialog : DialogBase
    {
        [SerializeField]
        private InventoryListScrollView _scrollView;

        [SerializeField]
        private ItemIcon _itemIcon;

        [SerializeField]
        private Text _itemNameText;

        [SerializeField]
        private Text _itemFlavorText;

        /// <summary>
        /// Item kinds shown in the list. Only membership matters, since display order comes from
        /// sort_order.
        /// </summary>
        public static List<int> DISP_ITEM_KINDS = new List<int>
        {
            2,
            8,
            22,
            999,
            9,
            90,
            31,
            110,
            120
        };

        private const float ITEM_ICON_SIZE = 112;

        private string selectedItemCode;

        public void Initialize()
        {
            // Keeps items with a nonzero have_num whose kind is listed, ordered by sort_order
            // ascending.
            var masters = MasterVO.Instance.item_masters.FindAll(a => a.have_num != 0 && DISP_ITEM_KINDS.Contains(a.kind)).OrderBy(a => a.sort_order).ToList();
            // An empty list leaves nothing selected, so SetRightGroupInfo shows the empty-state
            // message.
            selectedItemCode = masters.Count == 0 ? null : masters[0].code;
            _scrollView.Init(CreateInventoryListItemDatas(masters), true);

            SetRightGroupInfo();
        }

        private void SetRightGroupInfo()
        {
            // A null code, or one missing from ItemMasterDic, hides the icon and clears both texts
            // instead of throwing.
            if (!string.IsNullOrEmpty(selectedItemCode) && MasterVO.Instance.ItemMasterDic.ContainsKey(selectedItemCode))
            {
                var itemMaster = MasterVO.Instance.ItemMasterDic[selectedItemCode];
                _itemIcon.gameObject.SetActive(true);
                _itemIcon.Initialize(itemMaster.code, ITEM_ICON_SIZE);
                _itemNameText.text = itemMaster.name;
                _itemFlavorText.text = itemMaster.description;
            }
            else
            {
                ShortMessage.Show("所持アイテムが存在しません");
                _itemIcon.gameObject.SetActive(false);
                _itemNameText.text = string.Empty;
                _itemFlavorText.text = string.Empty;
            }
        }

        private List<InventoryListItemData> CreateInventoryListItemDatas(List<ItemMasterVO> itemMasters)
        {
            var inventoryListItemDatas = new List<InventoryListItemData>();
            foreach (var item in itemMasters)
            {
                InventoryListItemData inventoryListItemData = new InventoryListItemData();
                inventoryListItemData.itemMaster = item;
                // Each closure captures its own item's code, and isSelected is re-evaluated
                // whenever the cell redraws.
                inventoryListItemData.isSelected = () => IsSelected(item.code);
                inventoryListItemData.onClick = () => OnClickItemIcon(item.code);
                inventoryListItemDatas.Add(inventoryListItemData);
            }
            return inventoryListItemDatas;
        }

        private bool IsSelected(string itemCode)
        {
            return itemCode == selectedItemCode;
        }

        private void OnClickItemIcon(string itemCode)
        {
            // Clicking the already selected item does nothing, so no redraw happens.
            if (IsSelected(itemCode)) return;
            selectedItemCode = itemCode;
            _scrollView.UpdateCells();
            SetRightGroupInfo();
        }
    }
}
