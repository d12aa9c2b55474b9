/*
 * Record of one guardian battle between two players, with their points, the winner and the
 * creation time. created_at is parsed to a DateTime on first read and cached, with
 * DateTime.MaxValue marking it as not yet parsed.
 */
using System;

namespace Jalriren.VO
{
    [Serializable]
    public class GuardianBattleLogVO
    {
        public PlayerVO offense;
        public int offense_point;
        public PlayerVO defense;
        public int defense_point;
        public int winner;
        public string created_at;

        DateTime _created_at_date_time = DateTime.MaxValue;

        public DateTime created_at_date_time
        {
            get
            {
                if (_created_at_date_time == DateTime.MaxValue)
                {
                    _created_at_date_time = DateTime.Parse(created_at);
                }

                return _created_at_date_time;
            }
        }
    }
}
