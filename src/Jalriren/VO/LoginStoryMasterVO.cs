/*
 * A timed login story entry. It counts as available only while its period is active and the loaded
 * player's unlocked_tutorials contains 13.
 */
using System;
using System.Linq;
using Jalriren.Core;

namespace Jalriren.VO
{
    [Serializable]
    public class LoginStoryMasterVO : TerminableVO
    {
        public string           code;
        public int              story_code;

        public LoginStoryMasterVO()
        {
            
        }

        /// <summary>
        /// Passes the date straight to the base period check. It returns false whenever no player
        /// is loaded, whatever the period says.
        /// </summary>
        public override bool IsAvailable(DateTime now = new DateTime())
        {
            //期間指定による条件
            bool available = base.IsAvailable(now);

            bool y = false;
            if (App.core.playerVO != null && App.core.playerVO.unlocked_tutorials.Contains(13))
            {
                y = true;
            }

            return available && y;
        }
    }
}
