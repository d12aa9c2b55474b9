/*
 * Drives a limit gauge from a reactive percentage. UpdatePoint tweens Point toward a target over
 * 0.5 s, and the subscription made in Awake redraws the digits and the fill for every tweened
 * value. Values of 100 or more show the max effects, run the max callback and play a sound. Lower
 * values hide the effects and run the special skill callback. Init must supply the max callback
 * before a value of 100 or more arrives.
 */
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jalriren.Constant;
using Jalriren.Core;
using Jalriren.Util;
using Scenes.Shared;
using Scenes.ExpeditionMenu.Battle;
using System;

namespace Jalriren.Battle.UI
{
	public class SpecialGauge : MonoBehaviour
	{
		//--------------------------------------------------------------------------
		// メンバ変数

		//ゲージの割合
		private ReactiveProperty<float> Point = new ReactiveProperty<float>(0);
		private float _targetPoint = 0;
		private Action _onMaxGauge;
		private Action _onSpecialSkill;

		private	GoTween						_tween							= null;
		//--------------------------------------------------------------------------
		// Unity上から参照するオブジェクト

		[SerializeField]
		private ImageNum _percent = null;

		[SerializeField]
		private Image _gauge = null;

		[SerializeField]
		private GameObject _effectMaxGO = null;

		[SerializeField]
		private GameObject _effectShineGO = null;

		private IDisposable _inactiveEffectDelay = null;

		//--------------------------------------------------------------------------
		// メンバ関数

		private void Awake()
		{
			// A ReactiveProperty emits its current value on subscribe, so this runs once in Awake
			// with 0 and hides the effects before Init has set any callbacks.
			Point.Subscribe(a =>
				{
					_percent.CreatefloatNum((float)a, ImageNum.ALIGNMENT.LEFT, 0, 1);//小数点1桁まで
					// Point is a percentage and fillAmount a 0 to 1 fraction, so 75 gives a fill
					// of 0.75.
					_gauge.fillAmount = a / 100;
					if (a >= 100)
					{
						ShowPointMaxEffect();
						_onMaxGauge();
						SoundManager.Instance.PlaySE(BattleSEAsset.Instance.limitBreakMax);
					}
					else
					{
						HidePointMaxEffect();
					}
				});
		}

		public void Init(Action onMaxGauge, Action onSpecialSkill)
		{
			_onMaxGauge = onMaxGauge;
			_onSpecialSkill = onSpecialSkill;
		}

		//Limitゲージの更新
		public void UpdatePoint(float point)
		{
			_targetPoint = point;
			// Destroying any running tween first keeps a single tween writing to Point, and the
			// new tween starts from whatever value the old one had reached.
			DisposeTween();
			//tween
			GoTweenConfig goTweenConfig = new GoTweenConfig();
			// The tween animates the ReactiveProperty's Value, so every step passes through the
			// subscription set up in Awake.
			goTweenConfig.floatProp("Value", _targetPoint);
			_tween = Go.to(Point, 0.5f, goTweenConfig);
			_tween.setOnCompleteHandler((t) =>
				{
					DisposeTween();
				});
			_tween.play();
		}

		private void ShowPointMaxEffect()
		{
			// Because of the active check, a value of 100 or more triggers the flash again only
			// after the delayed call has switched the max effect off.
			if (!_effectMaxGO.activeSelf)
			{
				_effectMaxGO.SetActive(true);
				// Turns the max effect off again 0.2 s later.
				InactiveMaxEffect();
			}
			if (!_effectShineGO.activeSelf)
			{
				_effectShineGO.SetActive(true);
			}
		}

		private void HidePointMaxEffect()
		{
			if (_effectMaxGO.activeSelf)
			{
				_effectMaxGO.SetActive(false);
			}
			if (_effectShineGO.activeSelf)
			{
				_effectShineGO.SetActive(false);
			}
			if (_onSpecialSkill != null) _onSpecialSkill();
		}

		private void InactiveMaxEffect()
		{
			// Disposing the pending delay keeps only the newest 0.2 s timer alive.
			if (_inactiveEffectDelay != null)
			{
				_inactiveEffectDelay.Dispose();
				_inactiveEffectDelay = null;
			}
			_inactiveEffectDelay = Utils.DelayCall(0.2f, () =>
				{
					if (_effectMaxGO.activeSelf)
					{
						_effectMaxGO.SetActive(false);
					}
				});
		}

		private void DisposeTween()
		{
			if (_tween != null)
			{
				_tween.destroy();
				_tween = null;
			}
		}
	}
}
