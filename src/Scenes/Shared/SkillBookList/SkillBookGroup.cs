/*
 * Base for skill book lists. It stores the items from Initialize, builds one data object per item,
 * toggles a placeholder object when there are none, and passes the data to the subclass's
 * UpdateScrollView.
 */
using System.Collections.Generic;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared.SkillBookList {
    public abstract class SkillBookGroup<T> : MonoBehaviour
        where T : SkillBookListItemData, new() {
            
        //-------------------------------------------------------
        // Variables
        //------------------------------------------------------- 
        private List<ItemVO> _itemVOs = null;
        protected List<ItemVO> _showItemVOs = null;

        [SerializeField] private GameObject _notHaveGO = null;

        //-------------------------------------------------------
        // Public Methods
        //-------------------------------------------------------
        public void Initialize(List<ItemVO> itemVOs) {
            _itemVOs = itemVOs;
        }

        public virtual List<T> CreateSkillBookListItemData() {
            List<T> itemdatas = new List<T>();
            // Iterates the list given to Initialize, not _showItemVOs, so its output does not
            // depend on UpdateDatas having run.
            foreach(ItemVO vo in _itemVOs){
                T data = new T();
                data.itemVO = vo;
                itemdatas.Add(data);
            }
            return itemdatas;
        }

        protected virtual void UpdateDatas () {
            _showItemVOs = _itemVOs;
            List<T> itemdatas = CreateSkillBookListItemData();
            // The placeholder is active exactly when the list is empty; _notHaveGO must be
            // assigned in the inspector.
            _notHaveGO.SetActive(_showItemVOs.Count == 0);
            UpdateScrollView(itemdatas);
        }

        protected abstract void UpdateScrollView(List<T> listItemDatas);
    }
}
