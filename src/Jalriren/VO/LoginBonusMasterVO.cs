/*
 * Defines one login bonus campaign, with a validity period from TerminableVO, its reward rows and
 * an optional background image.
 */
using System;
using System.Collections.Generic;

using Jalriren.Core.AssetBundle;

namespace Jalriren.VO
{
    [Serializable]
    public class LoginBonusMasterVO : TerminableVO
    {
        public int                  code;
        public string               name;
        public string               image_name;
        public List<LoginBonusItemMasterVO>     items;

        /// <summary>
        /// Joins image_name without checking it, so a bonus with no image gives just the directory
        /// path.
        /// </summary>
        public string image_path
        {
            get
            {
                return AssetBundlePaths.login_bonus_bg_path + image_name;
            }
        }

        /// <summary>
        /// A bonus whose image_name is null or empty counts as common.
        /// </summary>
        public bool isCommon
        {
            get
            {
                return string.IsNullOrEmpty(this.image_name);
            }
        }
    }
}
