/*
 * Turns a mission condition (kind, value, unit group) into Japanese display text. The instance
 * property passes its own fields to the static MissionText, which is public and handles the same
 * four condition kinds for any caller.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

namespace Jalriren.VO
{
    [Serializable]
    public class MissionConditionMasterVO
    {
        public const int DEATH_COUNT = 1;
        public const int CLEAR_TIME = 2;
        public const int UNIT_JOB = 3;
        public const int UNIT_COST = 4;

        public string code;
        public int kind;
        public int unit_group;
        public int value;

        public string mission_text { get { return MissionText(kind, value, unit_group); } }

        /// <summary>
        /// Display names for unit_group 1 to 4. A UNIT_JOB condition with any other group makes the
        /// indexer throw KeyNotFoundException.
        /// </summary>
        static Dictionary<int, string> unitGroupDic = new Dictionary<int, string> { { 1, "サマエル" }, { 2, "ベルゼブブ" }, { 3, "アザゼル" }, { 4, "サタナエル" } };

        public static string MissionText(int kind, int value, int unit_group = 0)
        {
            // Unknown kinds return an empty string instead of throwing. The value is inserted as
            // is: CLEAR_TIME with 120 yields the text for clearing within 120 seconds in total.
            switch (kind)
            {
                case DEATH_COUNT:
                    return "倒されたユニットが" + value + "体以内でクリア";
                case CLEAR_TIME:
                    return "合計" + value + "秒以内でクリア";
                case UNIT_JOB:
                    return unitGroupDic[unit_group] + "系ユニットを" + value + "体以上編成してクリア";
                case UNIT_COST:
                    return "総コスト" + value + "以内でクリア";
                default:
                    return string.Empty;
            }
        }
    }
}
