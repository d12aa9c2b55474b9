/*
 * Plays the speed ticket cut-in. It loads the unit's chip asset, plays the screen animation, the
 * chip's attack and a closing animator state, then closes and runs the caller's callback. A tap
 * calls Finish at any point, which releases the pending load, stops the sequence and closes in the
 * same way.
 */
namespace Scenes.World {
	using Jalriren.Core;
	using Jalriren.SceneController;
	using Jalriren.Sound;
	using Jalriren.Util;
	using Jalriren.VO;
	using System;
	using System.Collections;
	using UnityEngine;

	public class SpeedTicketEffectScreen : ScreenBase {
		const string SKIP_MOVIE_STATE_NAME = "SkipMovie";

		[SerializeField]
		private SEData _moveSE = null;

		[SerializeField]
		private SEData _attackSE = null;

		[SerializeField]
		private Animator _animator = null;

		[SerializeField]
		private Transform _chipParent = null;
		private Action _callback;

		private ChipController _chip;

		private IDisposable _faceSceneLoadSub;

		private Coroutine _coroutine;


		public void Initialize(string unitCode, Action callback) {
			_callback = callback;
			_faceSceneLoadSub = SceneLoader.Instance.LoadAssetBundleAsync(MasterVO.Instance.UnitMasterDic[unitCode].chip_path, (obj) => {
				_chip = ChipController.Create((GameObject)obj, _chipParent, 0.6f);
				_chip.TurnLeft();
				_chip.SetSortingGroup("GlobalMenu", 2);
				_animator.gameObject.SetActive(true);
				_animator.Rebind();
				Utils.NextFrameCall(() => {
					_chip.gameObject.Refresh();
				});
				_coroutine = StartCoroutine("PlayEffect");
			});
		}

		/// <summary>
		/// Waits one frame after the animator is rebound before reading its state. Each animator
		/// wait lasts until layer 0's current state reaches normalized time 1, and the chip wait
		/// lasts while IsPlaying returns true.
		/// </summary>
		private IEnumerator PlayEffect() {
			yield return null;
			yield return new WaitWhile(() => _animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1);
			SoundManager.Instance.PlaySE(_moveSE);
			_chip.Play("attack");
			yield return new WaitWhile(_chip.IsPlaying);
			_animator.Rebind();
			SoundManager.Instance.PlaySE(_attackSE);
			_animator.Play(SKIP_MOVIE_STATE_NAME);
			yield return new WaitWhile(() => _animator.GetCurrentAnimatorStateInfo(0).normalizedTime < 1);
			Finish();
		}

		public void OnClick() {
			Finish();
		}

		/// <summary>
		/// Disposes the load subscription and stops the coroutine if either is still held, clearing
		/// each reference, then closes the screen and invokes the callback.
		/// </summary>
		private void Finish() {
			if (_faceSceneLoadSub != null) {
				_faceSceneLoadSub.Dispose();
				_faceSceneLoadSub = null;
			}
			if(_coroutine != null) {
				StopCoroutine(_coroutine);
				_coroutine = null;
			}
			onReturnClick();
			_callback();
		}

	}
}
