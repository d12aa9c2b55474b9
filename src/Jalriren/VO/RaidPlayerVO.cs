/*
 * Pairs a player with that player's raid party units. The ready and ghost flags are read straight
 * from the wrapped player.
 */
using System.Collections.Generic;

namespace Jalriren.VO {
	public class RaidPlayerVO {
		public PlayerVOBase playerVO;
		/// <summary>
		/// Starts as an empty list, so code can add units without a null check.
		/// </summary>
		public List<RaidUnitVO> partyUnitVOs = new List<RaidUnitVO> ();
		public bool ready {
			get {
				return playerVO.ready;
			}
		}
		public bool ghost {
			get {
				return playerVO.ghost;
			}
		}
	}
}
