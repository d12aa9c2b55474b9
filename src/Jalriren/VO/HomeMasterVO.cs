/*
 * Home screen master record giving a background path under the home_bg bundle prefix and, when the
 * sub NPC code is known, that NPC's face scene path.
 */
using System;
using Jalriren.Core.AssetBundle;

namespace Jalriren.VO
{
    [Serializable]
    public class HomeMasterVO : TerminableVO
    {
        public string code;
        public string bg_name;
        public string sub_npc_code;

        public string bgPath
        {
            get
            {
                return AssetBundlePaths.home_bg + bg_name;
            }
        }

        public string subNpcFaceScenePath
        {
            get
            {
                // An unknown sub_npc_code gives null instead of failing on lookup.
                if (!MasterVO.Instance.NpcMasterDic.ContainsKey(sub_npc_code))
                {
                    return null;
                }

                var npcMasterVO = MasterVO.Instance.NpcMasterDic[sub_npc_code];
                return npcMasterVO.FaceScenePath(-1);
            }
        }
    }
}
