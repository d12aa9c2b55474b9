/*
 * Draws one inventory cell from its InventoryListItemData and keeps the data so a tap can call
 * back into InventoryDialog.
 */
using Jalriren.VO;
using Jalriren.UI;
using Jalriren.Extensions;
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared.Icon;

namespace Scenes.Home
{
    public class InventoryListItem : TableViewCell<InventoryListItemData>
    {
        [SerializeField] private ItemIcon _itemIcon;
        [SerializeField] private Text _itemName;
        [SerializeField] private GameObject _cursorGO;
        private InventoryListItemData _listItemData;

        public override void UpdateContent(InventoryListItemData data)
        {
            _listItemData = data;
            _itemName.text = data.itemMaster.name.ToMinistry(8);
            _itemIcon.Initialize(data.itemMaster.code, 128, (int)data.itemMaster.have_num);
            // The cursor reflects isSelected at draw time, so InventoryDialog's UpdateCells call
            // moves it after a selection change.
            _cursorGO.SetActive(_listItemData.isSelected());
        }

        public void OnClick()
        {
            _listItemData.onClick();
        }
    }
}
