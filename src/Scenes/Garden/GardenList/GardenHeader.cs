/*
 * Shows a garden's room icon and its current and maximum cost. Initialize enables the cost button
 * only when isMyGarden is true, then sets the icon and the numbers.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.Core;
using Scenes.Shared;
using Jalriren.Util;
using Scenes.Shared.Icon;


namespace Scenes.Garden.GardenList {

	public class GardenHeader : MonoBehaviour {

		[SerializeField]
		private RoomIcon _roomIcon;

		[SerializeField]
		private Button _costUptton;

		[SerializeField]
		private ImageNum _currentCost;

		[SerializeField]
		private ImageNum _maxCost;        

		public void Initialize(GardenVO gardenVO, bool isMyGarden) {
			this._costUptton.interactable = isMyGarden;

			SetRoomIcon(gardenVO);

			UpdateData(gardenVO);
		}

		private void SetRoomIcon(GardenVO gardenVO) {
			_roomIcon.Set(gardenVO.garden_code);
		}

		/// <summary>
		/// Can be called alone to refresh the numbers: both are hidden, rebuilt left-aligned, and
		/// then Refresh is called on each.
		/// </summary>
		public void UpdateData(GardenVO gardenVO) {
			_currentCost.gameObject.SetActive(false);
			_maxCost.gameObject.SetActive(false);

			_currentCost.CreateNum(gardenVO.cost, ImageNum.ALIGNMENT.LEFT, 0);
			_maxCost.CreateNum(gardenVO.max_cost, ImageNum.ALIGNMENT.LEFT, 0);

			_currentCost.gameObject.Refresh();
			_maxCost.gameObject.Refresh();
		}
	}
}
