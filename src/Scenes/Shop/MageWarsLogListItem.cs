/*
 * Fills one battle log row from a GuardianBattleLogVO: the result text, points, crystal, date and
 * time, plus the other player's name, rank, icon, force icon and label. The local player's own
 * mage ranking is shown in every row. The favorite icon is loaded asynchronously and applied only
 * if the row is still bound to the same player.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.UI;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shop
{
	public class MageWarsLogListItem : TableViewCell<GuardianBattleLogVO>
	{
		[SerializeField] private RawImage _enemyFavoriteIconRawImage;
		[SerializeField] private Text _enemyPlayerNameText;

		[SerializeField] private Text _isWonText;

		[SerializeField] private Text _magePointText;
		[SerializeField] private RawImage _forceCrystalRawImage;
		[SerializeField] private List<Texture> _crystalTextureList;

		[SerializeField] private Text _dateText;
		[SerializeField] private Text _timeText;

		[SerializeField] private ImageNum _rank;

		//魔導ポイントランキング
		[SerializeField] private RawImage _forceIconRawImage;
		[SerializeField] private RawImage _forceLabelRawImage;
		[SerializeField] private Text _rankingText;
		[SerializeField] private GameObject _firstGoldTagGO;
		private PlayerVO _player;

		public override void UpdateContent(GuardianBattleLogVO listItemData) 
		{
			// The flag is true when the local player is the defender; the player shown in the row
			// is then the offense side, and the defense side otherwise.
			bool attacking = listItemData.defense.display_id == App.core.playerVO.display_id;
			// A winner value of 1 selects the attack-success text for the offense side and the
			// defense-failure text for the defender.
			_isWonText.text = !attacking ? (listItemData.winner != 1 ? "攻撃失敗" : "攻撃成功") : (listItemData.winner == 1 ? "防衛失敗" : "防衛成功");
			_magePointText.text = "+" + (attacking ? listItemData.defense_point : listItemData.offense_point);
			SetPlayerData(attacking ? listItemData.offense : listItemData.defense);
			_magePointText.text = (!attacking ? listItemData.offense_point : listItemData.defense_point).ToString();
			// When winner is 1 the first texture in the list is used; otherwise the texture
			// indexed by the defender's group is used.
			_forceCrystalRawImage.texture = _crystalTextureList[listItemData.winner != 1 ? listItemData.defense.group : 0];


			// Date and time go to separate labels, and HH gives 24-hour time.
			_dateText.text = listItemData.created_at_date_time.ToString("yyyy.MM/dd");
			_timeText.text = listItemData.created_at_date_time.ToString("HH:mm");
		}

		void SetPlayerData(PlayerVO player) 
		{
			_player = player;
			_enemyPlayerNameText.text = player.name;
			_rank.CreateNum(player.rank, ImageNum.ALIGNMENT.CENTER);

			// The icon stays hidden until the async load finishes. The update is skipped if the
			// cell was destroyed or bound to another player in the meantime.
			_enemyFavoriteIconRawImage.gameObject.SetActive(false);
			SceneLoader.Instance.LoadAssetBundleAsync(player.favorite_icon_path, asset => 
			{
				if(this != null && _player == player) 
				{
					_enemyFavoriteIconRawImage.gameObject.SetActive(true);
					_enemyFavoriteIconRawImage.texture = (Texture)asset;
				}
			});

			MageBattleRankingResultVO mageBattleRankingResultVO = App.core.playerVO.mage_ranking.ranking;
			// A rank of zero, the default, is shown as --, and the gold tag appears only for rank
			// 1.
			_rankingText.text = mageBattleRankingResultVO.self_ranking.rank == default(int)? "--" :
                mageBattleRankingResultVO.self_ranking.rank.ToString();
            _firstGoldTagGO.SetActive(mageBattleRankingResultVO.self_ranking.rank == 1);
			// Groups outside 1 to 4 leave the force icon and label from the previous content
			// unchanged.
			switch (player.group)
			{
				//サマエル
				case(1):
					_forceIconRawImage.texture = App.uiAssets.samaelIcon;
					_forceLabelRawImage.texture = App.uiAssets.samaelLabelImage;
					break;
				//ベルゼブブ
				case(2):
					_forceIconRawImage.texture = App.uiAssets.beelzebubIcon;
					_forceLabelRawImage.texture = App.uiAssets.beelzebubLabelImage;
					break;
				//アザゼル
				case(3):
					_forceIconRawImage.texture = App.uiAssets.azazelIcon;
					_forceLabelRawImage.texture = App.uiAssets.azazelLabelImage;
					break;
				//サタナエル
				case(4):
					_forceIconRawImage.texture = App.uiAssets.saturnaelIcon;
					_forceLabelRawImage.texture = App.uiAssets.saturnaelLabelImage;
					break;
			}
		}
	}
}
