/*
 * Builds one row in a confirmation dialog's item list. It activates itself, places a new item icon
 * centred in its icon slot at ITEM_ICON_SIZE, and writes the item name followed by "×" and the
 * count.
 */
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Scenes.Shared.Icon;

namespace Scenes.ChargeShop
{
    public class ChargeShopConfirmListItem : MonoBehaviour
    {
        [SerializeField] Transform _itemIconParent;
        [SerializeField] Text _itemNameAndNumText;

        private const float ITEM_ICON_SIZE = 60;

        public void Initialize(ItemVO item)
        {
            gameObject.SetActive(true);

            ItemIcon itemIcon = Instantiate(App.prefabs.itemIcon).GetComponent<ItemIcon>();
            itemIcon.transform.SetParent(_itemIconParent, false);
            itemIcon.GetRectTransform().anchoredPosition = Vector2.zero;

            itemIcon.Initialize(item.item_code, ITEM_ICON_SIZE, 0, false, false);
            _itemNameAndNumText.text = item.master.name + " ×" + item.num;
        }
    }
}
