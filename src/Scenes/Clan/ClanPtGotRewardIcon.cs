/*
 * Reward icon cell that creates its item icon under a parent transform on first use and reuses it
 * afterwards. Because of this, calling Initialize again updates the same icon instead of adding a
 * new one.
 */
using Jalriren.Core;
using Scenes.Shared.Icon;
using UnityEngine;

namespace Scenes.Clan
{
    public class ClanPtGotRewardIcon : MonoBehaviour
    {
        //--------------------------------------------------
        // インスペクタ参照
        //--------------------------------------------------
        [SerializeField] Transform _itemIconParent;

        //--------------------------------------------------
        // プロパティ
        //--------------------------------------------------
        ItemIcon itemIcon
        {
            get
            {
                // Created only on the first access; later accesses return the same instance.
                if (_itemIcon == null)
                {
                    _itemIcon = Instantiate(App.prefabs.itemIcon).GetComponent<ItemIcon>();
                    _itemIcon.transform.SetParent(_itemIconParent, false);
                }
                return _itemIcon;
            }
        }

        //--------------------------------------------------
        // フィールド
        //--------------------------------------------------
        ItemIcon _itemIcon;

        //--------------------------------------------------
        // メソッド
        //--------------------------------------------------
        public void Initialize(string itemCode, int itemNum)
        {
            gameObject.SetActive(true);

            // The icon's width is taken from this object's RectTransform width.
            itemIcon.Initialize(itemCode, this.GetRectTransform().sizeDelta.x, itemNum, false, false);
        }
    }
}
