/*
 * Displays a countdown as two-digit minutes and seconds. The remaining seconds live in a reactive
 * property that redraws both numbers on every change, and Update subtracts frame time while the
 * timer is playing.
 */
using UnityEngine;
using Scenes.Shared;
using UnityEngine.UI;
using UniRx;
using System;

namespace Jalriren.Battle.UI {
	public class BattleTimer : MonoBehaviour {
		[SerializeField]
		private ImageNum _minuteText;

		[SerializeField]
		private ImageNum _secText;

		private ReactiveProperty<float> _sec = new ReactiveProperty<float>();

		private bool _isPlaying = false;

		private void Awake() {

			_sec.Subscribe(a => {
				var minute = (int)a / 60;
				_minuteText.CreateNum(minute, ImageNum.ALIGNMENT.RIGHT, 2);
				var sec = (int)a % 60;
				_secText.CreateNum(sec, ImageNum.ALIGNMENT.RIGHT, 2);
			});
		}

		//クエストに設定されている制限時間をセット
		public void StartTimer(int limit_mili_sec) {
			// For example, a limit of 180000 ms gives 181 seconds, which first displays as 03 and
			// 01.
			_sec.Value = limit_mili_sec * 0.001f + 1;
			_isPlaying = true;
		}

		public void Play() {
			_isPlaying = true;
		}

		public void Pause() {
			_isPlaying = false;
		}

		public bool isTimeUp() {
			// Anything under 0.01 counts as time up, since Update stops at or below zero and can
			// leave a small negative value.
			return _sec.Value < 0.01f;
		}

		private void Update() {
			if(_isPlaying && _sec.Value > 0) {
				// Time.deltaTime is scaled by Time.timeScale, so the countdown speeds up or slows
				// down with the battle speed.
				_sec.Value -= Time.deltaTime;
			}
		}
	}
}
