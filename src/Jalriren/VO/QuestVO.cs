/*
 * Wraps one quest's server state. Its completion timestamps arrive as strings and are turned into
 * DateTime values the first time they are read. DateTime.MinValue is the fallback handed to
 * ToDateTime, and every is_ flag treats MinValue as "not done". IsFinishedMission and
 * IsFinishedAllMission build on those flags, so the string-to-date conversion is the single source
 * of every finished or received check.
 */
using System;
using Jalriren.Extensions;

namespace Jalriren.VO
{
    [Serializable]
    public class QuestVO
    {
        public string quest_code;
        public string reward_received_at;
        public string first_mission_completed_at;
        public string second_mission_completed_at;
        public string third_mission_completed_at;
        public int daily_count;

        /// <summary>
        /// These nullable caches stay null until the matching getter runs once. After that, the
        /// string fields are never read again.
        /// </summary>
        private DateTime? _rewardReceivedAt;
        private DateTime? _firstMissionFinishedAt;
        private DateTime? _secondMissionFinishedAt;
        private DateTime? _thirdMissionFinishedAt;

        /// <summary>
        /// The master is not cached here: each read indexes QuestMasterDic again.
        /// </summary>
        public QuestMasterVO master
        {
            get {
                return MasterVO.Instance.QuestMasterDic[quest_code];
            }
        }
        /// <summary>
        /// A reward counts as received only when its timestamp converted to something other than
        /// DateTime.MinValue.
        /// </summary>
        public bool is_received_reward
        {
            get {
                return rewardReceivedAt != DateTime.MinValue;
            }
        }
        public bool is_finished_first_mission
        {
            get {
                return firstMissionFinishedAt != DateTime.MinValue;
            }
        }
        public bool is_finished_second_mission
        {
            get {
                return secondMissionFinishedAt != DateTime.MinValue;
            }
        }
        public bool is_finished_third_mission
        {
            get {
                return thirdMissionFinishedAt != DateTime.MinValue;
            }
        }
        public DateTime rewardReceivedAt{
            get {
                // The ?? keeps the first converted value, so a later change to reward_received_at
                // is not picked up.
                return (DateTime)(_rewardReceivedAt = _rewardReceivedAt ?? reward_received_at.ToDateTime(DateTime.MinValue));
            }
        }
       
        public DateTime firstMissionFinishedAt {
            get {
                return (DateTime)(_firstMissionFinishedAt = _firstMissionFinishedAt ?? first_mission_completed_at.ToDateTime(DateTime.MinValue));
            }
        }

        public DateTime secondMissionFinishedAt {
            get {
                return (DateTime)(_secondMissionFinishedAt = _secondMissionFinishedAt ?? second_mission_completed_at.ToDateTime(DateTime.MinValue));
            }
        }
       
        public DateTime thirdMissionFinishedAt{
            get {
                return (DateTime)(_thirdMissionFinishedAt = _thirdMissionFinishedAt ?? third_mission_completed_at.ToDateTime(DateTime.MinValue));
            }
        }

        /// <summary>
        /// The index is 1-based. For example, 2 checks the second mission, while 0, 4 or any other
        /// value returns false.
        /// </summary>
        public bool IsFinishedMission(int index)
        {
            switch(index)
            {
            case 1:
                return is_finished_first_mission;
            case 2:
                return is_finished_second_mission;
            case 3:
                return is_finished_third_mission;
            }
            return false;
        }

        public bool IsFinishedAllMission()
        {
            // Needs all three flags set. Two finished missions out of three still returns false.
            return is_finished_first_mission == true && is_finished_second_mission == true && is_finished_third_mission == true;
        }
    }
}
