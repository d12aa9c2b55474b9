/*
 * Fills one row of the ranking reward list for a reward band. The row is highlighted when it is
 * the player's band, gets one tappable icon per reward item that opens the item detail dialog, and
 * shows the band's rank range as framed numbers.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.Core;

namespace Scenes.Clan {
	public class ClanRankingRewardListItem : Jalriren.UI.TableViewCell<ClanRankingRewardListItemData> {

		[SerializeField]
		private Image _bgImage;

		[SerializeField]
		private Color _currentBgColor;

		[SerializeField]
		private Transform _rewardItemIconsParent;

		[SerializeField]
		private GameObject _rewardItemIconPrefab;

		[SerializeField]
		private RawImage _rankingTopFrameRawImage;

		[SerializeField]
		private Text _rankingTopNumText;

		[SerializeField]
		private RawImage _rankingBottomFrameRawImage;

		[SerializeField]
		private Text _rankingBottomNumText;

		[SerializeField]
		private GameObject _rankingTildeGO;

		ClanPtRewardListItemData _data;

		public override void UpdateContent(ClanRankingRewardListItemData data) {
			_bgImage.color = data.isCurrentRank ? _currentBgColor : Color.white;

			// インポート済みのランキング報酬を破棄
			_rewardItemIconsParent.DestroyAllChild (_rewardItemIconPrefab.name);
			// 報酬を生成
			var rewards = data.rankingReward.items;
			foreach (var rewardItem in rewards) {
				ClanRewardItemIcon icon = Instantiate (_rewardItemIconPrefab).GetComponent<ClanRewardItemIcon> ();
				// Each copy of the icon prefab is activated explicitly before use.
				icon.gameObject.SetActive (true);
				icon.SetData (rewardItem.item_code, rewardItem.amount);
				// Passing false keeps the icon's local layout values instead of its world
				// position.
				icon.transform.SetParent (_rewardItemIconsParent, false);
				Jalriren.UI.MyButton iconButton = icon.GetComponent<Jalriren.UI.MyButton> ();
				// The foreach variable is fresh on each pass, so each icon opens the detail for
				// its own item.
				iconButton.onClick.AddListener(() => {
					OnClickItem(rewardItem.item_code);
				});
			}

			// A single-rank band (top_rank equal to worst_rank) hides the top frame and the tilde,
			// so only "#1" shows; a band from 4 to 10 shows "#4 〜 #10".
			_rankingTopFrameRawImage.gameObject.SetActive(!(data.rankingReward.top_rank == data.rankingReward.worst_rank));
			_rankingTildeGO.SetActive(!(data.rankingReward.top_rank == data.rankingReward.worst_rank));
			SetRankingFrame (_rankingTopFrameRawImage, _rankingTopNumText, data.rankingReward.top_rank);
			SetRankingFrame (_rankingBottomFrameRawImage, _rankingBottomNumText, data.rankingReward.worst_rank);



		}

		/// <summary>
		/// Ranks 1, 2 and 3 get the gold, silver and bronze frames, and every other rank gets the
		/// normal frame.
		/// </summary>
		void SetRankingFrame(RawImage rankRawImage, Text rankText, int rankNum) {
			rankText.text = "<size=18>#</size>" + rankNum.ToString();
			switch (rankNum) {
			case 1:
				rankRawImage.texture = App.uiAssets.iconRankingGold;
				break;
			case 2:
				rankRawImage.texture = App.uiAssets.iconRankingSilver;
				break;
			case 3:
				rankRawImage.texture = App.uiAssets.iconRankingBronze;
				break;
			default:
				rankRawImage.texture = App.uiAssets.iconRankingNormal;
				break;
			}
		}

		public void OnClickItem(string itemCode) {
			Jalriren.SceneController.DialogManager.OpenItemDetailDialog (itemCode);
		}
	}

}
