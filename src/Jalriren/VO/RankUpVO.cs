/*
 * Holds the player's stats before and after a rank up. Only the before side carries the current
 * ap.
 */
namespace Jalriren.VO{
	public class RankUpVO {
		public int before_rank;
		public int before_unit_cost;
		public int before_ap;
		public int before_max_ap;
		public int before_max_unit_level;
		public int after_rank;
		public int after_unit_cost;
		public int after_max_ap;
		public int after_max_unit_level;
	}
}
