/*
 * Draws an area's solo-quest progress gauge and places a reward mark every
 * receive_area_reward_per_quests quests along it. SetData reads the area's quest total and the
 * player's area record, fills the gauge and rebuilds the marks. Initialize must run first so that
 * each mark receives the claim callback.
 */
using UnityEngine;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine.UI;
using System;

namespace Scenes.World
{
	public class AreaReward : MonoBehaviour
	{
		private AreaVO _areaVO;

		private int _totalQuestNum;

		private int _clearQuestNum;

		private Action _onClickReward;

		[SerializeField]
		private Text _questClearNumText;

		[SerializeField]
		private Image _questClearGuage;

		[SerializeField]
		private GameObject _scalePrefab;

		[SerializeField]
		private HorizontalLayoutGroup _horizontal;

		public void Initialize(Action onClickReward)
		{
			_onClickReward = onClickReward;
		}

		public void SetData(AreaMasterVO areaMasterVO)
		{
			_totalQuestNum = areaMasterVO.containSoloQuestNum;
			// _areaVO stays null when the player has no record for this area, which counts as zero
			// cleared and zero rewards received.
			_areaVO = App.core.playerVO.areas.Find((p) => p.area_code == areaMasterVO.code);
			_clearQuestNum = (_areaVO == null) ? 0 : _areaVO.clearedSoloQuestNum;

			_questClearNumText.text = _clearQuestNum.ToString();
			_questClearGuage.fillAmount = (float)_clearQuestNum / (float)_totalQuestNum;

			CreateGaugeScale();
		}

		private void CreateGaugeScale()
		{
			int share = (App.core.gameInfoVO.receive_area_reward_per_quests);
			_scalePrefab.transform.parent.DestroyAllChild(_scalePrefab.name);
			// Spaces the marks evenly. For example, a 400-wide bar with 10 quests and share 5
			// gives 200 padding and spacing, with marks created for 5 and 10.
			float leftPadding = _horizontal.transform.GetRectTransform().sizeDelta.x / _totalQuestNum * share;
			_horizontal.padding = new RectOffset((int)leftPadding, 0, 0, 0);
			_horizontal.spacing = leftPadding;

			bool existAbleToReceiveReward = false;
			// Mark i stands for reward number i / share. Only the first cleared but unreceived
			// mark is claimable; with 1 received and 10 cleared, mark 5 is received and mark 10 is
			// claimable.
			for (int i = share; i <= _totalQuestNum; i += share)
			{
				AreaRewardScale scale = Instantiate(_scalePrefab, _scalePrefab.transform.parent).GetComponent<AreaRewardScale>();
				scale.gameObject.SetActive(true);
				AreaRewardScale.REWARD_STATE state;
				if (_areaVO != null && _areaVO.reward_received_count >= (i / share))
				{
					state = AreaRewardScale.REWARD_STATE.RECEIVED;
				}
				else if (i <= _clearQuestNum && !existAbleToReceiveReward)
				{
					state = AreaRewardScale.REWARD_STATE.ABLE_TO_RECEIVE;
					existAbleToReceiveReward = true;
				}
				else
				{
					state = AreaRewardScale.REWARD_STATE.NOT_ABLE_TO_RECEIVE;
				}
				scale.Initialize(i, state, _onClickReward);
			}
		}

	}
}
