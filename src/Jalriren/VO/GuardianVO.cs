/*
 * State of a guardian: units already battled, the occupying player, HP, and an expiry time parsed
 * lazily from expired_at.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;

namespace Jalriren.VO
{
    [Serializable]
    public class GuardianVO
    {
        public List<int> battled_unit_ids = new List<int>();

        public PlayerVO owner_info;
        public int max_hp;
        public int real_hp;
        public string expired_at;

        DateTime expireAtAsDate = DateTime.MaxValue;

        public DateTime expired_at_as_date_time
        {
            get
            {
                if (expireAtAsDate == DateTime.MaxValue)
                {
                    // An unparsable or null expiry becomes DateTime.MinValue and is cached, so it
                    // is not parsed again.
                    if (!DateTime.TryParse(expired_at, out expireAtAsDate))
                    {
                        expireAtAsDate = DateTime.MinValue;
                    }
                }

                return expireAtAsDate;
            }
        }

        public bool hasBattlingPlayer
        {
            // True whenever owner_info is set.
            get { return owner_info != null; }
        }
    }
}
