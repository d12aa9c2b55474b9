/*
 * Assigns units to a guardian base: one per offence and defence kind, one per resistance
 * attribute, and HP units whose usable count rises with player rank. Lookups resolve stored ids
 * against App.core.unitVOs and give null for unknown ids. gardenUnitVOs picks up to four assigned
 * units at random once and keeps them until ResetGardenUnitVOs is called.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using Jalriren.Core;
using UnityEngine;

namespace Jalriren.VO
{
    [Serializable]
    public class GuardianBaseVO
    {
        public const int LIMIT_HP_UNIT_NUM = 6;
        
        public int offense_unit_id;
        public int defense_unit_id;
        public int magic_offense_unit_id;
        public int magic_defense_unit_id;
        public int attr1_resistance_unit_id;
        public int attr10_resistance_unit_id;
        public int attr11_resistance_unit_id;
        public int attr12_resistance_unit_id;
        public int attr20_resistance_unit_id;
        public int attr21_resistance_unit_id;
        public List<int> hp_unit_ids;
        
        /// <summary>
        /// Usable HP slots are rank / 10 + 2, capped at 6: rank 0 gives 2, rank 25 gives 4, and
        /// rank 40 or above gives 6.
        /// </summary>
        public static int EnableHpUnitsNum()
        {
            var level = ((int)(App.core.playerVO.rank) / 10) + 2;
            return level >= 6 ? 6 : level;
        }

        /// <summary>
        /// Copies every slot id and gives the copy its own hp_unit_ids list, so editing one list
        /// leaves the other unchanged. The cached garden units are not copied, so the clone picks
        /// its own.
        /// </summary>
        public GuardianBaseVO Clone()
        {
            GuardianBaseVO newGuardianBaseVO = new GuardianBaseVO();
            newGuardianBaseVO.offense_unit_id = offense_unit_id;
            newGuardianBaseVO.defense_unit_id = defense_unit_id;
            newGuardianBaseVO.magic_defense_unit_id = magic_defense_unit_id;
            newGuardianBaseVO.magic_offense_unit_id = magic_offense_unit_id;
            newGuardianBaseVO.attr1_resistance_unit_id = attr1_resistance_unit_id;
            newGuardianBaseVO.attr10_resistance_unit_id = attr10_resistance_unit_id;
            newGuardianBaseVO.attr11_resistance_unit_id = attr11_resistance_unit_id;
            newGuardianBaseVO.attr12_resistance_unit_id = attr12_resistance_unit_id;
            newGuardianBaseVO.attr20_resistance_unit_id = attr20_resistance_unit_id;
            newGuardianBaseVO.attr21_resistance_unit_id = attr21_resistance_unit_id;
            newGuardianBaseVO.hp_unit_ids = new List<int>();
            hp_unit_ids.ForEach(a =>
            {
                newGuardianBaseVO.hp_unit_ids.Add(a);
            });

            return newGuardianBaseVO;
        }

        public UnitVO GetHpUnitVO(int index)
        {
            // An index past the end of the list yields null instead of throwing.
            if(hp_unit_ids.Count <= index)
            {
                return null;
            }

            // Also null when no unit in App.core.unitVOs has the stored id.
            return App.core.unitVOs.FirstOrDefault(a => a.id == hp_unit_ids[index]);
        }

        public UnitVO GetStatusUnitVO(StatusVO.KIND StatusKind)
        {
            // Only the four offence and defence kinds have slots; any other kind returns null.
            switch (StatusKind)
            {
                case StatusVO.KIND.PHYSICAL_OFFENCE:
                    return App.core.unitVOs.FirstOrDefault(a => a.id == offense_unit_id);
                case StatusVO.KIND.PHYSICAL_DEFENCE:
                    return App.core.unitVOs.FirstOrDefault(a => a.id == defense_unit_id);
                case StatusVO.KIND.MAGICAL_OFFENCE:
                    return App.core.unitVOs.FirstOrDefault(a => a.id == magic_offense_unit_id);
                case StatusVO.KIND.MAGICAL_DEFENCE:
                    return App.core.unitVOs.FirstOrDefault(a => a.id == magic_defense_unit_id);
                default:
                    return null;
            }
        }

        public UnitVO GetAttrRegistUnitVO(StatusVO.ATTR_REGIST_KIND attrRegistKind)
        {
            // PHYSICAL reads attr1, FIRE attr10, WATER attr11, WIND attr12, LIGHT attr20 and DARK
            // attr21; other kinds give null.
            switch (attrRegistKind)
            {
                case StatusVO.ATTR_REGIST_KIND.PHYSICAL:
                    return App.core.unitVOs.FirstOrDefault(a => a.id == attr1_resistance_unit_id);
                case StatusVO.ATTR_REGIST_KIND.FIRE:
                    return App.core.unitVOs.FirstOrDefault(a => a.id == attr10_resistance_unit_id);
                case StatusVO.ATTR_REGIST_KIND.WATER:
                    return App.core.unitVOs.FirstOrDefault(a => a.id == attr11_resistance_unit_id);
                case StatusVO.ATTR_REGIST_KIND.WIND:
                    return App.core.unitVOs.FirstOrDefault(a => a.id == attr12_resistance_unit_id);
                case StatusVO.ATTR_REGIST_KIND.LIGHT:
                    return App.core.unitVOs.FirstOrDefault(a => a.id == attr20_resistance_unit_id);
                case StatusVO.ATTR_REGIST_KIND.DARK:
                    return App.core.unitVOs.FirstOrDefault(a => a.id == attr21_resistance_unit_id);
                default:
                    return null;
            }
        }

        /// <summary>
        /// True when any of the ten fixed slots holds an id of 0 or less, or when any of the first
        /// EnableHpUnitsNum HP entries does.
        /// </summary>
        public bool HaveEmptyUnit()
        {
            if (offense_unit_id <= 0 || defense_unit_id <= 0 || magic_offense_unit_id <= 0 || magic_defense_unit_id <= 0)
            {
                return true;
            }
            if (attr1_resistance_unit_id <= 0 || attr10_resistance_unit_id <= 0 || attr11_resistance_unit_id <= 0 ||
                attr12_resistance_unit_id <= 0 || attr20_resistance_unit_id <= 0 || attr21_resistance_unit_id <= 0)
            {
                return true;
            }
            var num = EnableHpUnitsNum();

            for (int i = 0; i < num; i++)
            {
                // A list shorter than the usable count stops the check instead of counting missing
                // entries as empty. With 4 usable slots, [5, 0] gives true but [5] gives false.
                if (hp_unit_ids.Count > i)
                {
                    if (hp_unit_ids[i] <= 0)
                    {
                        return true;
                    }
                }
                else
                {
                    break;
                }
            }

            return false;
        }

        /// <summary>
        /// Gathers every positive id, HP units first and then the ten fixed slots, keeping repeats
        /// if one unit fills several slots.
        /// </summary>
        private List<UnitVO> PickRandomUnitList()
        {
            var unitIds = new List<int>();
            hp_unit_ids.ForEach(a =>
            {
                if (a > 0) unitIds.Add(a);

            });
            if (offense_unit_id > 0) unitIds.Add(offense_unit_id);
            if (defense_unit_id > 0) unitIds.Add(defense_unit_id);
            if (magic_offense_unit_id > 0) unitIds.Add(magic_offense_unit_id);
            if (magic_defense_unit_id > 0) unitIds.Add(magic_defense_unit_id);
            if (attr1_resistance_unit_id > 0) unitIds.Add(attr1_resistance_unit_id);
            if (attr10_resistance_unit_id > 0) unitIds.Add(attr10_resistance_unit_id);
            if (attr11_resistance_unit_id > 0) unitIds.Add(attr11_resistance_unit_id);
            if (attr12_resistance_unit_id > 0) unitIds.Add(attr12_resistance_unit_id);
            if (attr20_resistance_unit_id > 0) unitIds.Add(attr20_resistance_unit_id);
            if (attr21_resistance_unit_id > 0) unitIds.Add(attr21_resistance_unit_id);

            // Four or fewer ids are all returned as they are.
            if (unitIds.Count <= 4) return unitIds.Select(UnitVO.FindBy).ToList();
            // Otherwise random entries are removed one at a time until four remain, and the
            // survivors keep their original order, so ten ids lose six.
            while (unitIds.Count > 4)
            {
                unitIds.RemoveAt(UnityEngine.Random.Range(0, unitIds.Count));
            }

            return unitIds.Select(UnitVO.FindBy).ToList();
        }

        private List<UnitVO> _gardenUnitVOs;
        public List<UnitVO> gardenUnitVOs
        {
            get
            {
                if (_gardenUnitVOs == null)
                {
                    _gardenUnitVOs = PickRandomUnitList();
                }
                return _gardenUnitVOs;
            }
        }

        /// <summary>
        /// Clearing the cache makes the next gardenUnitVOs read draw a new random selection, which
        /// also picks up any slot changes made since.
        /// </summary>
        public void ResetGardenUnitVOs()
        {
            _gardenUnitVOs = null;
        }
    }
}
