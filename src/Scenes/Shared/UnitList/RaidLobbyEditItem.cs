/*
 * Shows one editable party row in raid party editing, holding either a raid player's party through
 * SetData or a list of support units through SetSupportData, across four PartyEditUnitInfo slots.
 * Both setters wire each slot with click, swap and state callbacks plus its party and slot
 * indexes, then load its unit or null. Update redraws the power every frame, while unitSumCost
 * scales the summed unit cost when the row is marked as support.
 */
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.VO;
using Scenes.Shared;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using System.Linq;
using Scenes.Shared.UnitList;

namespace Scenes.Shared.UnitList
{
	public class RaidLobbyEditItem : MonoBehaviour
	{
		[SerializeField]
		private GameObject _unitsParent;
		[SerializeField]
		private CanvasGroup _outlineCanvasGroup;
		[SerializeField]
		private Text _playerNameText;
		[SerializeField]
		private ProfileFaceIconCreator _profileFaceIconCreator;
		[SerializeField]
		private ImageNum _playerPowImageNum;
		[SerializeField]
		private bool _isSupport = false;
		
		[SerializeField]
		private List<PartyEditUnitInfo> _partyEditPartyMemberItemList = new List<PartyEditUnitInfo>();
		
		public bool isSupport { get { return _isSupport; } }
		
		public int unitSumPower { get { return _partyEditPartyMemberItemList.Sum(a =>a.SumUnitPower()); } }
		
		public int unitSumCost {
			get {
				// The ratio is read as parts per thousand: with 500 and slot costs totaling 23,
				// the cost is floor(23 * 0.5) = 11; non-support rows use the raw sum.
				float ratio = _isSupport ? App.core.gameInfoVO.support_unit_cost_ratio / 1000f : 1;
				return Mathf.FloorToInt(_partyEditPartyMemberItemList.Sum(a =>a.unitCost) * ratio);
			}
		}
		
		public List<PartyEditUnitInfo> unitList
		{
			get { return _partyEditPartyMemberItemList; }
		}
		
		/// <summary>
		/// Unity calls this every frame, so the power number follows slot changes without an
		/// explicit refresh.
		/// </summary>
		public void Update()
		{
			_playerPowImageNum.CreateNum(unitSumPower, ImageNum.ALIGNMENT.RIGHT);
		}
	
		public void SetData(RaidPlayerVO raidPlayerVO, Action<int> onClickUnit, Action<int, int, int, int> swapCallback, Func<int, int, int> checkState, int partyIndex, bool isSpecial, Action<UnitVO, PartyEditUnitInfo> setUnitToInfoCallback = null)
		{
			var units = raidPlayerVO.partyUnitVOs;
			for (var i = 0; i < 4; i++)
			{
				// Copying i gives each click closure its own slot index; capturing the loop
				// variable would make every slot report 4.
				var _index = i;
				_partyEditPartyMemberItemList[i].SetMetaData(() => onClickUnit(_index), swapCallback, checkState, partyIndex, i, isSpecial);
				_partyEditPartyMemberItemList[i].SetData(i < units.Count ? units[i] : null, false);
			}

			_playerNameText.text = raidPlayerVO.playerVO.name;
			_profileFaceIconCreator.Create(raidPlayerVO.playerVO);
			_playerPowImageNum.CreateNum(unitSumPower, ImageNum.ALIGNMENT.RIGHT);
		}
		
		public void SetSupportData(List<UnitVO> unitVOs, Action<int> onClickUnit, Action<int, int, int, int> swapCallback, Func<int, int, int> checkState, int partyIndex, bool isSpecial, Action<UnitVO, PartyEditUnitInfo> setUnitToInfoCallback = null)
		{
			for (var i = 0; i < 4; i++)
			{
				var _index = i;
				_partyEditPartyMemberItemList[i].SetMetaData(() => onClickUnit(_index), swapCallback, checkState, partyIndex, i, isSpecial);
				_partyEditPartyMemberItemList[i].SetData(i < unitVOs.Count ? unitVOs[i] : null, false, true);
			}

			_playerPowImageNum.CreateNum(unitSumPower, ImageNum.ALIGNMENT.RIGHT);
			
			// Set only after filling and never reset here, so the support cost ratio applies to
			// this row from then on.
			_isSupport = true;
		}
		
		public void SetInActive()
		{
			_unitsParent.SetActive(false);
			_outlineCanvasGroup.alpha = 0.5f;
		}

		public void AllClear()
		{
			unitList.ForEach(a => a.SetData(null, false));
		}

		/// <summary>
		/// Returns the index of the first slot whose unitId is 0, or -1 when no slot has unitId 0.
		/// </summary>
		public int GetPriorityIndex()
		{
			return _partyEditPartyMemberItemList.FindIndex(a => a.unitId == 0);
		}
		
		public void ChangeFilter()
		{
			foreach(var unit in _partyEditPartyMemberItemList)
			{
				unit.RaidChangeFilter();
			}
		}
	}
}
