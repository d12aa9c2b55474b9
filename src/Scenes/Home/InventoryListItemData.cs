/*
 * Per-item list data whose callbacks InventoryDialog fills with closures over the item's code.
 */
using Jalriren.VO;
using System;

namespace Scenes.Home
{
    public class InventoryListItemData
    {
        public ItemMasterVO itemMaster;
        public Func<bool> isSelected;
        public Action onClick;
    }
}
