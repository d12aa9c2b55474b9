/*
 * Data for one list row, passed from ProbabilityDialog to a ProbabilityListItem cell.
 */
using Jalriren.VO;
using System;

namespace Scenes.Gacha.Probability
{
	public class ProbabilityListItemData
	{
		public GachaItemMasterVO gachaItemMasaterVO;

		public int totalWeight;

		public Action<GachaItemMasterVO> onClick;

		public Func<bool> isDispExchangeGiftNum;
	}
}
