/*
 * Holds one currency balance and its limits as plain public fields; the constants give code 10 and
 * 11 and a type string for the friend-point and challenge-point currencies.
 */
using UnityEngine;
using LitJson;

namespace Jalriren.VO
{
    public class CurrencyVO
    {
        public const int FRIEND_POINT_CODE       = 10;
		public const int CHALLENGE_POINT_CODE    = 11;

		public const string CURRENCY_TYPE_FRIEND_POINT    = "friend_point";
		public const string CURRENCY_TYPE_CHALLENGE_POINT = "challenge_point";

		public string name;
		public int    code;
		public string currency_type;
		public int    point;
		public int    total_limit_point;
		public int    wday_limit_type;
		public int    wday_remaining_point;
		public int    wday_limit_point;
    }
}
