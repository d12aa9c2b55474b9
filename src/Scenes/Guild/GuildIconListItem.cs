/*
 * A scrolling cell that shows one guild icon and a selected frame, with GuildIconListItemData
 * carrying the icon, the selection flag and the callbacks. UpdateContent redraws from the data and
 * then reports the cell through onUpdate so the owner can track it; clicks go out through onClick.
 */
using Jalriren.UI;
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;

namespace Scenes.Guild
{
    public class GuildIconListItem : TableViewCell<GuildIconListItemData>
    {
        private GuildIconListItemData _data;

        #region SerializeField
        [SerializeField]
        private Shared.GuildIcon _guildIcon;
        [SerializeField]
        private GameObject _selectedFrameGO;
        #endregion

        public GuildIconListItemData data { get { return _data; } }

        public override void UpdateContent(GuildIconListItemData data)
        {
            _data = data;

            _guildIcon.Initialize(data.keyRingMaster);
            _selectedFrameGO.SetActive(data.selected);

            if (_data.onUpdate != null)
            {
                _data.onUpdate(this);
            }
        }

        public void OnClick()
        {
            if (_data.onClick != null)
            {
                _data.onClick(this);
            }
        }

        /// <summary>
        /// Toggles only the frame; the data's selected flag is left for the owner to set.
        /// </summary>
        public void UpdateSelected(bool selected)
        {
            _selectedFrameGO.SetActive(selected);
        }
    }
    // NOTE : アイコンスクロール情報
    public class GuildIconListItemData
    {
        /// <summary>
        /// Position in the list; the owner uses it as the key for cells it has seen.
        /// </summary>
        public int dataIndex;

        public Jalriren.VO.KeyRingMasterVO keyRingMaster;      // アイコン情報

        public Action<GuildIconListItem> onClick;
        public Action<GuildIconListItem> onUpdate;

        public bool selected;                           // 選択中か
    }


}
