/*
 * Shows an animated unit chip that is loaded from an asset bundle and moves along tower steps.
 * Initialize stores the path and calls Load, which clears child objects, disposes any earlier load
 * subscription and subscribes to a new one. OnLoaded creates the ChipController, and on the next
 * frame it refreshes it and invokes the onLoaded callback. Attack, MoveOn and BreakingMotionFor
 * all use _chipController, so they depend on the load having finished. MoveOn places the chip at
 * the last cleared step, plays the break motion there, then tweens the chip to the current step.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren.VO;
using DG.Tweening;
using UnityEngine;

namespace Scenes.World
{
	/// <summary>
	/// タワーに出現する城壁を壊すユニットのチップです。
	/// </summary>
	public class TowerUnitChip : MonoBehaviour
	{
		[SerializeField]
		private Jalriren.Sound.SEData _breakSE;
		[SerializeField]
		private string _layerName = "Default";
		[SerializeField]
		private int _orderInLayer = 1;
		[SerializeField]
		private bool _alphaFading = true;
		[Range(0f, 1f)]
		[SerializeField]
		private float _scale = 0.85f;
		[Range(0f, 100f)]
		[SerializeField]
		private float _movingDuration = 1f;
		[Range(0f, 100f)]
		[SerializeField]
		private float _movingTimeScale = 1f;
		[Range(0f, 100f)]
		[SerializeField]
		private float _breakingDuration = 1f;
		[Range(0f, 1f)]
		[SerializeField]
		private float _startTowerStepRatio = .5f;

		private string _chipPath;
		private UnitVO _unitVO;

		public UnitVO unitVO
		{
			get
			{
				return _unitVO;
			}
		}
		private System.Action _onLoaded;

		private ChipController _chipController;
		private System.IDisposable _loadingSubscription;

		public void Initialize(string chipPath, System.Action onLoaded = null)
		{
			_chipPath = chipPath;
			_onLoaded = onLoaded;

			Load();
		}

		public void Initialize(UnitVO unitVO, System.Action onLoaded = null)
		{
			_unitVO = unitVO;
			Initialize(unitVO.chip_path, onLoaded);
		}

		public void Attack(System.Action callback)
		{
			// Plays the attack motion once without looping and passes the callback to the
			// controller.
			_chipController.Play("attack", false, callback, timeScale: _movingTimeScale);
		}

		public void MoveOn(List<TowerStep> towerSteps, bool playAnimation)
		{
			// Both the start point and the end point add this offset to the step's anchored
			// position.
			var offset = new Vector2(-20, 286);
			var rectTransform = (RectTransform)transform;

			// 現在のタワーにもっとも近い城壁を目指す
			var currentTowerStep = towerSteps.First(a => a.IsCurrent);
			// When the current step is a wall, the chip targets the step just below it, so the
			// wall must not be the first element. First throws if no step is current.
			if (currentTowerStep.IsWall)
			{
				var index = towerSteps.IndexOf(currentTowerStep);
				currentTowerStep = towerSteps[index - 1];
			}

			var nextTargetPosition = ((RectTransform)currentTowerStep.transform).anchoredPosition;

			// 城壁との距離にもっとも近い場所から移動を始める
			var prevTowerStep = towerSteps.LastOrDefault(a => a.IsCleared);

			// With nothing cleared, or with animation off, the chip is placed at the target at
			// once.
			if (prevTowerStep == null || playAnimation == false)
			{
				//行き終わった後
				rectTransform.anchoredPosition = nextTargetPosition + offset;

				currentTowerStep.PlayAnimationForMoving();
			}
			else
			{
				// Keeps the cleared step itself, so the break motion plays on it even when
				// prevTowerStep moves to the step below a wall.
				var __towerStep = prevTowerStep;
				if (prevTowerStep.IsWall)
				{
					// 城壁の場合は、一つ下から歩く
					var index = towerSteps.IndexOf(prevTowerStep);
					prevTowerStep = towerSteps[index - 1];
				}

				var prevTargetPosition = ((RectTransform)prevTowerStep.transform).anchoredPosition;

				rectTransform.anchoredPosition = prevTargetPosition + offset;

				BreakingMotionFor(__towerStep, () =>
				{
					// When the start and end steps are the same, the chip stays where it is after
					// the break motion.
					if (currentTowerStep == prevTowerStep)
						return;

					// 移動前に壁の演出を時間を見て開始
					Utils.DelayCall(_movingDuration * _startTowerStepRatio, () =>
					{
						currentTowerStep.PlayAnimationForMoving();
					});

					_chipController.Play("walk", true, null, timeScale: _movingTimeScale);

					// Walks to the target over _movingDuration, then switches to the "wait"
					// motion.
					rectTransform.DOAnchorPos(
						nextTargetPosition + offset,
						_movingDuration).OnComplete(() =>
						{
							_chipController.Play("wait");
						});
				});
			}
		}

		/// <param name="towerStep">扉の場合は城門（モノ）</param>
		private void BreakingMotionFor(TowerStep towerStep, System.Action callback)
		{
			// Walls use a fixed 2 s; other steps use _breakingDuration.
			var duration = _breakingDuration;

			if (towerStep.IsWall)
			{
				SoundManager.Instance.PlaySE(_breakSE);
				towerStep.PlayWallAnimation();
				duration = 2f;
			}
			else
			{
				towerStep.PlayAnimationForOut();
			}

			_chipController.Play("wait_normal_3", true);
			// Sorting is applied again after the motion changes.
			_chipController.SetSortingGroup(_layerName, _orderInLayer);

			Utils.DelayCall(duration, callback);
		}

		/// <summary>
		/// チップの読み込みと生成処理を行います。
		/// </summary>
		private void Load()
		{
			// Clears the old controller and children so that only the chip from the newest load
			// remains.
			_chipController = null;

			transform.DestroyAllChild();

			// Disposes any earlier request's subscription before a new one starts.
			CancelLoading();

			_loadingSubscription = SceneLoader.Instance.LoadAssetBundleAsync(_chipPath, (asset) => OnLoaded(asset));
		}

		/// <summary>
		/// チップの読み込みが終了した時に呼ばれます。
		/// </summary>
		private void OnLoaded(object asset)
		{
			// Drops the finished subscription so that a later Load has nothing to dispose.
			CancelLoading();

			_chipController = ChipController.Create((GameObject)asset, transform, _scale, _alphaFading);
			_chipController.SetSortingGroup(_layerName, _orderInLayer);

			// 読み込み終了後にしか伸縮機能が適応できない問題があるので、Refreshしてあげる
			Utils.NextFrameCall(() =>
			{
				_chipController.gameObject.Refresh();
				// The callback fires only after the refresh; WallAttackEffector relies on this to
				// start its sequence once the chip is ready.
				_onLoaded?.Invoke();
			});
		}

		private void CancelLoading()
		{
			if (_loadingSubscription == null)
				return;

			_loadingSubscription.Dispose();
			_loadingSubscription = null;
		}
	}
}
