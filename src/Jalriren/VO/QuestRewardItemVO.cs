/*
 * Quest reward with three parts, an item, a unit and a weapon, any of which may be null.
 * AddRewardItem grants each non-null part to the inventory, the unit list or the player's weapon
 * list.
 */
using System;
using Jalriren.Core;
using UnityEngine;

namespace Jalriren.VO
{
    [Serializable]
    public class QuestRewardItemVO
    {
        public ItemVO item;
        public UnitVO unit;
        public WeaponVO weapon;

        public QuestRewardItemVO(ItemVO _item = null, UnitVO _unit = null, WeaponVO _weapon = null)
        {
            item = _item;
            unit = _unit;
            weapon = _weapon;
        }

        public void AddRewardItem()
        {
            if (item != null)
            {
                // The item is credited by its code and count rather than by storing the record
                // itself.
                App.proxy.inventoryProxy.AddItemVO(item.item_code, item.num);
            }
            if (unit != null)
            {
                App.core.unitVOs.Add(unit);
            }
            if (weapon != null)
            {
                App.core.playerVO.weapons.Add(weapon);
            }
        }
    }
}
