/*
 * BazaarItem pairs a master item with its exhibit count; BazaarListItemData wraps one with the row
 * callbacks and reads its fields through.
 */
using System;
using Jalriren.VO;

namespace Scenes.Shop {
    public class BazaarItem
    {
        public ItemMasterVO itemMaster;
        /// <summary>
        /// Stays 0 when the exhibit-count JSON has no entry for the item's code.
        /// </summary>
        public int exhibitNum = 0;
    }
    
    public class BazaarListItemData
    {
        public BazaarItem item;
        public ItemMasterVO itemMaster => item.itemMaster;
        public int exhibitNum => item.exhibitNum;
        public Func<bool> isActive;
        public Action onClick;
        public Action onClickDetailButton;
    }
}
