using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Scenes.ExpeditionMenu.Result
{
	/// <summary>
	/// Per-party battle report listing damage dealt, damage taken and healing for each unit,
	/// switchable between totals and averages.
	/// </summary>
	public class BattleReport : MonoBehaviour
	{
		private List<ReportUnitListItem> _reportUnitListItems = new List<ReportUnitListItem>();

		[SerializeField]
		private Text[] _partyNameTexts;
		[SerializeField]
		private GameObject _reportUnitListItemPrefab;
		[SerializeField]
		private Transform[] _partyUnitsParents;
		[SerializeField]
		private Toggle _sumToggle;

		public void Initialize(List<BattlePartyVO> battlePartyVOs, BattleReportVO battleReportVO, bool isRaid)
		{
			var reportUnitListItemVOLists = BuildReportUnitListItemLists(battlePartyVOs, battleReportVO);

			// Blanks the name labels of the unused slots, assuming three slots; with 3 parties
			// nothing is blanked.
			for (int i = 3; i > battlePartyVOs.Count; i--)
			{
				_partyNameTexts[i - 1].text = "--";
			}
			var selectedParties = App.core.selectedPartyVOs;
			// True when the second selected party is empty and the third has units, so the second
			// shown party is labelled "Sub 2". Needs at least three selected parties to apply.
			bool isSelectedSub2 = selectedParties.Count > 2 && selectedParties[1].unitVOs.Count == 0 && selectedParties[2].unitVOs.Count > 0;
			for (int i = battlePartyVOs.Count;i>0;i--)
			{
				if (isRaid)
				{
					_partyNameTexts[i-1].text = battlePartyVOs[i - 1].player_name;
			} else
				{
					if(i==1)
						_partyNameTexts[i-1].text = "Main";
					else if(i==2)
						_partyNameTexts[i-1].text = isSelectedSub2 ? "Sub 2":"Sub 1";
					else
						_partyNameTexts[i - 1].text = "Sub 2";
				}
			}

			// Rows from a previous Initialize are destroyed before rebuilding, and each party
			// holder is also cleared of children, so calling again does not stack rows.
			var partyIndex = 0;
			foreach (var item in _reportUnitListItems)
			{
				Destroy(item.gameObject);
			}
			_reportUnitListItems.Clear();
			foreach (var reportUnitListItemVOList in reportUnitListItemVOLists)
			{
				// Party i's rows go under _partyUnitsParents[i], so this array needs at least as
				// many entries as there are parties.
				_partyUnitsParents[partyIndex].DestroyAllChild(string.Empty);

				foreach (var reportUnitListItemVO in reportUnitListItemVOList)
				{
					var reportUnitListItem = Instantiate(_reportUnitListItemPrefab).GetComponent<ReportUnitListItem>();
					reportUnitListItem.transform.SetParent(_partyUnitsParents[partyIndex], false);
					reportUnitListItem.Initialize(reportUnitListItemVO);
					_reportUnitListItems.Add(reportUnitListItem);
				}

				partyIndex++;
			}

			// Each Initialize call adds another listener, so calling it twice plays the select
			// sound twice per toggle.
			_sumToggle.onValueChanged.AddListener((bool isOn) => {
				SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
			});
		}

		public void Show()
		{
			this.gameObject.SetActive(true);
		}

		/// <summary>
		/// Passes the toggle state on to every row; on shows totals, off shows averages.
		/// </summary>
		public void SumAverageToggleChanged()
		{
			foreach (var item in _reportUnitListItems)
			{
				item.toggleSumAverage(this._sumToggle.isOn);
			}
		}

		private List<List<ReportUnitListItem.ReportUnitListItemVO>> BuildReportUnitListItemLists(
			List<BattlePartyVO> battlePartyVOs,
			BattleReportVO battleReportVO)
		{
			var result = new List<List<ReportUnitListItem.ReportUnitListItemVO>>();

			foreach (var battlePartyVO in battlePartyVOs)
			{
				var reportUnitListItemVOList = new List<ReportUnitListItem.ReportUnitListItemVO>();

				foreach (var unitVO in battlePartyVO.unitVOs)
				{
					var reportUnitListItemVO = BuildReportUnitListItemVO(battleReportVO, unitVO);

					reportUnitListItemVOList.Add(reportUnitListItemVO);
				}

				result.Add(reportUnitListItemVOList);
			}

			return result;
		}

		/// <summary>
		/// A unit missing from a dictionary keeps 0 for both total and average. Averages use
		/// integer division, so 250 over 3 hits shows 83; the matching count dictionary must hold
		/// the unit's id.
		/// </summary>
		private ReportUnitListItem.ReportUnitListItemVO BuildReportUnitListItemVO(
			BattleReportVO battleReportVO,
			UnitVO unitVO)
		{
			var result = new ReportUnitListItem.ReportUnitListItemVO();

			result.unitVO = unitVO;

			if (battleReportVO.giveDamages != null &&
				battleReportVO.giveDamages.Keys.Contains(unitVO.id))
			{
				result.giveDamage = battleReportVO.giveDamages[unitVO.id];
				result.averageGiveDamage = battleReportVO.giveDamages[unitVO.id] / battleReportVO.giveDamagesCount[unitVO.id];
			}

			if (battleReportVO.takeDamages != null &&
				battleReportVO.takeDamages.Keys.Contains(unitVO.id))
			{
				result.takeDamage = battleReportVO.takeDamages[unitVO.id];
				result.averageTakeDamage = battleReportVO.takeDamages[unitVO.id] / battleReportVO.takeDamagesCount[unitVO.id];
			}

			if (battleReportVO.heal != null &&
				battleReportVO.heal.Keys.Contains(unitVO.id))
			{
				result.heal = battleReportVO.heal[unitVO.id];
				result.averageHeal = battleReportVO.heal[unitVO.id] / battleReportVO.healCount[unitVO.id];
			}

			return result;
		}

		public void OnClickClose()
		{
			this.gameObject.SetActive(false);
		}
	}
}
