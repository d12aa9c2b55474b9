/*
 * Wraps the list of login bonus states so it can be deserialized as one object.
 */
using System;
using System.Collections.Generic;

namespace Jalriren.VO
{
    [Serializable]
    public class LoginBonusResultVO
    {
        public List<LoginBonusVO> login_bonuses;

        public LoginBonusResultVO()
        {

        }
    }
}
