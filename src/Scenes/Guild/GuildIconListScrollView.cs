/*
 * Lists the given key ring icons in a table view and tracks which one is selected. Init builds one
 * data entry per icon, marks the entries whose icon path matches the starting path, and hands them
 * to the table view. Cells report themselves through onUpdate and are remembered by data index. A
 * click sets selected on entries whose code matches the clicked one, clears it on the rest, and
 * refreshes the frame on each remembered cell. selectedKeyRingMaster returns the first selected
 * entry's icon, or null.
 */
using Jalriren.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Jalriren.VO;

namespace Scenes.Guild
{
    public class GuildIconListScrollView : TableViewController<GuildIconListItemData>
    {
        [SerializeField]
        private RectTransform _content;

        [SerializeField]
        private float _cellWidthAtIndex = 128;
        [SerializeField]
        private float _cellHeightAtIndex = 128;

        /// <summary>
        /// Cells keyed by dataIndex; only the first cell reported for an index is kept.
        /// </summary>
        private Dictionary<int, GuildIconListItem> _createdListItem = new Dictionary<int, GuildIconListItem>();

        #region public method
        public Jalriren.VO.KeyRingMasterVO selectedKeyRingMaster
        {
            get
            {
                var selectedData = tableData.FirstOrDefault(a => a.selected);
                if (selectedData != null)
                {
                    return selectedData.keyRingMaster;
                }
                return null;
            }
        }

        public void Init(List<Jalriren.VO.KeyRingMasterVO> vos, string firstSelectPath = "")
        {
            List<GuildIconListItemData> _tableData = new List<GuildIconListItemData>();

            int dataIndex = 0;
            foreach (var vo in vos)
            {
                GuildIconListItemData data = new GuildIconListItemData();
                data.keyRingMaster = vo;
                data.onClick += OnClickListItem;
                data.onUpdate += OnUpdateListItem;
                // Initial selection is an exact match on the icon path.
                data.selected = firstSelectPath == vo.asset_bundle_keyring_icon_path;
                data.dataIndex = dataIndex++;

                _tableData.Add(data);
            }

            InitScrollView(_tableData);
        }
        #endregion

        // NOTE : スクロールビューを初期化
        private void InitScrollView(List<GuildIconListItemData> datas)
        {
            tableData = datas;
            UpdateContents();

            // Content height is set to zero when the entry count does not exceed constraintCount
            // times raneNum, e.g. 8 entries with values 4 and 2.
            if (datas.Count <= constraintCount * raneNum)
            {
                _content.sizeDelta = new Vector2(_content.sizeDelta.x, 0);
            }
        }

        private void OnUpdateListItem(GuildIconListItem listItem)
        {
            if (!_createdListItem.Keys.Contains(listItem.data.dataIndex))
            {
                _createdListItem.Add(listItem.data.dataIndex, listItem);
            }
        }

        private void OnClickListItem(GuildIconListItem listItem)
        {
            // Selection is decided by code, so every entry sharing the clicked code becomes
            // selected.
            tableData.ForEach((a) =>
            {
                a.selected = a.keyRingMaster.code == listItem.data.keyRingMaster.code;
            });

            foreach(var data in _createdListItem)
            {
                // Each stored cell is null-checked before its frame is refreshed from its own
                // data.
                if(data.Value != null)
                {
                    data.Value.UpdateSelected(data.Value.data.selected);
                }
            }

        }

        /// <summary>
        /// Every cell uses the same serialized width and height.
        /// </summary>
        protected override float CellWidthAtIndex(int index)
        {
            return _cellWidthAtIndex;
        }

        protected override float CellHeightAtIndex(int index)
        {
            return _cellHeightAtIndex;
        }
    }
}
