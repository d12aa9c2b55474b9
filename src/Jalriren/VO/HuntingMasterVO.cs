/*
 * Master record for a hunt. It resolves its enemy group, lead enemy unit and required item through
 * MasterVO lookups on every read, with no caching.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using Jalriren.Core;
using UnityEngine;

namespace Jalriren.VO
{
    [Serializable]
    public class HuntingMasterVO : TerminableVO
    {
        public int code;
        public int enemy_group_code;
        public int party_num;
        public string required_item_code;
        public int required_item_num;
        public List<int> area_codes;
        public List<int> raid_codes;
        public string description;

        public EnemyGroupMasterVO enemy_group_master
        {
            get
            {
                return MasterVO.Instance.EnemyGroupMasterDic[enemy_group_code];
            }
        }

        public EnemyUnitMasterVO enemy_unit_master
        {
            get
            {
                // Only the first enemy unit code of the group is used, so a group with several
                // units reports its first one.
                return MasterVO.Instance.EnemyUnitMasterDic[enemy_group_master.enemy_unit_codes.FirstOrDefault()];
            }
        }

        public ItemMasterVO required_item_master
        {
            get
            {
                return MasterVO.Instance.ItemMasterDic[required_item_code];
            }
        }
    }
}
