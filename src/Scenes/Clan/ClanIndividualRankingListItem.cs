/*
 * Fills one row of the clan's individual ranking table from a ranking entry and a background
 * texture supplied with the row data. It sets the face icon, name, rank and point value. The point
 * icon's item is looked up once per cell instance. The point number is tinted when the row belongs
 * to the current player.
 */
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.Shared;
using Scenes.Shared.Icon;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Clan
{
	public class ClanIndividualRankingListItem : TableViewCell<ClanIndividualRankingListItemData>
	{
		[SerializeField] ProfileFaceIconCreator _profileFaceIconCreator;
		[SerializeField] Text _nameText;
		[SerializeField] Text _rankText;
		[SerializeField] UnityEngine.UI.RawImage _clanRankBg;
		[SerializeField] ItemIconBase _clanPtIcon;
		[SerializeField] ImageNum _pt;
		IDisposable _currentLoadingSub;

		/// <summary>
		/// Highlight tint for the player's own row; the components are 0–255 values scaled into
		/// Unity's 0–1 range.
		/// </summary>
		static Color MyColor = new Color(255f / 255, 180f / 255, 47f / 255);

		bool _initialized;

		/// <summary>
		/// コンテンツ更新
		/// </summary>
		public override void UpdateContent(ClanIndividualRankingListItemData listItemData)
		{
			_profileFaceIconCreator.Create(listItemData.rankingVO, true);

			// The table reuses cells, so the item master search runs only on the first update of
			// each instance.
			if (!_initialized)
			{
				// Takes the first item master whose kind is 61 and hands its code to the point
				// icon.
				var clanPtMaster = MasterVO.Instance.item_masters.Find(a => a.kind == 61);
				_clanPtIcon.InitializeBase(clanPtMaster.code);
				_initialized = true;
			}

			var isMine = listItemData.rankingVO.ranker_id == App.core.playerVO.id;
			var myColor = isMine ? MyColor : Color.white;
			_nameText.text = listItemData.rankingVO.ranker_name;
			_clanRankBg.texture = listItemData.clanRankBgTexture;
			// The '#' is wrapped in a rich-text size tag, so rank 3 shows as a small '#' followed
			// by 3.
			_rankText.text = "<size=18>#</size>" + listItemData.rankingVO.rank;
			// The ranking value arrives as a string and is parsed here; text that is not a whole
			// number makes int.Parse throw.
			_pt.CreateNum(int.Parse(listItemData.rankingVO.value), ImageNum.ALIGNMENT.RIGHT);
			_pt.SetColor(myColor);
		}
	}
}
