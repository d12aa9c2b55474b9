/*
 * One reward row of a login bonus: the day it is given, the item code and the amount. item_master
 * resolves the code through MasterVO.Instance on each read.
 */
using System;

namespace Jalriren.VO
{
    [Serializable]
    public class LoginBonusItemMasterVO
    {
        public int      day;
        public string   item_code;
        public int      amount;

        public LoginBonusItemMasterVO()
        {

        }

        public ItemMasterVO item_master {
            get
            {
                return MasterVO.Instance.ItemMasterDic[item_code];
            }
        }
    }
}
