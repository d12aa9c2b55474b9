/*
 * Row data for the point reward list: the reward master and whether it has been received.
 */
using Jalriren.VO;

namespace Scenes.Clan
{
	public class ClanPtRewardListItemData
	{
		public ClanRewardMasterVO clanRewardMaster;
		public bool received;
	}
}
