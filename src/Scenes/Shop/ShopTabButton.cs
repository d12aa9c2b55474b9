/*
 * Tab button that shows its on state with a "check" child object and slides its "Bg" image
 * sideways when switched. Both children are found by name on first use and then cached. isOn reads
 * the check object's active state, so there is no separate flag to keep in sync.
 */
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shop
{
	public class ShopTabButton : MyButton
	{
		public Sprite _sellSprite;
		public Sprite _sellCheckSprite;
		public Color _sellColor = Color.white;

		private RectTransform _imageParent;
		private GameObject _check;
		private const float CHECKED_POS_X = 25;
		private GoTween _currentTween;

		private RectTransform imageParentRT {
			get {
				if (_imageParent == null) {
					_imageParent = this.FindDeep("Bg", false).GetRectTransform();
				}
				return _imageParent;
			}
		}

		private GameObject checkGO {
			get {
				if (_check == null) {
					_check = this.FindDeep("check", true);
				}
				return _check;
			}
		}

		public bool isOn {
			get {
				return checkGO.activeSelf;
			}
		}

		/// <summary>
		/// Passing false swaps the background and check sprites and colors to the sell variants;
		/// true leaves them as set in the scene.
		/// </summary>
		public void Iniailize(bool isBuy)
		{
			if (!isBuy) {
				imageParentRT.GetComponent<Image>().sprite = _sellSprite;
				imageParentRT.GetComponent<Image>().color = _sellColor;
				checkGO.GetComponent<Image>().sprite = _sellCheckSprite;
				checkGO.GetComponent<Image>().color = _sellColor;
			}
		}

		public void SetIsOn(bool a_isOn)
		{
			// Setting the state it already has does nothing, not even the sound.
			if (checkGO.activeSelf == a_isOn) {
				return ;
			}

			SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
			checkGO.SetActive(a_isOn);
			// A running slide is completed first, so the new 0.1-second tween starts from that
			// slide's end position.
			if (_currentTween != null) {
				_currentTween.complete ();
			}
			// When on, the offset is 25 times the square of the button's x scale: scale 1 gives
			// 25, scale 0.8 gives 16.
			_currentTween = imageParentRT.anchoredPositionTo (0.1f, !checkGO.activeSelf ? Vector2.zero : new Vector2(CHECKED_POS_X * this.GetRectTransform().localScale.x * this.GetRectTransform().localScale.x, 0f));
		}
	}
}
