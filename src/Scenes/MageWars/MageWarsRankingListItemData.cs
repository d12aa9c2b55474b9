/*
 * Holds the data for one ranking row: the entry, its force number from OpenList and the action to
 * run when the row is tapped.
 */
using System;
using Jalriren.VO;

namespace Scenes.MageWars
{
	public class MageWarsRankingListItemData
	{
		public RankingVO ranking;

		public int force;

		public Action onClick;
	}
}
