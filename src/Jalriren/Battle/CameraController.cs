/*
 * Drives the battle camera's position and zoom. InitDefaultCameraSize must run first: it creates
 * the reactive Size, and its subscription copies every new value into the camera's orthographic
 * size. Until then, the other public methods return without doing anything. UpdateCameraTransform
 * moves and zooms the camera at once and then resyncs the units' upper info. ReturnToDefault
 * tweens position and size back together over half a second.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Scenes.Shared;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using Jalriren.Util;

using Jalriren.Battle.Unit;

namespace Jalriren.Battle {
	public class CameraController : MonoBehaviour {
		public static float BASE_CAMERA_SIZE = 6.5f;
		[SerializeField]
		private Camera _camera;
		[SerializeField]
		private BattleUnitManager _battleUnitManager;
		public float _defaultCameraSize;
		private ReactiveProperty<float> Size;

		private GoTweenFlow _currentTween;

		public void InitDefaultCameraSize(float scale) {
			// For example, a scale of 2 gives a default size of 13.
			_defaultCameraSize = BASE_CAMERA_SIZE * scale;
			Size = new ReactiveProperty<float>(_defaultCameraSize);
			Size.Subscribe(a => {
				_camera.orthographicSize = a;
			});
		}

		public void UpdateCameraTransform(Vector3 pos, float scale) {
			if(Size == null) {
				return;
			}
			transform.position = pos;
			// The scale is relative to the default size, so 1 restores the default zoom and 0.5
			// zooms in to half the visible height.
			Size.Value = scale * _defaultCameraSize;
			_battleUnitManager.SyncAllUnitUpperInfo();
		}

		public void ReturnToDefault() {
			if(Size == null) {
				return;
			}
			// Destroys any flow still running so two tweens never fight over position and size.
			DisposeTween();
			_currentTween = new GoTweenFlow();
			var p = transform.positionTo(0.5f, Vector3.zero, GoEaseType.CircOut, false);
			// The tween animates the property's Value, so the camera follows through the
			// subscription made in InitDefaultCameraSize.
			var s = Go.to(Size, 0.5f, new GoTweenConfig().floatProp("Value", _defaultCameraSize).setEaseType(GoEaseType.CircOut));
			_currentTween.insert(0, p);
			_currentTween.insert(0, s);
			_currentTween.setOnCompleteHandler((t) => {
				DisposeTween();
			});
			_currentTween.play();
		}

		private void DisposeTween() {
			if(_currentTween != null) {
				_currentTween.destroy();
				_currentTween = null;
			}
		}
	}
}
