/*
 * Turns a two-finger pinch into a zoom factor clamped between 1 and 2 and passes it to the
 * GardenManager on the same GameObject.
 */
using UnityEngine;

namespace Scenes.Garden
{
	/// <summary>
	/// Garden pinch in out.
	/// </summary>
	public class GardenPinchInOut : MonoBehaviour
	{
		private GardenManager _gardenManager;
		private float _baseDist;
		private float _zoom;

		private void Awake()
		{
			_gardenManager = GetComponent<GardenManager>();
		}

		private void Start()
		{
			_baseDist = 0f;
			_zoom = 1f;
		}

		private void Update()
		{
			EditorPinchInOutControl();
			MobilePinchInOutControl();
		}

		/// <summary>
		/// エディターのズーム制御.
		/// </summary>
		private void EditorPinchInOutControl()
		{
		}

		/// <summary>
		/// モバイルのズーム制御.
		/// </summary>
		private void MobilePinchInOutControl()
		{
			if (Input.touchCount >= 2)
			{
				Touch t1 = Input.GetTouch(0);
				Touch t2 = Input.GetTouch(1);

				//最初にタッチした瞬間 → ベースとなる距離を記録
				if (t2.phase == TouchPhase.Began)
				{
					// The base distance is recorded when the second finger touches down.
					_baseDist = Vector2.Distance(t1.position, t2.position);
				}
				//スライドしている最中 → ベースと比較して差で拡大縮小を決める
				else if (t1.phase == TouchPhase.Moved && t2.phase == TouchPhase.Moved)
				{
					float newDist = Vector2.Distance(t1.position, t2.position);
					// Each frame in which both fingers move adds the gap from the base distance
					// divided by 1000. For example, with a base of 200 px and a current 400 px,
					// zoom grows by 0.2 per frame until it reaches 2.
					_zoom = Mathf.Clamp(_zoom + (newDist - _baseDist) / 1000, 1f, 2f);
					_gardenManager.SetZoomValue(_zoom);
				}
			}
		}
	}
}
