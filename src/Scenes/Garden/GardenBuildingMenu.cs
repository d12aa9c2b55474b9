/*
 * Drives the info and action panel for one garden building. It switches button groups by state and
 * passes each press, with the current GardenBuilding2d, to callbacks set in Inititalize. A click
 * opens MENU, whose move button leads to MOVING, while inventory and shop open straight into their
 * own moving states. Inititalize must run before any Show call, since UpdateState toggles the
 * garden UI it stores.
 */
using UnityEngine.UI;
using System;
using Jalriren.Core;
using Jalriren.VO;

using UnityEngine;
using Jalriren.Util;

namespace Scenes.Garden {
	// 菜園にある 家具情報 表示メニュー 
	// Scenes/Garden/GardenBuildingMenu.prefabで利用中 
	public class GardenBuildingMenu : MonoBehaviour {
		public enum STATE {
			CLOSE,
			// No menu open: the state before the first click and after Close.
			NONE = CLOSE,
			MENU,
			/// <summary>
			/// MOVING starts from MENU and returns to it on cancel; the other two moving states
			/// close instead.
			/// </summary>
			MOVING,
			MOVING_FROM_INVENTRY,
			MOVING_FROM_BUY
		}

		[SerializeField]
		private Scenes.Shared.StatusListItemCreater _statusList;

		[SerializeField]
		private Text _nameText;

		[SerializeField]
		private GameObject _menuButtonGroup;

		[SerializeField]
		private Button _putAwayButton;

		[SerializeField]
		private GameObject _movingButtonGroup;

		[SerializeField]
		private Button _movingSetButton;

		[SerializeField]
		private Button _movingFlipButton;

		[SerializeField]
		private Button _movingReturnButton;

		[SerializeField]
		private Button _shopMovingSetButton;

		[SerializeField]
		private Button _shopMovingFlipButton;

		[SerializeField]
		private Button _shopMovingReturnButton;

		[SerializeField]
		private GameObject _buyButtonGroup;

		/// <summary>
		/// Shown only in MENU and CLOSE, and hidden while moving or buying.
		/// </summary>
		private GameObject _gardenUI;
		private STATE _state;
		private GardenBuilding2d _gb2d;
		private Action _onShow;
		private Action _onClose;
		private Action<GardenBuilding2d> _onClickMove;
		private Action<GardenBuilding2d> _onClickPutAway;
		private Action<GardenBuilding2d> _onClickReverse;
		private Action<GardenBuilding2d, STATE> _onFixMove;
		private Action<GardenBuilding2d, STATE> _onCancelMove;
		private Action<GardenBuilding2d> _onClickBuyAndStrage;

		public STATE state {
			get { return _state; }
		}

		public void Inititalize(
			Action onShow, 
			Action onClose,
			Action<GardenBuilding2d> onClickMove,
			Action<GardenBuilding2d> onClickPutAway,
			Action<GardenBuilding2d> onClickReverse,
			Action<GardenBuilding2d, STATE> onFixMove,
			Action<GardenBuilding2d, STATE> onCancelMove,
			Action<GardenBuilding2d> onClickBuyAndStrage,
			GameObject gardenUI) {
			_onShow = onShow;
			_onClose = onClose;
			_onClickMove = onClickMove;
			_onClickPutAway = onClickPutAway;
			_onClickReverse = onClickReverse;
			_onFixMove = onFixMove;
			_onCancelMove = onCancelMove;
			_onClickBuyAndStrage = onClickBuyAndStrage;
			_gardenUI = gardenUI;
		}

		/// <summary>
		/// _gb2d is set before UpdateState because the MENU state reads its master kind for the
		/// put-away button.
		/// </summary>
		public void ShowByClick(GardenBuilding2d gb2d)
		{
			this._gb2d = gb2d;

			SetBuildingInfo(gb2d);

			this.gameObject.SetActive(true);
			UpdateState(STATE.MENU);

			if (_onShow != null) {
				_onShow();
			}
		}

		// ここで処理している 
		public void ShowByInventory(GardenBuilding2d gb2d)
		{
			_gb2d = gb2d;

			SetBuildingInfo(gb2d);

			this.gameObject.SetActive(true);
			UpdateState(STATE.MOVING_FROM_INVENTRY);

			if (_onShow != null) {
				_onShow();
			}
		}

		public void ShowByShop(GardenBuilding2d gb2d)
		{
			_gb2d = gb2d;

			SetBuildingInfo(gb2d);

			this.gameObject.SetActive(true);
			UpdateState(STATE.MOVING_FROM_BUY);

			if (_onShow != null) {
				_onShow();
			}
		}

		/// <summary>
		/// Fills the name and the status list from the item's master data.
		/// </summary>
		public void SetBuildingInfo(GardenBuilding2d gb2d) {
			_nameText.text = gb2d.gardenObjectVO.name;
			_statusList.Create(gb2d.gardenObjectVO.masterVO.attributeMasterVO, 2);
		}

		public void OnClikckPutAway() {
			if (_onClickPutAway != null) _onClickPutAway(_gb2d);

			Close();
		}

		/// <summary>
		/// Flipping is offered only for items that are neither wall nor ceiling, since
		/// GardenBuilding3d sets their facing itself while snapping.
		/// </summary>
		public void OnClickMove() {
			UpdateState(STATE.MOVING);
			_movingFlipButton.interactable = ((!_gb2d.gb3d.isWall) && (!_gb2d.gb3d.isCeiling));

			if (_onClickMove != null) _onClickMove(_gb2d);
		}

		/// <summary>
		/// The listener gets the state before it changes, so it can tell where the move began.
		/// </summary>
		public void OnClickReturn() {
			if (_onCancelMove != null) _onCancelMove(_gb2d, _state);

			if (_state == STATE.MOVING) {
				UpdateState(STATE.MENU);
			} else {
				Close();
			}
		}

		public void OnClickReverse() {
			if (_onClickReverse != null) _onClickReverse(_gb2d);
		}

		/// <summary>
		/// Reports the current state to the fix listener, then closes.
		/// </summary>
		public void OnClickSet() {
			_onFixMove(_gb2d, _state);

			Close();
		}

		/// <summary>
		/// Background clicks dismiss only the plain menu, so a move in progress stays open.
		/// </summary>
		public void OnClickGardenScrollRect() {
			if (_state == STATE.MENU) {
				Close();
			}
		}

		public void OnClickBuyAndStrage() {
			// Buys one of this item; the message, the listener and Close run only inside the
			// success callback.
			App.proxy.gardenProxy.Buy(_gb2d.gardenObjectVO.masterVO, 1, () => {
                Jalriren.SceneController.ShortMessage.Show("購入に成功しました");
				if (_onClickBuyAndStrage != null) {
					_onClickBuyAndStrage(_gb2d);
				}
				Close();
			});
		}

		/// <summary>
		/// Every move and shop button is locked during a drag until OnPositionMove re-enables them.
		/// </summary>
		public void OnStartDrag() {
			_movingSetButton.interactable = _movingReturnButton.interactable = _movingFlipButton.interactable = false;
			_shopMovingSetButton.interactable = _shopMovingReturnButton.interactable = _shopMovingFlipButton.interactable = false;
		}

		/// <summary>
		/// Return is always re-enabled, flip follows the wall and ceiling rule, and Set is enabled
		/// only when the spot can be used.
		/// </summary>
		public void OnPositionMove(bool ableToSet) {
			_shopMovingFlipButton.interactable = _movingFlipButton.interactable = ((!_gb2d.gb3d.isWall) && (!_gb2d.gb3d.isCeiling));
			_shopMovingReturnButton.interactable = _movingReturnButton.interactable = true;
			_shopMovingSetButton.interactable = _movingSetButton.interactable = ableToSet;
		}

		/// <summary>
		/// CLOSE is set first, so the garden UI is shown again before the panel hides and onClose
		/// runs.
		/// </summary>
		public void Close() {
			UpdateState(STATE.CLOSE);

			this.gameObject.SetActive(false);
			if (_onClose != null) {
				_onClose();
			}
		}

		/// <summary>
		/// MENU shows the menu group and the garden UI; MOVING and MOVING_FROM_INVENTRY show the
		/// moving group; MOVING_FROM_BUY shows the buy group; CLOSE shows only the garden UI.
		/// </summary>
		private void UpdateState(STATE newState) {
			_state = newState;
			_menuButtonGroup.SetActive(_state == STATE.MENU);

			if (_state == STATE.MENU) {
				// マスター情報から、一時保管できない家具の場合は、無効ボタンにする
				_putAwayButton.interactable = _gb2d.gardenObjectVO.masterVO.kind == 99 ? false : true;
			}

			_movingButtonGroup.SetActive(_state == STATE.MOVING || _state == STATE.MOVING_FROM_INVENTRY);
			_gardenUI.SetActive(_state == STATE.MENU || _state == STATE.CLOSE);
			_buyButtonGroup.SetActive(_state == STATE.MOVING_FROM_BUY);
		}
	} // GardenBuildingMenu
}
