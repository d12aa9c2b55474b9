/*
 * Home screen banner with a display window, link targets and an image served from the CDN host.
 * Its start and end times are parsed once each, and isShow compares them with App.Now.
 */
using System;
using Jalriren.Core;

namespace Jalriren.VO
{
    [Serializable]
    public class HomeBannerVO
    {
        public enum FUNCTION
        {
            OPEN_WEBVIEW = 0,
            OPEN_BROWSER,
            GO_PAYMENT_SHOP,
            GO_AREA,
            GO_GACHA,
            GO_TOWER
        }

        public string name;
        public string image_name;
        public string site_url;
        public string address;
        public int position;
        public int function;
        public string beginning_at;
        public string end_at;

        /// <summary>
        /// DateTime.MaxValue marks a time not yet parsed; a failed parse stores DateTime.MinValue
        /// so it is not retried.
        /// </summary>
        DateTime _beginningAt = DateTime.MaxValue;
        DateTime _endAt = DateTime.MaxValue;

        public DateTime beginning_at_as_date_time
        {
            get
            {
                if (_beginningAt == DateTime.MaxValue)
                {
                    if (!DateTime.TryParse(beginning_at, out _beginningAt))
                    {
                        _beginningAt = DateTime.MinValue;
                    }
                }

                return _beginningAt;
            }
        }

        public DateTime end_at_as_date_time
        {
            get
            {
                if (_endAt == DateTime.MaxValue)
                {
                    if (!DateTime.TryParse(end_at, out _endAt))
                    {
                        _endAt = DateTime.MinValue;
                    }
                }

                return _endAt;
            }
        }

        public bool isShow
        {
            get
            {
                var now = App.Now;
                // Both bounds are inclusive. A start that failed to parse sets no lower limit,
                // while an end that failed to parse becomes MinValue and hides the banner.
                return beginning_at_as_date_time <= now && now <= end_at_as_date_time;
            }
        }

        public string bannerURL
        {
            get
            {
                // Joins cdnHost and image_name with a single slash.
                return ServerConfig.Instance.cdnHost + "/" + image_name;
            }
        }
    }
}
