/*
 * Row data for the individual ranking table: one ranking entry plus its background texture.
 */
using Jalriren.VO;

namespace Scenes.Clan
{
	public class ClanIndividualRankingListItemData
	{
		public RankingVO rankingVO;
		public UnityEngine.Texture2D clanRankBgTexture;
	}
}
