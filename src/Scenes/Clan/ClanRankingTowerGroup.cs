/*
 * Switches the ranking area between two views: clan towers built from the ranking list, and a
 * scroll list of contribution ranks within the player's clan. The personal ranking is fetched on
 * first use and kept in _personalRanking. After that, switching tabs or toggling between the
 * top-50 list and the list around the player only rebuilds the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.Core;

namespace Scenes.Clan {
	public class ClanRankingTowerGroup : MonoBehaviour {

		[Header("クラン間ランキング")]
		[SerializeField]
		Transform _clanRankingContents;

		[SerializeField]
		GameObject _topRankingTowerPrefab;

		[SerializeField]
		GameObject _otherRankingTowerPrefab;
		//　クランランキング個人貢献度ランキングの順位切り替えスクロール
		[Header("個人ランキング")]
		[SerializeField]
		ClanIndividualRankingScrollView _individualRankingScrollView;
		//　順位切り替えラベル
		[SerializeField]
		Text _top10ButtonLabel;
		//　個人ランキングか貢献度説明文
		[SerializeField]
		Text _rankingDescText;

		[SerializeField]
		Text _notPersonalText;

		[SerializeField]
		Texture2D[] _rankBgTextures;

		ClanRankingResultVO _personalRanking;

		bool _showTop50InInvidualRanking = true;

		/// <summary>
		/// クランランキング
		/// </summary>
		/// <param name="clanRankingVOs">Clan ranking vos.</param>
		public void ShowClanRanking(List<ClanRankingVO> clanRankingVOs) {
			_clanRankingContents.gameObject.SetActive (true);
			_individualRankingScrollView.gameObject.SetActive (false);

			// Towers are created under the templates' parent. Clearing removes the old towers but
			// passes the two template objects by name.
			Transform parent = _topRankingTowerPrefab.transform.parent;
			parent.DestroyAllChild (new List<string> () {
				_topRankingTowerPrefab.name,
				_otherRankingTowerPrefab.name
			});

			for(int i = 0; i < clanRankingVOs.Count; i++) {

				var clanRankingVO = clanRankingVOs [i];
				// The top three ranks use the top template; the others use the other template.
				GameObject towerPrefab = clanRankingVO.ranking <= 3 ? _topRankingTowerPrefab : _otherRankingTowerPrefab;
				var clanRankBgTexture = GetRankBgTextures (clanRankingVO.ranking);
				var tower = Instantiate(towerPrefab, parent).GetComponent<ClanRankingTower>();
				tower.InitAsClanRank (clanRankingVO, clanRankBgTexture);
				tower.gameObject.SetActive (true);

			}

			_notPersonalText.gameObject.SetActive (clanRankingVOs.Count == 0);
			if (_notPersonalText.gameObject.activeSelf) {
				var showClanBattleMaster = ClanBattleMasterVO.GetShowClanMaster ();
				// With no entries, the message reads "aggregating" when a shown battle exists but
				// is not available, and "no ranking" otherwise.
				_notPersonalText.text = (showClanBattleMaster != null && !showClanBattleMaster.IsAvailable ()) ? "ランキングを集計中です" : "ランキングが存在しません";
			}
			_rankingDescText.text = "クランランキング";


		}

		/// <summary>
		/// クラン貢献度（個人）
		/// </summary>
		public void ShowPersonalRanking() {
			// The first call sets the button label and fetches the ranking; later calls reuse the
			// cached result.
			if (_personalRanking == null) {
				SetTop50ButtonLabel ();
				App.proxy.clanProxy.GetPersonalRanking (App.core.playerVO.clan_code, result => {
					
					_personalRanking = result;
					CreatePersonalTower ();
				});

			} else {
				CreatePersonalTower ();
			}

		}


		private void CreatePersonalTower() {
			_clanRankingContents.gameObject.SetActive (false);
			_individualRankingScrollView.gameObject.SetActive (true);
			var datas = new List<ClanIndividualRankingListItemData>();

			// The top-50 mode shows rankings, and the other mode shows self_rankings around the
			// player.
			var rankingVOs = _showTop50InInvidualRanking ? _personalRanking.rankings : _personalRanking.self_rankings;
			foreach (var rankingVO in rankingVOs) {
				var itemData = new ClanIndividualRankingListItemData{
					rankingVO = rankingVO,
					clanRankBgTexture = GetRankBgTextures(rankingVO.rank)
				};
				datas.Add (itemData);
			}
			_individualRankingScrollView.Init(datas, true);

			_notPersonalText.gameObject.SetActive (rankingVOs.Count == 0);
			if (rankingVOs.Count == 0) {
				// An empty list around the player means the player holds no contribution points.
				_notPersonalText.text = _showTop50InInvidualRanking ? "ランキングが存在しません。" : "クラン貢献度を所持してないため、ランキングに参加していません。";
			}

			_rankingDescText.text = _showTop50InInvidualRanking ? "クラン内貢献度ランキング -TOP50-" : "クラン内貢献度ランキング -自分の順位周辺-";
		}

		public void OnClickTop10Button() {
			// Flips between the top-50 list and the list around the player, then updates the label
			// and rebuilds the list.
			_showTop50InInvidualRanking = !_showTop50InInvidualRanking;
			SetTop50ButtonLabel ();
			CreatePersonalTower ();
		}

		private void SetTop50ButtonLabel() {
			if (_showTop50InInvidualRanking) {
				_top10ButtonLabel.text = "▶自分周辺の順位を見る";
			} else {
				_top10ButtonLabel.text = "▶TOP50を見る";
			}
		}
			
		/// <summary>
		/// Ranks 1 to 3 map to textures 0 to 2 and any higher rank to texture 3, so rank 2 gives
		/// index 1 and rank 7 gives index 3. Ranks must be at least 1 and the array must hold at
		/// least four textures.
		/// </summary>
		Texture2D GetRankBgTextures(int rank) {
			if (rank <= 3) {
				return _rankBgTextures [rank - 1];
			}
			return _rankBgTextures [3];
		}


	}
}
