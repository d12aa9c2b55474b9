// Stand-in for DOTween's shortcut extensions (DG.Tweening) that the client calls: a CanvasGroup's
// alpha (DOFade) and a RectTransform's anchored position (DOAnchorPos, DOAnchorPosY).
using UnityEngine;

namespace DG.Tweening
{
	public static class ShortcutExtensions
	{
		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) {
			return new Tweener(target, duration, () => {
				var from = target.alpha;
				return t => target.alpha = Mathf.LerpUnclamped(from, endValue, t);
			});
		}

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) {
			return new Tweener(target, duration, () => {
				var from = target.anchoredPosition;
				return t => target.anchoredPosition = from + (endValue - from) * t;
			});
		}

		/// Moves the anchored position's y only; x stays as it is on each frame.
		public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) {
			return new Tweener(target, duration, () => {
				var from = target.anchoredPosition.y;
				return t => target.anchoredPosition = new Vector2(target.anchoredPosition.x, Mathf.LerpUnclamped(from, endValue, t));
			});
		}
	}
}
