/*
 * Fills one row of a pack's contents. It creates an item icon under the icon slot, centres it and
 * initialises it at size 128. It then writes the item's master name and count, putting the word
 * for "every day" before the count when the pack is a subscription.
 */
using Jalriren.Core;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using LitJson;

namespace Scenes.ChargeShop
{
    public class ChargePackItemLineUp : MonoBehaviour
    {
        [SerializeField] private Transform _itemIconParent;
        [SerializeField] private Text _itemNameText;
        [SerializeField] private Text _itemNumText;

        public void Initialize(ItemVO item, bool isDaily)
        {
            transform.gameObject.SetActive(true);

            ItemIcon icon = Instantiate(App.prefabs.itemIcon).GetComponent<ItemIcon>();
            icon.transform.SetParent(_itemIconParent, false);
            icon.GetRectTransform().anchoredPosition = Vector2.zero;


            icon.Initialize(item.item_code, 128, 0, false, false);
            _itemNameText.text = item.master.name;
            _itemNumText.text = (isDaily ? "毎日" : string.Empty) + "×" + item.num;
        }

    }
}
