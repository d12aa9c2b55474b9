using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using Jalriren.VO;
using Jalriren.SceneController;

namespace Scenes.ExpeditionMenu.Result
{
	/// <summary>
	/// Result screen for a skipped battle: money, experience, tickets used, then drops and
	/// experience gains.
	/// </summary>
	public class SkipResultScreen : ScreenBase
	{
		[SerializeField]
		private Animator _battleResultInAnim;
		[SerializeField]
		private Text _gainMoneyText;
		[SerializeField]
		private Text _gainExpText;
        [SerializeField]
		private Text _useTicketText;

		[SerializeField]
		private DropItemAndExpResult _dropItemAndExpResult;

		/// <summary>
		/// OnClick only acts in SHOW_ITEM_AND_EXP, so taps during the intro animation are ignored.
		/// </summary>
		private enum STATE
		{
			IN_RESULT = 1,
			SHOW_ITEM_AND_EXP = 2
		}

		private STATE _state = STATE.IN_RESULT;

		private Action _returnCallBack;

		public void Initialize(List<PartyVO> partyVOs, BattleRewardVO battleRewardVO, int useNum, Action returnCallBack)
		{
			_returnCallBack = returnCallBack;
			// "#,0" adds group separators and no decimals, so 12345 becomes 12,345.
			_gainMoneyText.text = battleRewardVO.money.ToString("#,0");
			_gainExpText.text = battleRewardVO.exp.ToString("#,0");
			_useTicketText.text = "×" + useNum;

			// Copies each party's units into a fresh list, keeping party order and keeping empty
			// parties as empty lists.
			var unitVOListList = new List<List<UnitVO>>();

			foreach (var party in partyVOs)
			{
				var unitVOList = new List<UnitVO>();
				foreach (var unitVO in party.unitVOs)
				{
					unitVOList.Add(unitVO);
				}
				unitVOListList.Add(unitVOList);
			}

			_dropItemAndExpResult.Initialize(unitVOListList,
										 battleRewardVO.battleRewardItemVOs.Select((a) =>
												 {
													 return a.item;
												 }).ToList(),
										 battleRewardVO.exp);
		}

		public void Show()
		{
			this.gameObject.SetActive(true);
			StartCoroutine(ShowOp());
		}

		private IEnumerator ShowOp()
		{
			_state = STATE.IN_RESULT;
			// Waits for the length of whatever state layer 0 is playing at this moment; it is read
			// once, when the coroutine starts.
			yield return new WaitForSeconds(_battleResultInAnim.GetCurrentAnimatorStateInfo(0).length);
			_state = STATE.SHOW_ITEM_AND_EXP;
			_dropItemAndExpResult.Show(false);
		}

		public void OnClick()
		{
			if (_state == STATE.SHOW_ITEM_AND_EXP)
			{
				// A tap first skips the treasure-drop wait; only once the experience phase has
				// ended does it run the return callback.
				if (_dropItemAndExpResult.state == DropItemAndExpResult.STATE.TREASURE_DROP)
				{
					_dropItemAndExpResult.SkipWaitingTreasureDrop();
				}
				else if (_dropItemAndExpResult.state == DropItemAndExpResult.STATE.END_EXP)
				{
					_returnCallBack();
				}
			}
		}
	}
}
