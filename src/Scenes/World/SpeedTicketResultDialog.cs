/*
 * Shows speed ticket battle results as one row per battle plus a total row, and reveals them in
 * order. PlayMove chains tweens that scroll to each row in turn and advance currentIndex. Each row
 * polls CheckState through its data and slides in once currentIndex has passed it. Until every row
 * is revealed, the front modal stays up and modal clicks do nothing.
 */
namespace Scenes.World {
	using Jalriren.SceneController;
	using Jalriren.Util;
	using Jalriren.VO;
	using System.Collections.Generic;
	using System.Linq;
	using UnityEngine;

	public class SpeedTicketResultDialog : DialogBase {

		public enum STATE {
			NONE = 0,
			STANDBY,
			GO
		}


		[SerializeField]
		private SpeedTicketResultScrollView _scrollView = null;

		[SerializeField]
		private GameObject _frontModalGO = default;

		private int currentIndex = default;


		private const int BEGIN_SCROLL_INDEX = 2;

		private const int PADDING_TOP = 30;

		public override System.Action onClickModal => () => {
			if (AnimationCompleted) {
				Close();
			}
		};

		private GoTweenFlow _currentTweenFlow = default;

		private int listNum;

		/// <summary>
		/// Becomes true once currentIndex has moved past the total row, which is the last of
		/// listNum rows.
		/// </summary>
		private bool AnimationCompleted => currentIndex > listNum - 1;


		public void Iniailize(List<BattleRewardVO> rewardList, System.Action onCloseCallback) {
			this.onBeforeClose = onCloseCallback;
			_scrollView.Init(CreateResultListItemDataList(rewardList), true);
			// Counts the rewards plus the total row, matching the list built above.
			listNum = rewardList.Count + 1;
			PlayMove();
		}

		/// 並べるインデックスの数だけデータを作成してリストで返す
		private List<SpeedTicketResultListItemData> CreateResultListItemDataList(List<BattleRewardVO> rewardList) {
			var itemList = new List<SpeedTicketResultListItemData>();
			// The loop runs one index past the reward list, and that extra index builds the total
			// row.
			for (var i = 0; i <= rewardList.Count; i++) {
				var data = new SpeedTicketResultListItemData();
				if (i < rewardList.Count) {
					data.battleReward = rewardList[i];
					data.indexLabel = $"{i + 1}回目";
					data.index = i;
				} else {
					// 最後の要素は合計数を追加する処理
					var rewardTotal = new BattleRewardVO();
					rewardTotal.money = rewardList.Sum(a => a.money);
					rewardTotal.exp = rewardList.Sum(a => a.exp);
					var allReward = rewardList.SelectMany(a => a.battleRewardItemVOs).ToList();
					var itemDictionary = new Dictionary<string, int>(); // 数をアイテムコードでまとめる必要がある
					// Items with the same item_code across battles are added together, so counts
					// of 2 and 3 for one code become a single entry of 5.
					foreach (var item in allReward) {
						if (itemDictionary.ContainsKey(item.item_code)) {
							itemDictionary[item.item_code] += item.num;
						} else {
							itemDictionary.Add(item.item_code, item.num);
						}
					}
					// The totals are built as new BattleRewardItemVO entries whose reward_item
					// holds the code and the summed count.
					rewardTotal.battleRewardItemVOs = new List<BattleRewardItemVO>();
					foreach (var item in itemDictionary) {
						var battleRewardItemVO = new BattleRewardItemVO();
						var rewardItemVO = new RewardItemVO();
						rewardItemVO.item = new ItemVO();
						rewardItemVO.item.item_code = item.Key;
						rewardItemVO.item.num = item.Value;
						battleRewardItemVO.reward_item = rewardItemVO;
						rewardTotal.battleRewardItemVOs.Add(battleRewardItemVO);
					}
					data.battleReward = rewardTotal;
					data.indexLabel = "合計";
					data.index = i;
					data.last = true;
				}
				var g = i; // クロージャ内でこの参照を参照したい
				data.checkState = () => CheckState(g);
				itemList.Add(data);
			}
			return itemList;
		}

		/// <summary>
		/// Each call schedules one scroll step and calls itself again from the completion handler
		/// until AnimationCompleted is true, then hides the front modal.
		/// </summary>
		private void PlayMove() {
			if (AnimationCompleted) {
				_frontModalGO.SetActive(false);
				return;
			}
			_currentTweenFlow = new GoTweenFlow();
			var rectTransform = _scrollView.CachedScrollRect.content.GetRectTransform();
			// Rows before index 2 keep the list at the top. Later rows scroll by 30 plus one row
			// pitch for each index past 2, so index 3 moves to 30 + cellHeight + spacing.
			var y = currentIndex < BEGIN_SCROLL_INDEX? 0 : PADDING_TOP + (currentIndex - BEGIN_SCROLL_INDEX) * (_scrollView.cellHeight + _scrollView.GetSpacingHeight());
			var targetPos = new Vector2(rectTransform.anchoredPosition.x, y);
			// Durations shrink as rows advance: index 0 has scale 0.25 and takes 0.4 s, while
			// index 3 takes 0.1 s. prevDuration uses the same formula as duration, so each step
			// after the first waits its own duration plus 0.2 s before moving.
			var scale = SpeedTicketResultListItem.SpeedScaleFor(currentIndex);
			var prevDuration = 0.1f / scale;
			var delaySec = currentIndex == 0 ? 0 : prevDuration + 0.2f;
			var duration = 0.1f / scale;
			var tween = rectTransform.anchoredPositionTo(duration, targetPos, GoEaseType.ExpoOut);
			_currentTweenFlow.insert(delaySec, tween);
			_currentTweenFlow.setOnCompleteHandler(fin => {
				currentIndex++;
				PlayMove();
			});
			_currentTweenFlow.play();
		}

		/// <summary>
		/// Returns GO for rows that currentIndex has already passed and STANDBY for the rest.
		/// </summary>
		private int CheckState(int index) {
			return currentIndex > index ? (int)STATE.GO: (int)STATE.STANDBY;
		}

		public void OnClickFrontModal() {
		}
	}
}
