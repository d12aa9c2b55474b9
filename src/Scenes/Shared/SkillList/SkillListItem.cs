/*
 * Cell for one active ability; it shows the ability's skill info and level, skipping any part
 * missing from the prefab.
 */
using Jalriren.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared.SkillList {
    public class SkillListItem<T> : TableViewCell<T> where T: SkillListItemData {
        //-------------------------------------------------------
        // Variables
        //-------------------------------------------------------
        protected T _data;
        [SerializeField]
        private SkillInfo _skillInfo = null;
        [SerializeField]
        private Text _lvText = null;

        //-------------------------------------------------------
        // Public Methods
        //-------------------------------------------------------
        public override void UpdateContent(T data) {
            _data = data;
            base.UpdateContent(data);
            // A null ability leaves the skill info and the level text as they were.
            if(data.activeAbilityVO != null){
                if(_skillInfo != null){
                    // Passes the same fixed scale and flag arguments that the skill book cell
                    // uses.
                    _skillInfo.Set(data.activeAbilityVO.master, 1f, 1f, false, true, null);
                }
                if(_lvText != null){
                    // Level 3, for example, is shown as Lv.3.
                    _lvText.text = "Lv." + data.activeAbilityVO.level;
                }
            }
        }
    }
}
