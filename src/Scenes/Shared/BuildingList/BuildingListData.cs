/*
 * Row data for the building list: item id and code, an optional theme code, and a handler that is
 * given that theme code.
 */
using System;
using UnityEngine;

namespace Scenes.Shared.BuildingList
{
    public class BuildingListData
    {

        public int itemId;
        public string itemCode;
        public string themeCode;

        public Action<string> onClickWhenTheme;

        private Jalriren.VO.ItemMasterVO _itemMaster = null;
        public Jalriren.VO.ItemMasterVO itemMaster
        {
            get
            {
                // Looked up by itemCode in the master data on first read and cached after that.
                _itemMaster = _itemMaster ?? Jalriren.VO.MasterVO.Instance.ItemMasterDic[itemCode];
                return _itemMaster;
            }
        }

    }

}
