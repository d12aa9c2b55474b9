/*
 * Unit list cell and its data for the profile icon screen. The cell shows a cursor when isSelected
 * holds, and on click it runs onClick and then redraws itself.
 */
using UnityEngine;
using UnityEngine.UI;

using System;
using Scenes.Shared.UnitList;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.VO;

namespace Scenes.Home
{
    public class ProfileUnitItemData : UnitListItemData
    {
        public Action onClick;
        public Func<bool> isSelected;
    }

    public class ProfileUnitItem : UnitListItem<ProfileUnitItemData>
    {
        [SerializeField]
        private GameObject _currentSelectedCursorGO;

        /// <summary>
        /// Long clicks are turned off for these cells.
        /// </summary>
        protected override bool ableOnLongClick { get { return false; } }

        public override void UpdateContent(ProfileUnitItemData data)
        {
            _currentSelectedCursorGO.SetActive(data.isSelected());
            base.UpdateContent(data);
        }

        public void OnClick()
        {
            // Disabled cells, or cells without a handler, ignore clicks. After the handler runs,
            // the cell is redrawn so its cursor matches the new selection.
            if (!_data.enabled || _data.onClick == null) return;
            _data.onClick();
            UpdateContent(_data);
        }
    }
}
