/*
 * Shows one reward mark on the area gauge: its quest count, a reward object while claimable and a
 * gem icon while not yet reached. Taps are forwarded to the claim callback only in the claimable
 * state.
 */
using UnityEngine;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine.UI;
using System;

namespace Scenes.World
{
	public class AreaRewardScale : MonoBehaviour
	{
		public enum REWARD_STATE
		{
			RECEIVED = 1,
			ABLE_TO_RECEIVE,
			NOT_ABLE_TO_RECEIVE,
		}

		[SerializeField]
		private Text _text;

		[SerializeField]
		private GameObject _rewardGO;

		[SerializeField]
		private GameObject _gemIconGO;

		private Action _onClickReward;

		private REWARD_STATE _rewardState;

		public void Initialize(int scaleNum, REWARD_STATE rewardState, Action onClickReward)
		{
			_onClickReward = onClickReward;
			_rewardState = rewardState;
			if (scaleNum > 0) _text.text = (scaleNum).ToString();
			else gameObject.SetActive(true);

			_rewardGO.SetActive(REWARD_STATE.ABLE_TO_RECEIVE == rewardState);
			// The gem icon shows only in NOT_ABLE_TO_RECEIVE, because _rewardGO was just set for
			// ABLE_TO_RECEIVE and RECEIVED is excluded here.
			_gemIconGO.SetActive(!_rewardGO.activeSelf && REWARD_STATE.RECEIVED != rewardState);

		}

		public void OnClickReward()
		{
			if (_rewardState == REWARD_STATE.ABLE_TO_RECEIVE && _onClickReward != null)
			{
				_onClickReward();
			}
		}
	}
}
