/*
 * A passive skill entry with level and unit type, plus comparers in the Comparison form used by
 * List.Sort.
 */
using Jalriren.Core;

namespace Jalriren.VO
{
    public class PassiveStatusVO
    {
        public const int UNIT_TYPE_NONE = -1;
        public const int UNIT_TYPE_PLAYER = 1;
        public const int UNIT_TYPE_SHIKIHIME = 2;

        public int id;
        public int code;
        public string name;
        public string description;
        /// <summary>
        /// Defaults of -1 and UNIT_TYPE_NONE hold until a value is assigned.
        /// </summary>
        public int level = -1;
        public int unit_type = UNIT_TYPE_NONE;

        public static int CodeAscending(PassiveStatusVO x, PassiveStatusVO y)
        {
            return x.code - y.code;
        }
        public static int LevelAsceding(PassiveStatusVO x, PassiveStatusVO y)
        {
            // Compares levels first, then codes. Level 2 code 5 against level 2 code 3 returns 2,
            // so code 3 sorts first.
            if (x.level == y.level) return x.code - y.code;
            else return x.level - y.level;
        }
    }
}
