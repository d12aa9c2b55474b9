/*
 * Dialog that shows one skill's details by passing its code as a one-element list to
 * GachaSkillsDetailInfo.
 */
using Jalriren.SceneController;
using System.Collections.Generic;

namespace Scenes.Gacha
{
    public class GachaSkillInfoDialog : DialogBase 
    {
        [UnityEngine.SerializeField]
        private GachaSkillsDetailInfo _gachaSkillsDetailInfo;

        public void Initialize(int skillCode)
        {
            _gachaSkillsDetailInfo.Set(new List<int>() { skillCode });
        }
	}
}
