/*
 * Base for item list views. Initialize stores the item list; UpdateDatas exposes it as the shown
 * list, wraps each item in a new data object and hands the result to the subclass's
 * UpdateScrollView.
 */
using System.Collections.Generic;
using Jalriren.VO;
using UnityEngine;

namespace Scenes.Shared.ItemList {
    public abstract class ItemListGroup<T> : MonoBehaviour
        where T : ItemListItemData, new() {
            
        //-------------------------------------------------------
        // Variables
        //------------------------------------------------------- 
        private List<ItemVO> _itemVOs = null;
        /// <summary>
        /// After UpdateDatas this is the same list reference as _itemVOs. Being protected,
        /// overrides can read it or replace it.
        /// </summary>
        protected List<ItemVO> _showItemVO = null;

        //-------------------------------------------------------
        // Public Methods
        //-------------------------------------------------------
        public void Initialize(List<ItemVO> itemVOs) {
            _itemVOs = itemVOs;
        }

        public virtual List<T> CreateItemListItemData() {
            List<T> itemdatas = new List<T>();
            // Reads _showItemVO, so it relies on UpdateDatas having set it first.
            foreach(ItemVO vo in _showItemVO){
                T data = new T();
                data.itemVO = vo;
                itemdatas.Add(data);
            }
            return itemdatas;
        }

        protected virtual void UpdateDatas () {
            _showItemVO = _itemVOs;
            List<T> itemdatas = CreateItemListItemData();
            UpdateScrollView(itemdatas);
        }

        protected abstract void UpdateScrollView(List<T> listItemDatas);
    }
}
