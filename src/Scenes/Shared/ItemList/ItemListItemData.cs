/*
 * Per-row data for item lists, holding the item shown in one cell.
 */
using Jalriren.VO;

namespace Scenes.Shared.ItemList {
    public class ItemListItemData {
        public ItemVO itemVO;
    }
}
