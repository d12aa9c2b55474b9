/*
 * Defines the data for one garden unit list cell and the cell that shows it. The cell shows a
 * selection marker from the selected flag, and a small room icon for the room the unit sits in
 * when that room is not the one being shown. Clicks pass the unit to the data's callback.
 */
using System;
using Jalriren.VO;
using Scenes.Shared.Icon;
using Scenes.Shared.UnitList;
using UnityEngine;

namespace Scenes.Garden.UnitList
{
    public class GardenUnitListItemData : UnitListItemData
    {
        public Action<UnitVO> onClick;
        public bool selected;
        public string gardenCode;
        public string showGardenCode;
    }

    public class GardenUnitListItem : UnitListItem<GardenUnitListItemData>
    {
        [SerializeField]
        private GameObject _selectIcon;
        [SerializeField]
        private RoomSIcon _roomSIcon;
        
        public override void UpdateContent(GardenUnitListItemData data)
        {
            base.UpdateContent(data);
            _selectIcon.SetActive(data.selected);

            // gardenCode is empty for a unit placed in no room, so only units placed in another
            // room get the icon.
            if (data.gardenCode != String.Empty && data.gardenCode != data.showGardenCode)
            {
                _roomSIcon.gameObject.SetActive(true);
                _roomSIcon.Set(data.gardenCode);
            }
            else
            {
                _roomSIcon.gameObject.SetActive(false);
            }
        }

        public void OnClick()
        {
            if (_data.onClick != null)
            {
                _data.onClick(_data.unitVO);
            }
        }
    }
}
