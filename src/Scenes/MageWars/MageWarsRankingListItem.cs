/*
 * A table cell that shows one ranking entry through a player panel and keeps that entry's data so
 * a tap can run its click action.
 */
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;

namespace Scenes.MageWars
{
	public class MageWarsRankingListItem : TableViewCell<MageWarsRankingListItemData>
	{
		[SerializeField]
		private MageWarsPlayerInfo _playerInfo;

		private MageWarsRankingListItemData _listItemData;

		public override void UpdateContent(MageWarsRankingListItemData listItemData)
		{
			_listItemData = listItemData;
			_playerInfo.Iniaitlize(listItemData.ranking);
		}

		public void OnClick()
		{
			_listItemData.onClick();
		}
	}
}
