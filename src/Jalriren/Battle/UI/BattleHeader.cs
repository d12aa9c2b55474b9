/*
 * Shows the battle's top bar. Timer calls are passed straight to BattleTimer, the remaining enemy
 * count is drawn as image digits and counted down, and the header slides into place with a tween.
 */
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.SceneController;

namespace Jalriren.Battle.UI {
	public class BattleHeader : MonoBehaviour {
		[SerializeField]
		private BattleTimer _battleTimer;

		[SerializeField]
		private ImageNum _restEnemyImageNum;
		private int _restEnemyNum;

		private GoTween _currentTween;

		public void StartTimer(int limitMiliSec) {
			_battleTimer.StartTimer(limitMiliSec);
		}

		public void PauseBattleTimer() {
			_battleTimer.Pause();
		}

		public void PlayBattleTimer() {
			_battleTimer.Play();
		}

		public void InitRestEnemyNum(int totalEnemyNum) {
			_restEnemyNum = totalEnemyNum;
			_restEnemyImageNum.CreateNum(totalEnemyNum, ImageNum.ALIGNMENT.LEFT);
		}

		/// <summary>
		/// Returns true once the count reaches zero. If it is already zero, it returns true without
		/// redrawing, so the count never goes negative.
		/// </summary>
		public bool DecrimentEnemyText() {
			if(_restEnemyNum == 0) {
				return true;
			}
			_restEnemyNum--;
			_restEnemyImageNum.CreateNum(_restEnemyNum, ImageNum.ALIGNMENT.LEFT);
			if(_restEnemyNum == 0) {
				return true;
			} else {
				return false;
			}
		}

		public void TweenIn() {
			DisposeTween();
			// Slides the anchored position to zero over 0.25 seconds. Any earlier tween is
			// destroyed first, so repeated calls don't stack.
			_currentTween = transform.GetRectTransform().anchoredPositionTo(0.25f, Vector2.zero, GoEaseType.CubicOut, false);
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

		/// <summary>
		/// Destroys a running slide tween so nothing keeps animating after teardown.
		/// </summary>
		public void Dispose() {
			DisposeTween();
		}
	}
}
