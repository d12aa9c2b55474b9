/*
 * Provides the party editor used during a guardian battle. In addition to the base editor, it
 * shows the opponent's name, the guardian's HP ratio and a countdown to the battle's expiry, it
 * blocks units already used in this battle, and it offers surrender. Both surrender and time-out
 * close the screen through onReturnClick and then run the reload callback supplied at setup.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.SceneController;
using Scenes.Shared.UnitList;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.MageWars
{
	public class MageWarsPartyEditScreen : PartyEditScreen
	{
		[SerializeField]
		private Text _enemyNameText;

		[SerializeField]
		private Image _enemyHpGaugeImage;

		[SerializeField]
		private Text _remainingTimeText;

		private Action _onReloadCallback;

		/// <summary>
		/// Makes sure the time-out dialog opens only once, because Update keeps running after the
		/// battle has expired.
		/// </summary>
		private bool _isOpenedDialog;

		public void InitializeAsMageWars(string code, string otherPlayerName, Action onReloadCallback, Action<List<int>, List<int>> goExpeditionAction)
		{
			_onReloadCallback = onReloadCallback;
			_enemyNameText.text = otherPlayerName + "のガーディアン";
			// This step is skipped when max_hp is 0 so that no division by zero occurs. For
			// example, real_hp of 30 out of 120 fills a quarter of the gauge.
			if (App.core.playerVO.battling_guardian.max_hp != 0)
			{
				_enemyHpGaugeImage.fillAmount = Mathf.Clamp01((float)App.core.playerVO.battling_guardian.real_hp / (float)App.core.playerVO.battling_guardian.max_hp);
			}
			Initialize(code, 4, 1, goExpeditionAction);
		}

		public void OnClickSurrenderButton()
		{
			YesNoDialog dialog = YesNoDialog.Build("確認", "ギブアップしますか？", delegate
			{
				App.proxy.mageWarsProxy.Surrender(delegate
				{
					ShortMessage.Show("ギブアップしました");
					onReturnClick.Invoke();
					_onReloadCallback.Invoke();
				});
			}, null, "決定", "戻る");
			DialogManager.Open(dialog);
		}

		protected override bool IsAbleClick(int unitId)
		{
			// A unit is selectable only if it has not already fought in this guardian battle.
			return !App.core.playerVO.battling_guardian.battled_unit_ids.Contains(unitId);
		}

		public void Update()
		{
			if (!base.gameObject.activeSelf)
			{
				return;
			}
			TimeSpan timeSpan = App.core.playerVO.battling_guardian.expired_at_as_date_time - App.Now;
			if (timeSpan < TimeSpan.Zero)
			{
				_remainingTimeText.text = "残り時間　00:00:00";
				if (!_isOpenedDialog)
				{
					_isOpenedDialog = true;
					ConfirmDialog dialog = ConfirmDialog.Build("確認", "時間切れです。", delegate
					{
						onReturnClick.Invoke();
						_onReloadCallback.Invoke();
					}, "決定");
					DialogManager.Open(dialog);
				}
			}
			else
			{
				_remainingTimeText.text = "残り時間　" + timeSpan.Hours.ToString("00") + ":" + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
			}
		}
	}
}
