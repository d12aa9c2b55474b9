/*
 * A player's progress on one login bonus: the current day and the campaign code. master looks the
 * campaign up in MasterVO.Instance on each read.
 */
using System;

namespace Jalriren.VO
{
    [Serializable]
    public class LoginBonusVO
    {
        public const int NORMAL_MAX_DAYS = 7;

        public int day;
        public int login_bonus_code;

        private bool _canReceive;

        /// <summary>
        /// An auto-property, so Unity's field serializer does not fill it from incoming data.
        /// </summary>
        public bool canReceive
        {
            get;
            set;
        }

        public LoginBonusMasterVO master
        {
            get
            {
                return MasterVO.Instance.LoginBonusMasterDic[login_bonus_code];
            }
        }

        public LoginBonusVO()
        {

        }
    }
}
