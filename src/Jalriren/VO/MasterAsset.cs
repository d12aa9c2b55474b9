/*
 * A ScriptableObject that wraps the whole MasterVO, so master data can be stored as one asset and
 * packed into an asset bundle. PATH is the project location of the asset, and ASSET_BUNDLE_NAME is
 * the name of its bundle.
 */
using UnityEngine;
using System;
using Jalriren.Core.AssetBundle;

namespace Jalriren.VO
{
    [Serializable]
    public class MasterAsset : ScriptableObject
    {
        public static readonly string ASSET_NAME = "masters";
        public static readonly string DIR = "masters/";
        /// <summary>
        /// This works out to "Assets/BundleAssets/masters/masters.asset".
        /// </summary>
        public static readonly string PATH = "Assets/BundleAssets/" + DIR + ASSET_NAME + ".asset";
        public static readonly string ASSET_BUNDLE_NAME = DIR + ASSET_NAME;

        public MasterVO masterVO;

        private static MasterAsset _instace;
        public static MasterAsset Instance
        {
            get
            {
                // If nothing has been assigned, the first read creates an empty instance with a
                // null masterVO; the setter replaces it.
                return _instace ?? (_instace = MasterAsset.CreateInstance<MasterAsset>());
            }
            set
            {
                _instace = value;
            }
        }
    }
}
