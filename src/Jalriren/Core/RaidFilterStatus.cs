/*
 * Keeps two raid filter tables on a SavableSingleton base: on/off flags keyed by battle string and
 * by difficulty number.
 */
using System;
using System.Collections.Generic;

namespace Jalriren.Core
{
    public class RaidFilterStatus : SavableSingleton<RaidFilterStatus>
    {

        public Dictionary<string, Boolean> raidBattleFilter = new Dictionary<string, Boolean>();
        public Dictionary<int, Boolean> raidDifficultFilter = new Dictionary<int, Boolean>();

    }
}
