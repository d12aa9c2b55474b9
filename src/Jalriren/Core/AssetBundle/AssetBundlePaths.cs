using Jalriren.VO;

namespace Jalriren.Core.AssetBundle
{
    /// <summary>
    /// Where asset bundles are found: the CDN folder they are downloaded from, and the name
    /// prefix of each kind of bundle. A bundle name starts with the type of its asset
    /// ("gameobject/" or "texture2d/"), which AssetBundleManager loads it as, and is lower case
    /// like the manifest's names.
    /// </summary>
    public static class AssetBundlePaths
    {
        /// <summary>
        /// The asset CDN host, as the server config holds it.
        /// </summary>
        public static string relativePath
        {
            get { return ServerConfig.Instance.assetBundleHost; }
        }

        public const string buildOutputPath = "AssetBundles";

        /// <summary>
        /// The folder of this platform's bundles, which is also the name of its manifest bundle.
        /// </summary>
        public static string GetPlatformFolderForAssetBundles()
        {
            return PlayerVO.osType == PlayerVO.OS_TYPE.IOS ? "iOS" : "Android";
        }

        // Prefabs
        public const string se_path = "gameobject/sound/se/";
        public const string bgm_path = "gameobject/sound/bgm/";
        public const string jingle_path = "gameobject/sound/jingle/";
        public const string char_chip_path = "gameobject/chip/character/";
        public const string enemy_chip_path = "gameobject/chip/enemy/";
        public const string effect_chip_path = "gameobject/chip/effect/";
        public const string face_scene_path = "gameobject/face_scene/";
        public const string face_scene_2d_path = "gameobject/face_scene_2d/";
        public const string story_face_path = "gameobject/story_face/";
        public const string poem_path = "gameobject/poem/";
        public const string garden_object_path = "gameobject/garden/object/";

        // Textures
        public const string face_icon_path = "texture2d/icon/face/";
        public const string enemy_icon = "texture2d/icon/enemy/";
        public const string item_icon_path = "texture2d/icon/item/";
        public const string weapon_icon_path = "texture2d/icon/weapon/";
        public const string skill_icon_path = "texture2d/icon/skill/";
        public const string pack_icon_path = "texture2d/icon/pack/";
        public const string shop_icon_path = "texture2d/icon/shop/";
        public const string clan_icon_path = "texture2d/icon/clan/";
        public const string battle_face_path = "texture2d/battle_face/";
        public const string shop_face_path = "texture2d/shop_face/";
        public const string stamp_path = "texture2d/stamp/";
        public const string medal_frame_path = "texture2d/medal_frame/";
        public const string bg_path = "texture2d/bg/";
        public const string home_bg = "texture2d/home_bg/";
        public const string login_bonus_bg_path = "texture2d/login_bonus_bg/";
        public const string tips_path = "texture2d/tips/";
        public const string area_symbol_path = "texture2d/area_symbol/";
        public const string area_symbol_bg_path = "texture2d/area_symbol_bg/";
        public const string tower_list_path = "texture2d/tower_list/";
        public const string tower_image_path = "texture2d/tower_image/";
        public const string gacha_title_label = "texture2d/gacha_title_label/";
        public const string bingo_title_path = "texture2d/bingo_title/";
        public const string clan_achievement_title_path = "texture2d/clan_achievement_title/";
        public const string garden_thumbnail_path = "texture2d/garden/thumbnail/";
        public const string garden_floor_path = "texture2d/garden/floor/";
        public const string garden_wall_path = "texture2d/garden/wall/";
    }
}
