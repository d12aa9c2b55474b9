/*
 * Maps an enhancement level to its soul grade color and to that level's position within the run of
 * levels sharing the same grade.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;

namespace Jalriren.VO
{
    [Serializable]
    public class EnhancementGradeMasterVO
    {
        public int level;
        public int max_weapon_count;
        public int grade;

        public enum SOUL_GRADE_COLOR
        {
            WHITE,
            BRONZE,
            SILVER,
            GOLD,
            LAPISLAZULI,
            RAINBOW,
            NONE
        };

        public static SOUL_GRADE_COLOR GetEnhanceColor(int enhanceLevel)
        {
            return (SOUL_GRADE_COLOR)MasterVO.Instance.EnhancementGradeMasterDic[enhanceLevel].grade;
        }

        public static int GetSoulGauge(int enhanceLevel)
        {
            int grade = (int)GetEnhanceColor(enhanceLevel);
            // Takes the first list entry with the same grade as that grade's lowest level, so the
            // list must be in ascending level order; e.g. grade levels 11 to 20 and level 13 give
            // 13 - 11 + 1 = 3.
            int firstLevel = MasterVO.Instance.enhancement_grade_masters.FirstOrDefault(a => a.grade == grade).level;
            return enhanceLevel - firstLevel + 1;
        }

        public static int GetMaxSoulGauge(int enhanceLevel)
        {
            int grade = (int)GetEnhanceColor(enhanceLevel);

            // Counts levels from the grade's first to its last entry, assuming no gaps: levels 11
            // to 20 give 10.
            var levelMaster = MasterVO.Instance.enhancement_grade_masters.Where(a => a.grade == grade).ToList();
            int firstLevel = levelMaster[0].level;
            int lastLevel = levelMaster[levelMaster.Count - 1].level;

            return lastLevel - firstLevel + 1;
        }
    }
}
