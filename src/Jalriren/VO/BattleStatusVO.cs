/*
 * Holds a battle state as an int matching the Status values.
 */
namespace Jalriren.VO
{
	[System.Serializable]
	public class BattleStatusVO {
		public enum Status {
			None     = 0,
			Battling = 1,
			Finished = 2,
		}
		public int status = 0;
	}
}
