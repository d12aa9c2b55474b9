/*
 * Builds asset bundle paths for an NPC's face images from its code, zero-padded to four digits.
 */
using System;
using Jalriren.Core;

namespace Jalriren.VO
{
    [Serializable]
    public class NpcMasterVO
    {
        /// <summary>
        /// Numeric NPC codes. The code field itself is a string.
        /// </summary>
        public enum CODE
        {
            ERU = 5,
            SATURNAEL = 23,
            BEELZEBUB = 24,
            AZAZEL = 25,
            SAMAEL = 26,
        }

        public string code;
        public string name;
        public int kind;

        public string FaceScenePath(int emotion = -1)
        {
            // PadLeft only adds zeros, so code "5" becomes "c_0005", and a code longer than four
            // characters is left as is.
            string folder = "c_" + code.PadLeft(4, '0');
            // Emotion 3 gives "_0003". The default -1 omits the suffix, so code "5" yields
            // face_scene_path + "c_0005/c_0005".
            string fileName = emotion != -1 ? "_" + emotion.ToString().PadLeft(4, '0') : string.Empty;

            return Core.AssetBundle.AssetBundlePaths.face_scene_path + folder + "/"+ folder + fileName;
        }

        public string FaceIconPath
        {
            get
            {
                return Core.AssetBundle.AssetBundlePaths.face_icon_path + "c_" + code.PadLeft(4, '0');
            }
        }

        public string ShopFacePath
        {
            get
            {
                // Code "5" gives "0005_01", with no "c_" prefix unlike the other paths.
                return Core.AssetBundle.AssetBundlePaths.shop_face_path + code.PadLeft(4, '0') + "_01";
            }
        }
    }
}
