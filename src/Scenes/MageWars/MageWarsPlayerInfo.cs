/*
 * Fills a player panel with the player's name, rank, force icon, face icon, ranking position,
 * win/total battle records and mage points. The data comes either from a ranking entry or from the
 * player's own data. The panel keeps the shown player's display id and group so that list owners
 * can pass them to an attack request when the panel is tapped.
 */
using Jalriren.Core;
using Jalriren.VO;
using Scenes.Shared;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.MageWars
{
	public class MageWarsPlayerInfo : MonoBehaviour
	{
		[SerializeField]
		private RawImage _favoriteIconRawImage;

		[SerializeField]
		private Text _playerNameText;

		[SerializeField]
		private ImageNum _playerRankImage;

		[SerializeField]
		private ForceIcon _forceIcon;

		[SerializeField]
		private Text _offenceText;

		[SerializeField]
		private Text _defenceText;

		[SerializeField]
		private Text _rankingText;

		[SerializeField]
		private GameObject _firstGoldTagGO;

		[SerializeField]
		private ImageNum _imageNum;

		public string displayId { get; private set; }

		public int group { get; private set; }

		/// <summary>
		/// Ranking entries carry points as a string, and an empty or null value shows as 0.
		/// </summary>
		public void Iniaitlize(RankingVO ranking)
		{
			displayId = ranking.ranker_display_id;
			group = ranking.ranker_group;
			_playerNameText.text = ranking.ranker_name;
			_playerRankImage.CreateNum(ranking.ranker_rank, ImageNum.ALIGNMENT.CENTER, 0);
			_forceIcon.SetIcon(ranking.ranker_group);
			SetFaceIcon(ranking.ranker_icon_path);
			SetRanking(ranking.rank);
			SetBattleResults(ranking.ranker_battle_result);
			SetMagePoint((!string.IsNullOrEmpty(ranking.value)) ? int.Parse(ranking.value) : 0);
		}

		public void Iniaitlize(PlayerVO player)
		{
			displayId = player.display_id;
			group = player.group;
			_playerNameText.text = player.name;
			_playerRankImage.CreateNum(player.rank, ImageNum.ALIGNMENT.CENTER, 0);
			_forceIcon.SetIcon(player.group);
			SetFaceIcon(player.favorite_icon_path);
			MageBattleRankingResultVO ranking = player.mage_ranking.ranking;
			// For the player's own data, the battle records, position and points all come from
			// self_ranking in the mage ranking.
			SetBattleResults(ranking.self_ranking.ranker_battle_result);
			SetRanking(ranking.self_ranking.rank);
			SetMagePoint((!string.IsNullOrEmpty(ranking.self_ranking.value)) ? int.Parse(ranking.self_ranking.value) : 0);
		}

		private void SetFaceIcon(string iconPath)
		{
			// The icon stays hidden until its asset arrives. The callback checks this != null
			// because the panel may be destroyed before loading finishes.
			_favoriteIconRawImage.gameObject.SetActive(false);
			SceneLoader.Instance.LoadAssetBundleAsync(iconPath, delegate(UnityEngine.Object asset)
			{
				if (this != null)
				{
					_favoriteIconRawImage.gameObject.SetActive(true);
					_favoriteIconRawImage.texture = (Texture)asset;
				}
			});
		}

		/// <summary>
		/// A position of 0 means unranked and shows "--", and position 1 also turns on the gold
		/// tag.
		/// </summary>
		private void SetRanking(int rank = 0)
		{
			_rankingText.text = ((rank != 0) ? rank.ToString() : "--");
			_firstGoldTagGO.SetActive(rank == 1);
		}

		private void SetBattleResults(GuardianBattleResultsVO battleResults)
		{
			// Each record reads as won/total; for example, 3 wins out of 5 battles shows 3/5.
			_offenceText.text = battleResults.offense.won + "/" + battleResults.offense.total;
			_defenceText.text = battleResults.defense.won + "/" + battleResults.defense.total;
		}

		private void SetMagePoint(int magePoint)
		{
			_imageNum.CreateNum(magePoint, ImageNum.ALIGNMENT.RIGHT, 0);
		}
	}
}
