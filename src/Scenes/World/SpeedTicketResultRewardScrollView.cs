/*
 * Lists one row's reward items horizontally in fixed square cells of 78.3 units, with an object
 * shown when the list is empty and arrows for scrolling.
 */
namespace Scenes.World {
	using Jalriren.UI;
	using Jalriren.VO;
	using System.Collections.Generic;
	using UnityEngine;

	public class SpeedTicketResultRewardScrollView : TableViewController<BattleRewardItemVO> {
		private static int LIMIT_NUM = 8;


		[SerializeField]
		private GameObject _nonTextGO = null;

		[SerializeField]
		private GameObject _leftArrowGO = null;

		[SerializeField]
		private GameObject _rightArrowGO = null;


		public void Init(List<BattleRewardItemVO> vos, bool fixPos = true) {
			_nonTextGO.SetActive(vos.Count == 0);
			// Horizontal scrolling is turned on only for more than 8 items, and the right arrow
			// starts visible whenever scrolling is on.
			CachedScrollRect.horizontal = vos.Count > LIMIT_NUM;
			_rightArrowGO.SetActive(CachedScrollRect.horizontal);
			tableData = vos;
			UpdateContents(fixPos);
		}

		/// <summary>
		/// While scrolling is on, the left arrow shows once the list has moved from the start, and
		/// the right arrow shows until the end is reached.
		/// </summary>
		private void Update() {
			if(CachedScrollRect.horizontal) {
				_leftArrowGO.SetActive(CachedScrollRect.normalizedPosition.x > 0);
				_rightArrowGO.SetActive(CachedScrollRect.normalizedPosition.x < 1);
			}
		}

		protected override float CellWidthAtIndex(int index) {
			return 78.3f;
		}

		protected override float CellHeightAtIndex(int index) {
			return 78.3f;
		}
	}
}
