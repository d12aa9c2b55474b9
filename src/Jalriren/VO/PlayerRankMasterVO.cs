/*
 * Static lookups over the player rank master table: cumulative experience required per rank, and
 * the gap to the next rank.
 */
using System.Linq;
using System;

namespace Jalriren.VO
{
    [Serializable]
    public class PlayerRankMasterVO
    {
        public int rank;
        public int total_required_exp;
        public int max_ap;
        public int max_unit_cost;

        public static int MaximumRank { get
            {
                // Recomputed on every call by scanning all rows. An empty table makes Max throw
                // InvalidOperationException.
                return MasterVO.Instance.player_rank_masters.Max(a => a.rank);
            } }

        public static int RequiredRankExpFor(int rank)
        {
            // Ranks above the maximum return 0.
            if(rank > MaximumRank)
            {
                return 0;
            }

            PlayerRankMasterVO masterVO = MasterVO.Instance.PlayerRankMasterDic[rank];
            if(masterVO == null)
            {
                return 0;
            }

            return masterVO.total_required_exp;
        }

        public static int NextRankExp(int rank){
            // At or above the maximum there is no next rank, so the result is 0.
            if(rank >= MaximumRank)
            {
                return 0;
            }

            var currentVO = MasterVO.Instance.PlayerRankMasterDic[rank];
            if(currentVO == null)
            {
                return 0;
            }

            var nextVO = MasterVO.Instance.PlayerRankMasterDic[rank + 1];
            if(nextVO == null)
            {
                return 0;
            }

            // Difference of cumulative totals. Rank 3 at 100 and rank 4 at 250 give 150.
            return nextVO.total_required_exp - currentVO.total_required_exp;
        }
    }
}
