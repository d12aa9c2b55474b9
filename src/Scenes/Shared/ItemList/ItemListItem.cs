/*
 * Table view cell base for item lists; it keeps the bound data in _data for subclasses.
 */
using Jalriren.UI;

namespace Scenes.Shared.ItemList {
    public class ItemListItem<T> : TableViewCell<T> where T : ItemListItemData {
        //-------------------------------------------------------
        // Variables
        //-------------------------------------------------------
        protected T _data;

        //-------------------------------------------------------
        // Public Methods
        //-------------------------------------------------------
        public override void UpdateContent(T data) {
            // The data is stored before the base call, so it is already current when
            // base.UpdateContent runs.
            _data = data;
            base.UpdateContent(data);
        }
    }
}
