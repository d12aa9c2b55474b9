/*
 * Shows an obtained item with its quantity and a message whose wording depends on whether the item
 * is a stopper item. ableToNext is true at once when lookBackOrSkip is set; otherwise it turns
 * true one second after Set.
 */
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared.Icon;
using Jalriren.VO;
using Jalriren.Sound;
using Jalriren.Util;

namespace Scenes.GachaResult
{
    public class GachaResultItemInfo : MonoBehaviour
    {
        [SerializeField]
        private ItemIcon _itemIcon;
        [SerializeField]
        private Text _message;

        private bool _ableToNext;
        public bool ableToNext { get { return _ableToNext; } }

        public void Set(GachaResultRewardVO itemVO, bool lookBackOrSkip, bool isStopper)
        {
            _ableToNext = lookBackOrSkip;
            _itemIcon.Initialize(itemVO.item.item_code, 179.2f, itemVO.quantity);
            // isStopper selects the message template; both templates insert the item name and
            // quantity.
            _message.text = !isStopper
                ? string.Format("{0}を{1}個入手しました", itemVO.item.master.name, itemVO.quantity)
                : string.Format("{0}が{1}個贈り物ボックスに送られました", itemVO.item.master.name, itemVO.quantity);
             
            if (!lookBackOrSkip)
            {
                Utils.DelayCall(1f, delegate
                {
                    _ableToNext = true;
                });
            }
        }
    }
}
