/*
 * Server reply giving the API and asset hosts, a message, and a status that may equal MAINTENANCE
 * or EXPIRED.
 */
using System;

namespace Jalriren.VO
{
    public class AccessPointVO
    {
        public const int MAINTENANCE = 501;
        public const int EXPIRED = 500;       

        public int status;
        public string message;
        public string api_host;
        public string asset_host;

        //メンテナンス情報が最後に更新された時刻
        public string last_updated_information_at;
        /// <summary>
        /// Empty text gives DateTime.MinValue, which is earlier than any parsed time; other text
        /// goes through DateTime.Parse.
        /// </summary>
        public DateTime lastUpdatedInformationAt
        {
            get
            {
                if (string.IsNullOrEmpty(last_updated_information_at))
                {
                    return DateTime.MinValue;
                }

                return DateTime.Parse(last_updated_information_at);
            }
        }
    }
}
