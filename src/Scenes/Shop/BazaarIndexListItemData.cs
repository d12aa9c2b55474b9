/*
 * Row data shared by the index and my-list cells; itemMaster is looked up by item code on every
 * read, not stored.
 */
using System;
using Jalriren.VO;

namespace Scenes.Shop {
    public class BazaarIndexListItemData
    {
        public MarketItemVO marketItem;
        public ItemMasterVO itemMaster => MasterVO.Instance.ItemMasterDic[marketItem.item_code];
        public Action onClick;
        public bool leastPrice;
    }
}
