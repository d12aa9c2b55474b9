/*
 * Moves a cloud layer by the map's offset, divided by the map's x scale and then by six, so the
 * clouds trail the map.
 */
using UnityEngine;

namespace Scenes.World
{
	public class WorldCloud : MonoBehaviour
	{
		[SerializeField] private RectTransform _mapRT;
		private RectTransform _thisRT;
		private const float DIF_RATE = 6f;

		private RectTransform thisRT
		{
			get
			{
				// The RectTransform is fetched once and then reused.
				if (_thisRT == null) _thisRT = this.GetRectTransform();
				return _thisRT;
			}
		}

		private void Update()
		{
			try
			{
				thisRT.anchoredPosition = _mapRT.anchoredPosition / _mapRT.localScale.x / DIF_RATE;
			}
			catch (System.DivideByZeroException e)
			{
				Debug.LogError(e.Message);
			}
		}
	}
}
