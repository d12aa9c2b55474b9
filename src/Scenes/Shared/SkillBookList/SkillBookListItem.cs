/*
 * Cell for one skill book; it shows the active ability of the book's item master through
 * SkillInfo.
 */
using Jalriren.UI;
using UnityEngine;

namespace Scenes.Shared.SkillBookList {
    public class SkillBookListItem<T> : TableViewCell<T> where T: SkillBookListItemData {
        [SerializeField] private SkillInfo          _skillInfo = null;
        /// <summary>
        /// Read-only access to the bound data for code outside the cell.
        /// </summary>
        public  T  data { get { return _data; } }
        protected T _data;

        public override void UpdateContent(T data) {
            _data = data;
            base.UpdateContent(data);
            _skillInfo.Set(data.itemVO.master.activeAbilityMaster, 1f, 1f, false, true, null);
        }
    }
}
