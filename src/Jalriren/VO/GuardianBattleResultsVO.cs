/*
 * Won and total battle counts for offence and defence; both tallies start as new objects, so
 * neither is null unless replaced.
 */
using System;

namespace Jalriren.VO
{
    [Serializable]
    public class GuardianBattleResultsVO
    {
        public GuardianBattleResultVO offense = new GuardianBattleResultVO();
        public GuardianBattleResultVO defense = new GuardianBattleResultVO();
    }

    [Serializable]
    public class GuardianBattleResultVO
    {
        public int won;
        public int total;
    }
}
