using System.Collections;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.VO;
using DG.Tweening;
using UnityEngine;

namespace Scenes.ExpeditionMenu.Result
{
	/// <summary>
	/// Shows per-unit experience gains, grouped by party, and plays a count-up sound while the bars
	/// fill.
	/// </summary>
	public class UnitExpResult : MonoBehaviour
	{
		[SerializeField]
		private GameObject[] _partyGroupGOs;
		[SerializeField]
		private GameObject _unitExpResultPrefab;
		[SerializeField]
		private SEData _countUpSE;

		private List<List<UnitExpResultListItem>> _expResultListItemsList;
		private List<List<UnitVO>> _unitVOList;
		private List<PartyVO> _selectedParties;
		private int _gainExp;
		private bool _created;

		private List<List<UnitExpResultListItem>> expResultListItemsList
		{
			get { return _expResultListItemsList; }
		}

		public void Initialize(List<List<UnitVO>> unitVOList, int gainExp)
		{
			_unitVOList = unitVOList;
			// Selected parties are read at initialize time; group slot i follows selected party i,
			// including empty ones.
			_selectedParties = App.core.selectedPartyVOs;
			_gainExp = gainExp;
		}

		public IEnumerator ShowOperation()
		{
			CreateUnitExpResultListItems();
			this.gameObject.SetActive(true);
			// Reveals each non-empty party group 0.2 s apart. Group 0 sits at y -73.5 when there
			// is one unit list and at -172 otherwise.
			for (var i = 0; i < _selectedParties.Count; i++)
			{
				if (_selectedParties[i].unitVOs.Count > 0)
				{
					_partyGroupGOs[i].SetActive(true);
					if (i == 0)
					{
						if (_unitVOList.Count == 1)
						{
							_partyGroupGOs[i].GetRectTransform().anchoredPosition = -73.5f * Vector2.up;
						}
						else
						{
							_partyGroupGOs[i].GetRectTransform().anchoredPosition = -172f * Vector2.up;
						}
					}
					yield return new WaitForSeconds(0.2f);
				}
			}
		}

		private void CreateUnitExpResultListItems()
		{
			// The guard makes creation happen once, so ShowOperation can run repeatedly without
			// duplicating items.
			if (_created)
			{
				return;
			}

			var isSelectedSub2 = _selectedParties.Count > 2 && _selectedParties[1].unitVOs.Count == 0 && _selectedParties[2].unitVOs.Count > 0;
			var i = 0;

			_expResultListItemsList = new List<List<UnitExpResultListItem>>();
			foreach (var party in _unitVOList)
			{
				var unitExpResultListItems = new List<UnitExpResultListItem>();
				foreach (var unitVO in party)
				{
					UnitExpResultListItem unitExpResultListItem;
					// When the middle party is empty but the third is not, the second unit list
					// goes into the third group slot, matching the "Sub 2" label.
					if (isSelectedSub2 && i == 1)
						unitExpResultListItem = Instantiate(_unitExpResultPrefab, _partyGroupGOs[i + 1].FindDeep("FaceLayout").transform).GetComponent<UnitExpResultListItem>();
					else
					{
						unitExpResultListItem = Instantiate(_unitExpResultPrefab,
							_partyGroupGOs[i].FindDeep("FaceLayout").transform).GetComponent<UnitExpResultListItem>();
					}
					unitExpResultListItem.Initialize(unitVO, _gainExp);
					unitExpResultListItem.Show();
					unitExpResultListItems.Add(unitExpResultListItem);
				}
				_expResultListItemsList.Add(unitExpResultListItems);
				i++;
			}

			_created = true;
		}

		/// <summary>
		/// Starts every active item's tween and returns the longest duration, so callers can wait
		/// for all of them to finish.
		/// </summary>
		public float PlayExpTween()
		{
			var maxDuration = 0f;
			_expResultListItemsList.ForEach((items) =>
			{
				items.ForEach((item) =>
				{
					if (!item.gameObject.activeSelf)
					{
						return;
					}
					var duration = item.PlayExpTween();
					if (duration > maxDuration)
					{
						maxDuration = duration;
					}
				});
			});
			StartCoroutine(PlayCountUpSEOp(maxDuration));
			return maxDuration;
		}

		/// <summary>
		/// Plays the sound every 0.05 s until the duration is covered; 0.32 s gives 7 plays, and a
		/// duration of 0 gives none.
		/// </summary>
		private IEnumerator PlayCountUpSEOp(float duration)
		{
			var currentSec = 0.0f;
			while (currentSec < duration)
			{
				yield return new WaitForSeconds(0.05f);
				currentSec += 0.05f;
				SoundManager.Instance.PlaySE(_countUpSE);
			}
		}

		public void UpdateGlobalUnitLevelAndExp()
		{
			_expResultListItemsList.ForEach((items) =>
			{
				items.ForEach((item) =>
				{
					item.UpdateGrobalUnitLevelAndExp();
				});
			});
		}
	}
}
