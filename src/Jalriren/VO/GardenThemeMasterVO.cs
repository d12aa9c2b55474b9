/*
 * Holds a garden theme record and builds its icon path by appending image_name to the garden
 * thumbnail asset bundle prefix.
 */
using System;
using Jalriren.Core.AssetBundle;

namespace Jalriren.VO
{
    [Serializable]
    public class GardenThemeMasterVO
    {
        public string code;
        public string name;
        public string image_name;

        public string asset_bundle_icon_path
        {
            get
            {
                return AssetBundlePaths.garden_thumbnail_path + image_name;
            }
        }
    }
}
