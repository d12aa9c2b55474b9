/*
 * Plays the wall attack sequence after its chip has loaded, because Initialize passes Run as the
 * chip's load callback. Run slides the header and footer off screen. After _hidingDuration it
 * shows the falling wall with a sound, and after _fallingDuration it makes the chip attack. When
 * the attack calls back it plays the hit sound and effect, 0.2 s later the gate damage sound and
 * animation, and 1 s after that it calls onFinish.
 */
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.Util;
using DG.Tweening;
using UnityEngine;

namespace Scenes.World
{
	/// <summary>
	/// 城壁を攻撃する振る舞いを制御します。
	/// </summary>
	public class WallAttackEffector : MonoBehaviour
	{
		[SerializeField]
		private RectTransform _header;
		[SerializeField]
		private RectTransform _footer;
		[Range(0f, 100f)]
		[SerializeField]
		private float _hidingDuration = .25f;
		[Range(0f, 100f)]
		[SerializeField]
		private float _fallingDuration = .5f;

		[SerializeField]
		private GameObject _fallingWall;
		[SerializeField]
		private GameObject _hitEffectGO;
		[SerializeField]
		private TowerUnitChip _towerUnitChip;

		[SerializeField]
		private SEData _gateAppearSE;
		[SerializeField]
		private SEData _hitSE;
		[SerializeField]
		private SEData _gateDamageSE;
		private System.Action _onFinish;

		public void Initialize(Jalriren.VO.UnitVO unitVO, System.Action onFinish)
		{
			_onFinish = onFinish;
			_towerUnitChip.Initialize(unitVO, Run);
		}

		private void Run()
		{
			// The header moves up by its own height and the footer down by its own height, so both
			// leave the view.
			_header
				.DOAnchorPosY(_header.rect.height, _hidingDuration);

			_footer
				.DOAnchorPosY(-_footer.rect.height, _hidingDuration);

			Utils.DelayCall(_hidingDuration, () =>
			{
				_fallingWall.SetActive(true);
				SoundManager.Instance.PlaySE(_gateAppearSE);
				Utils.DelayCall(_fallingDuration, () =>
				{
					_towerUnitChip.Attack(() =>
					{
						SoundManager.Instance.PlaySE(_hitSE);
						_hitEffectGO.SetActive(true);
						Utils.DelayCall(.2f, () =>
						{
							SoundManager.Instance.PlaySE(_gateDamageSE);
							_fallingWall.GetComponent<Animator>().Play("GateDamage");
							Utils.DelayCall(1f, () =>
							{
								_onFinish();
							});
						});
					});
				});
			});
		}
	}
}
