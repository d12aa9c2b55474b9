/*
 * Holds one garden's code, cost, placed objects and units. totalStatus and masterVO are cached on
 * first read. After objects is edited, OnObjectChanged recomputes cost and drops the cached status
 * so it is summed again. ItemCodeToInGardenNumSet and NotOverSetNum count placed objects by item
 * and by kind.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UniLinq;
using Jalriren.Core;

namespace Jalriren.VO
{
    [Serializable]
    public class GardenVO
    {
        public int id;
        public string garden_code;
        public int cost;
        public int max_cost;
        public List<GardenObjectVO> objects;
        public List<GardenUnitVO> units;

        GardenMasterVO _masterVO;

        StatusVO _totalStatus;
        public StatusVO totalStatus
        {
            get
            {
                // Summed once from the attribute master of each object; objects without one are
                // skipped.
                if (_totalStatus == null)
                {
                    _totalStatus = new StatusVO();
                    objects.ForEach(a =>
                    {
                        if (a.masterVO.attributeMasterVO != null)
                        {
                            _totalStatus.Sum(a.masterVO.attributeMasterVO);
                        }
                    });
                }
                return _totalStatus;
            }
        }

        public void OnObjectChanged()
        {
            // Sum of each object's garden object master cost, so an empty garden has cost 0.
            cost = objects.Sum(a => a.itemMaster.gardenObjectMaster.cost);
            _totalStatus = null;
        }

        public GardenMasterVO masterVO
        {
            get
            {
                // Looked up by garden_code on first read, then reused.
                return _masterVO = _masterVO ?? MasterVO.Instance.GardenMasterDic[garden_code];
            }
        }

        /// <summary>
        /// Maps item code to garden code to placement count across all gardens in App.core. An item
        /// placed twice in g1 and once in g2 gives {item: {g1: 2, g2: 1}}.
        /// </summary>
        public static Dictionary<string, Dictionary<string, int>> ItemCodeToInGardenNumSet()
        {
            Dictionary<string, Dictionary<string, int>> result = new Dictionary<string, Dictionary<string, int>>();
            foreach (var gardenVO in App.core.gardenVOs)
            {
                foreach (var gardenObjectVO in gardenVO.objects)
                {
                    if (result.ContainsKey(gardenObjectVO.item_code))
                    {
                        var gardenSet = result[gardenObjectVO.item_code];
                        if (gardenSet.ContainsKey(gardenVO.garden_code))
                        {
                            gardenSet[gardenVO.garden_code] = gardenSet[gardenVO.garden_code] + 1;
                        }
                        else
                        {
                            gardenSet.Add(gardenVO.garden_code, 1);
                        }
                    }
                    else
                    {
                        var newGardenSet = new Dictionary<string, int>();
                        newGardenSet.Add(gardenVO.garden_code, 1);
                        result.Add(gardenObjectVO.item_code, newGardenSet);
                    }
                }
            }

            return result;
        }

        public bool NotOverSetNum(int kind)
        {
            // Floors and wallpapers are never limited.
            if (kind == (int)GardenObjectMasterVO.KIND.FLOOR || kind == (int)GardenObjectMasterVO.KIND.WALL_PAPER) return true;
            // True only while the count of this kind is below the limit: with limit 3, two placed
            // gives true and three gives false.
            return MasterVO.Instance.GardenObjectKindMasterDic[kind].limit > objects.Count(a => a.masterVO.kind == kind);
        }

    }
}
