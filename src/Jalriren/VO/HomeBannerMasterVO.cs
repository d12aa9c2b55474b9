/*
 * Serializable home-banner record holding an image name, position, site URL and a function code
 * matching FUNCTION. It reports whether the current local time lies within its inherited
 * start-to-end window, and it builds the banner's image URL on the CDN host.
 */
using System;
using Jalriren.Core;

namespace Jalriren.VO
{
    [Serializable]
    public class HomeBannerMasterVO : TerminableVO
    {
        public int code;
        public string image_name;
        public int position;
        public string site_url;
        public int function;

        public enum FUNCTION
        {
            /// <summary>
            /// Numbering starts at 1, so the later members are 2, 3 and 4.
            /// </summary>
            OPEN_SITE = 1,
            GO_PAYMENT_SHOP,
            GO_TOWER,
            GO_GACHA
        }

        public bool isShow
        {
            get
            {
                DateTime current = DateTime.Now;
                return beginningAt <= current && current <= endAt;
            }
        }

        public string bannerURL
        {
            get
            {
                return ServerConfig.Instance.cdnHost + "/" + image_name + ".png";
            }
        }
    }
}
