/*
 * One row of the player's own listings, reusing the index row data type. A listing whose
 * display_at is later than App.Now shows the waiting marker and a blank date; otherwise the date
 * is shown. Clicking always runs the row's onClick, with no active check. BazaarScreen hands
 * OpenCancelItemDialog to the my-list controller.
 */
using System;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shop 
{
    public class BazaarMyListItem : TableViewCell<BazaarIndexListItemData>
    {
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private ItemIcon _itemIcon;
        [SerializeField] private Text _itemNameText;
        [SerializeField] private Text _itemNumText;
        [SerializeField] private Text _itemSinglePriceText;
        [SerializeField] private Text _itemPriceText;
        [SerializeField] private Text _exhibitDateText;
        [SerializeField] private GameObject _sellWaitGO;
        
        private const float ITEM_ICON_SIZE = 64;

        private BazaarIndexListItemData _listItemData;

        public override void UpdateContent(BazaarIndexListItemData listItemData)
        {
            _listItemData = listItemData;
            _itemIcon.Initialize(listItemData.itemMaster.code, ITEM_ICON_SIZE, 0);
            _itemNameText.text = listItemData.itemMaster.name;
            _itemNumText.text = listItemData.marketItem.count.ToString();
            _itemSinglePriceText.text = listItemData.marketItem.price.ToString("N0");
            _itemPriceText.text = listItemData.marketItem.totalPrice.ToString("N0");
            // CompareTo above 0 means display_at is strictly later than now; for example, a
            // display time of 12:05 when it is 12:00 shows the marker.
            _sellWaitGO.SetActive(listItemData.marketItem.display_at.CompareTo(App.Now) > 0);
            // The date is cleared while the marker is active, so the two never show together.
            _exhibitDateText.text = _sellWaitGO.activeSelf ? string.Empty : listItemData.marketItem.display_at.ToString("yyyy/MM/dd HH:mm");
        }

        public void OnClick() {
            _listItemData.onClick();
        }
    }
}
