/*
 * Hunt message text with a publish time, formatted as a relative age in Japanese.
 */
using System;
using Jalriren.Core;

namespace Jalriren.VO
{
    public class HuntingMessageVO
    {
        public string content;
        public DateTime published_at;

        /// <summary>
        /// Reports only the largest nonzero component: 1 day 5 hours shows 1 day, and 90 minutes
        /// shows 1 hour. A time before published_at has negative parts and falls through to zero
        /// seconds.
        /// </summary>
        public string GetWhenPublished(DateTime time)
        {
            var timespan = time - published_at;
            if (timespan.Days > 0)
            {
                var intd = timespan.Days;
                return intd.ToString() + "日前";
            }
            if (timespan.Hours > 0)
            {
                var intd = timespan.Hours;
                return intd.ToString() + "時間前";
            }
            if (timespan.Minutes > 0)
            {
                var intd = timespan.Minutes;
                return intd.ToString() + "分前";
            }
            if (timespan.Seconds > 0)
            {
                return timespan.Seconds.ToString() + "秒前";
            }
            return "0秒前";
        }
    }
}
