/*
 * Shows the ongoing attack on another player: their info, their crystal and the local player's
 * battling guardian HP gauge. It also shows a countdown to the guardian's expiry, which Update
 * refreshes every frame. When time runs out it opens a single confirmation dialog whose button
 * runs the reload callback; Initialize re-arms this by resetting the flag.
 */
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.MageWars
{
	public class MageWarsAttackInfo : MonoBehaviour
	{
		[SerializeField] private MageWarsPlayerInfo _enemyPlayerInfo;
		[SerializeField] private Text _attackingText;
		[SerializeField] private Text _remainingTimeText;
		[SerializeField]
		private RawImage _enemyCrystalRawImage;
		[SerializeField]
		private Image _hpGaugeImage;

		[SerializeField]
		private List<Texture> _crystalTextureList;

		[SerializeField]
		private Animator _animator;

		private bool _isOpenedDialog;

		private System.Action _onClick;
		private System.Action _onReload;
		public Animator animator => _animator;
		public void Initialize(PlayerVO otherPlayerVO, System.Action onClick, System.Action onReload)
		{
			_isOpenedDialog = false;
			_onClick = onClick;
			_onReload = onReload;
			_enemyPlayerInfo.Iniaitlize(otherPlayerVO);
			_attackingText.text = otherPlayerVO.name + "に攻撃中";
			_enemyCrystalRawImage.texture = _crystalTextureList[otherPlayerVO.group];

			// A max HP of zero would make the ratio divide by zero, so in that case the gauge is
			// left unchanged; otherwise real/max is clamped to 0..1.
			if (App.core.playerVO.battling_guardian.max_hp != default(int))
				_hpGaugeImage.fillAmount = Mathf.Clamp01((float)App.core.playerVO.battling_guardian.real_hp / (float)App.core.playerVO.battling_guardian.max_hp);
		}

		public void OnClick()
		{
			_onClick();
		}

		public void Update()
		{
			if (!gameObject.activeSelf)
				return;
			var restTime = App.core.playerVO.battling_guardian.expired_at_as_date_time - App.Now;
			if (restTime < System.TimeSpan.Zero)
			{
				_remainingTimeText.text = "00:00:00";
				if (!_isOpenedDialog)
				{
					_isOpenedDialog = true;
					var dialog = ConfirmDialog.Build("確認", "時間切れです。", _onReload, "決定");
					DialogManager.Open(dialog);
				}
			}
			else
			{
				// For example, 1 h 5 min 9 s left shows 01:05:09.
				_remainingTimeText.text = restTime.Hours.ToString("00") + ":" + restTime.Minutes.ToString("00") + ":" + restTime.Seconds.ToString("00");
			}
		}
	}
}
