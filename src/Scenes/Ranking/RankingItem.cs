/*
 * Fills one ranking row from a RankingVO, both for list cells and for the player's own row. A null
 * RankingVO switches the row to its no-records view and hides the normal content. Otherwise the
 * name, power, subject, score and rank are written, a profile face icon is built, and rank 1 gets
 * its own sprite.
 */
namespace Scenes.Ranking {
	using Jalriren.UI;
	using Jalriren.VO;
	using Scenes.Shared;
	using UnityEngine;
	using UnityEngine.UI;

	/// <summary>
	/// 各ランキングに表示するリストアイテムクラス
	/// </summary>
	public class RankingItemData {
		public RankingVO rankingVO;
	}

	public class RankingItem : TableViewCell<RankingItemData> {
		[SerializeField]
    private Text _nameText = default;

		[SerializeField]
		private Text _powerText = default;

		[SerializeField]
		private Text _subjectText = default;

		[SerializeField]
		private Text _valueText = default;

		[SerializeField]
		private Text _rankText = default;

		[SerializeField]
		private ProfileFaceIconCreator _profileFaceIconCreator = default;

		[SerializeField]
		private GameObject _noRecordsGO = default;

		[SerializeField]
		private GameObject _container = default;

		[SerializeField]
		private Image _rankImage = default;

		[SerializeField]
		private Sprite _normalRankSprite = default;

		[SerializeField]
		private Sprite _1stRankSprite = default;

		public override void UpdateContent(RankingItemData data) {
			base.UpdateContent(data);
			var rankingVO = data.rankingVO;
			// This check must come before any field is read, because the own-ranking row passes
			// self_ranking through as it is.
			if (rankingVO == null) {
				_noRecordsGO.SetActive(true);
				_container.SetActive(false);
				return;
			}
			_nameText.text = rankingVO.ranker_name;
			_powerText.text = rankingVO.ranker_power.ToString();
			_subjectText.text = rankingVO.subject;
			_valueText.text = rankingVO.score;
			_rankText.text = rankingVO.rank.ToString();
			_profileFaceIconCreator.Create(rankingVO, true);
			_noRecordsGO.SetActive(false);
			_container.SetActive(true);
			_rankImage.sprite = rankingVO.rank == 1 ? _1stRankSprite : _normalRankSprite;
		}
	}
}
