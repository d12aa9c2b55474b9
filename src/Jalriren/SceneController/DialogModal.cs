/*
 * A click-catching backdrop made of four panels that frame a gap where the dialog sits. Initialize
 * wires the button to the given action, sets the CanvasGroup alpha and sizes each panel from the
 * difference between the modal's own size and the dialog size.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	public class DialogModal : MonoBehaviour
	{
		[SerializeField]
		private RectTransform _left;

		[SerializeField]
		private RectTransform _right;

		[SerializeField]
		private RectTransform _top;

		[SerializeField]
		private RectTransform _bottom;

		[SerializeField]
		private Button _button;

		public static DialogModal Build(Vector2 dialogSize, Action onClick, float modalAlpha)
		{
			DialogModal component = UnityEngine.Object.Instantiate<GameObject>(DialogManager.modalPrefab).GetComponent<DialogModal>();
			component.Initialize(dialogSize, onClick, modalAlpha);
			return component;
		}

		public void Initialize(Vector2 dialogSize, Action onClick, float modalAlpha)
		{
			this._button.onClick.AddListener(delegate
			{
				onClick();
			});
			base.GetComponent<CanvasGroup>().alpha = modalAlpha;
			// Shrinks the gap by 10 on each axis, so the panels overlap each dialog edge by 5.
			dialogSize -= Vector2.one * 10f;
			float x = (base.transform as RectTransform).sizeDelta.x;
			float y = (base.transform as RectTransform).sizeDelta.y;
			// Example: modal width 1136 and dialog width 600, giving 590 after shrinking. Each
			// side is (1136−590)/2 = 273, clamped to 0…568, and the top and bottom panels are 1136
			// − 546 = 590 wide.
			float num = Mathf.Clamp((x - dialogSize.x) * 0.5f, 0f, base.transform.GetRectTransform().sizeDelta.x / 2f);
			float y2 = y;
			// Example: modal height 640 and dialog height 400, giving 390. The top and bottom
			// panels are (640−390)/2 + 75 = 200 tall, while the side panels span the full 640.
			float y3 = (y - dialogSize.y) * 0.5f + 75f;
			float y4 = x - num * 2f;
			this._left.sizeDelta = (this._right.sizeDelta = new Vector2(num, y2));
			this._top.sizeDelta = (this._bottom.sizeDelta = new Vector2(y4, y3));
		}
	}
}
