/*
 * Payment campaign whose IsOpen parses view_limit_to and compares it with App.Now.
 */
using UnityEngine;
using System;
using System.Linq;
using Jalriren.Core;

namespace Jalriren.VO
{
    [System.Serializable]
    public class PaymentCampaignVO
    {
        public string view_limit_from;
        public string view_limit_to;
        public int required_price;
        public string banner_path;
        public string information_url;

        public bool IsOpen
        {
            get
            {
                var isOpen = false;
                // Expects "y/M/d H:m" with a single space. A missing time part throws
                // IndexOutOfRangeException and non-numbers throw FormatException. Seconds are set
                // to 0, so the campaign counts as open up to and including the start of that
                // minute.
                var limit_split = view_limit_to.Split(' ');
                var date = limit_split[0].Split('/').Select(int.Parse).ToArray();
                var time = limit_split[1].Split(':').Select(int.Parse).ToArray();
                var limitTime = new DateTime(date[0], date[1], date[2], time[0], time[1], 0);
                if (limitTime.Subtract(App.Now).TotalMilliseconds >= 0)
                {
                    isOpen = true;
                }

                return isOpen;
            }
        }
    }
}
