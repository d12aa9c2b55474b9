/*
 * Keeps the picked units in order and mirrors them into a fixed row of ReviveUnitItem slots. Slots
 * 0 to ItemCount-1 hold units with no gaps, and the slot at ItemCount carries the selector as the
 * next place to fill. AddUnit fills that slot and moves the selector on. RemoveUnit empties a slot
 * and shifts the later units left to keep the row packed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Scenes.World;
using Jalriren.VO;
using Scenes.Shared.UnitList;
using Jalriren.Extensions;
using UnityEngine.UI;
using Scenes.Shared;
using Jalriren.Core;
using Jalriren.SceneController;

namespace Scenes.World
{
    public class ReviveUnitManager : MonoBehaviour
    {
        [SerializeField]
        private ReviveUnitItem[] _reviveUnitItems;

        private List<UnitVO> _unitVOs;

        /// <summary>
        /// Because the slots are packed from the start, the index of the next free slot equals the
        /// number of units.
        /// </summary>
        private int _currentIndex { get { return ItemCount; } }

        public int ItemCount { get { return _unitVOs.Count; } }

        public IEnumerable<UnitVO> UnitVOs { get { return _unitVOs; } }

        public void Initialize()
        {
            _unitVOs = new List<UnitVO>();
        }

        public void AddUnit(UnitVO unitVO)
        {
            var reviveUnitItem = _reviveUnitItems[_currentIndex];
            reviveUnitItem.Set(unitVO);
            _unitVOs.Add(unitVO);

            // Example: with two units the unit goes into slot 2, the count becomes 3, and slot 3
            // gets the selector if 3 is below the cap.
            if (_currentIndex < App.core.gameInfoVO.max_revivable_tower_unit_count)
            {
                var nextReviveUnitItem = _reviveUnitItems[_currentIndex];
                nextReviveUnitItem.Select(true);
            }
        }

        public void ShowEffect()
        {
            foreach(var reviveUnitItem in _reviveUnitItems)
            {
                reviveUnitItem.ActiveEffect(true);
            }
        }

        public void HideEffect()
        {
            foreach (var reviveUnitItem in _reviveUnitItems)
            {
                reviveUnitItem.ActiveEffect(false);
            }
        }

        public void RemoveUnit(UnitVO unitVO)
        {
            // The selector is taken off the current next slot first, because the count drops and
            // compaction moves the free slot.
            if (_currentIndex < App.core.gameInfoVO.max_revivable_tower_unit_count)
            {
                var nextReviveUnitItem = _reviveUnitItems[_currentIndex];
                nextReviveUnitItem.Select(false);
            }

            var index = _reviveUnitItems.FindIndex(a => a.unitVO == unitVO);
            var reviveUnitItem = _reviveUnitItems[index];
            reviveUnitItem.Remove();
            _unitVOs.Remove(unitVO);

            // Each later filled slot moves into the first empty slot from the removed index on.
            // Example with A, B and C in slots 0 to 2, removing A: B moves to slot 0 and slot 1 is
            // vacated, then C moves to slot 1 and slot 2 is vacated, so only slot 2 ends with its
            // selector on, matching the new count of 2.
            for (var i = index + 1; i < _reviveUnitItems.Count(); i++)
            {
                var followItem = _reviveUnitItems[i];
                if (followItem.unitVO == null) continue;

                for (var j = index; j < _reviveUnitItems.Count(); j++)
                {
                    var insertItem = _reviveUnitItems[j];
                    if (insertItem.unitVO != null) continue;

                    insertItem.Set(followItem.unitVO);
                    followItem.Remove();

                    break;
                }
            }
        }
    }
}
