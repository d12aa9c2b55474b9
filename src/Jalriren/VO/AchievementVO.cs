/*
 * Holds the player's state for one achievement, keyed by achievement_code, with a status from
 * STATUS and a progress amount; master resolves the matching AchievementMasterVO from MasterVO on
 * first read and keeps it.
 */
using System;

namespace Jalriren.VO
{
    [Serializable]
    public class AchievementVO
    {
        public enum STATUS
        {
            UNACHIEVED = 1,     // 未達成
            ACHIEVED = 2,       // 任務受注中
            COMPLETED = 3,       // 報酬受取済み
            EXPIRED = 4         // 期限切れ
        };

        public int id;

        public string achievement_code;
        public int status;
        public int kind_amount;

        AchievementMasterVO _master;
        public AchievementMasterVO master {
            get {
                this._master = this._master ?? MasterVO.Instance.AchievementMasterDic[this.achievement_code];
                return this._master;
            }
        }
    }
}
