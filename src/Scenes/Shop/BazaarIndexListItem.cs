/*
 * One row of the per-item listing panel, showing a listing's count, unit and total price, seller
 * and display time. A marker is shown on every row whose leastPrice is false. OnClick uses that
 * marker's state to refuse buying any listing except the cheapest, showing a message instead of
 * running the row's onClick.
 */
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shop 
{
    public class BazaarIndexListItem : TableViewCell<BazaarIndexListItemData>
    {
        [SerializeField] private CanvasGroup _canvasGroup;
        [SerializeField] private ItemIcon _itemIcon;
        [SerializeField] private Text _itemNumText;
        [SerializeField] private Text _itemSinglePriceText;
        [SerializeField] private Text _itemPriceText;
        [SerializeField] private Text _sellerNameText;
        [SerializeField] private Text _exhibitDateText;
        [SerializeField] private GameObject _notLeastPriceGO;

        private const float ITEM_ICON_SIZE = 64;

        private BazaarIndexListItemData _listItemData;

        public override void UpdateContent(BazaarIndexListItemData listItemData)
        {
            _listItemData = listItemData;
            _itemIcon.Initialize(listItemData.itemMaster.code, ITEM_ICON_SIZE, 0);
            _itemNumText.text = listItemData.marketItem.count.ToString();
            // N0 formats with group separators and no decimals, so 12345 shows as 12,345.
            _itemSinglePriceText.text = listItemData.marketItem.price.ToString("N0");
            _itemPriceText.text = listItemData.marketItem.totalPrice.ToString("N0");
            _sellerNameText.text = listItemData.marketItem.seller_name;
            _exhibitDateText.text = listItemData.marketItem.display_at.ToString("yyyy/MM/dd HH:mm");
            // The marker's active state is what OnClick checks, so this line alone decides whether
            // the row can be bought.
            _notLeastPriceGO.SetActive(!listItemData.leastPrice);
        }

        public void OnClick() {
            if (_notLeastPriceGO.activeSelf) {
                ShortMessage.Show("単価の一番安い物のみ購入することができます");
                return;
            }
            
            _listItemData.onClick();
        }
    }
}
