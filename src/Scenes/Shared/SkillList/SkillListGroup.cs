/*
 * Base for active ability lists. Initialize stores the abilities; UpdateDatas makes them the shown
 * list, wraps each in a new data object and passes the list to the subclass's UpdateScrollView.
 */
using System.Collections.Generic;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared.SkillList {
    public abstract class SkillListGroup<T> : MonoBehaviour
        where T : SkillListItemData, new() {
            
        //-------------------------------------------------------
        // Variables
        //------------------------------------------------------- 
        private List<ActiveAbilityVO> _activeAbilityVOs = null;
        /// <summary>
        /// Holds the same list reference as _activeAbilityVOs once UpdateDatas runs.
        /// </summary>
        protected List<ActiveAbilityVO> _showActiveAbilityVOs = null;
 
        //-------------------------------------------------------
        // Public Methods
        //-------------------------------------------------------
        public void Initialize(List<ActiveAbilityVO> activeAbilityVOs) {
            _activeAbilityVOs = activeAbilityVOs;
        }

        public virtual List<T> CreateAbilityListItemData() {
            List<T> skilldatas = new List<T>();
            // Reads _showActiveAbilityVOs, so it needs UpdateDatas to have run first. Here
            // UpdateDatas is not virtual, unlike in the item and skill book groups.
            foreach(ActiveAbilityVO vo in _showActiveAbilityVOs){
                T data = new T();
                data.activeAbilityVO = vo;
                skilldatas.Add(data);
            }
            return skilldatas;
        }

        protected void UpdateDatas () {
            _showActiveAbilityVOs = _activeAbilityVOs;
            List<T> skilldatas = CreateAbilityListItemData();
            UpdateScrollView(skilldatas);
        }

        protected abstract void UpdateScrollView(List<T> listItemDatas);
    }
}
