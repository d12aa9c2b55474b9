/*
 * Displays one party row in the party-edit list, holding four main unit slots and four matching
 * support slots. SetData gives each slot pair the shared click, swap and state callbacks, then
 * fills the slots from two party records matched by unit_index, either through the optional
 * callback or directly. A support slot is left empty whenever its main slot has no unit. The power
 * and cost totals are read back from the slots.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;

namespace Scenes.Shared.UnitList {
/// <summary>
/// Party Edit -> Select Edit Party 
/// in PartyInfoScrollView
/// </summary>
public class PartyEditItem : MonoBehaviour {
	/// <summary>
	/// Player Power
	/// </summary>
	public int unitSumPower {
		get {
			var sum = 0;
			for ( var i = 0 ; i < unitList.Count ; i++ ) {
				// Empty main slots (unitId 0) add nothing, and neither does their support slot.
				if ( unitList[ i ].unitId == 0 ) continue;
				var unitVO = UnitVO.FindBy ( unitList[ i ].unitId );
				sum += unitList[ i ].unitPower;
				// Support power depends on the main unit's agility and double_ratio, so the
				// support list must be at least as long as the main list.
				sum += supportUnitList[ i ].unitSupportPower ( unitVO.statusVO.agility , unitVO.statusVO.double_ratio );
			}
			return sum;
		}
	}

	/// <summary>
	/// Player Cost
	/// </summary>
	public int unitSumCost {
		get {
			// Each support cost is scaled per thousand and floored on its own: cost 15 with ratio
			// 500 gives 7.5, floored to 7.
			return unitList.Sum ( ( a ) => a.unitCost ) +
				   supportUnitList.Sum ( ( a ) =>
					   (int) Math.Floor ( a.unitCost * App.core.gameInfoVO.support_unit_cost_ratio / 1000d ) );
		}
	}

	public List<PartyEditUnitInfo> unitList {
		get { return _partyEditPartyMemberItemList; }
	}

	public List<PartyEditUnitInfo> supportUnitList {
		get { return _partyEditSupportPartyMemberItemList; }
	}

	/// <summary>
	/// for transform setParent
	/// </summary>
	[SerializeField]
	private List<PartyEditUnitInfo> _partyEditPartyMemberItemList = new List<PartyEditUnitInfo>();

	[SerializeField]
	private List<PartyEditUnitInfo> _partyEditSupportPartyMemberItemList = new List<PartyEditUnitInfo>();

	/// <summary>
	/// for transform
	/// setUp -> setDown
	/// </summary>
	[SerializeField]
	private GameObject _partyBattleUnits;
	[SerializeField]
	private GameObject _partySupportUnits;

	[SerializeField]
	private GameObject _unitsParent;
	[SerializeField]
	private CanvasGroup _outlineCanvasGroup;

	/// <summary>
	/// controller.
	/// view -> controller
	/// </summary>
	public void SetData ( PartyVO        partyVO ,
						  PartyVO        supportPartyVO ,
						  Action<int>    onClickUnit ,
						  Action<int , int , int , int> swapCallback ,
						  Func<int , int , int>  checkState ,
						  int            partyIndex ,
						  bool           isSpecial ,
						  Action<UnitVO , PartyEditUnitInfo , bool> setUnitToInfoCallback = null ) {
		// Both lists must hold at least four slots, or indexing throws.
		for ( var i = 0 ; i < 4 ; i++ ) {
			// The copy gives each lambda its own index; capturing i would make every click report
			// 4.
			var unitIndex = i;
			// 各要素
			unitList[ i ].SetMetaData ( () => {
				// REAL CLICK EVENT
				onClickUnit.Invoke ( unitIndex );
			} , swapCallback , checkState , partyIndex , unitIndex , isSpecial );

			// Main and support slots report the same index, so the click handler cannot tell them
			// apart by the index alone.
			supportUnitList[ i ].SetMetaData ( () => {
				// REAL CLICK EVENT
				onClickUnit.Invoke ( unitIndex );
			} , swapCallback , checkState , partyIndex , unitIndex , isSpecial );

			// 各要素に合致するVO
			var unitVO       = partyVO.party_units.FirstOrDefault ( a => a.unit_index == i )?.unitVO;
			var supportUnitVO = supportPartyVO.party_units.FirstOrDefault ( a => a.unit_index == i )?.unitVO;
			if ( setUnitToInfoCallback != null
				) {
				setUnitToInfoCallback.Invoke ( unitVO , unitList[ i ] , false );

				// unitId is read after the callback has filled unitList[i], so the check depends
				// on that callback having set the slot.
				if ( unitVO == null || unitList[ i ].unitId == 0 ) {
					setUnitToInfoCallback.Invoke ( null , supportUnitList[ i ] , true );
				}
				else {
					setUnitToInfoCallback.Invoke ( supportUnitVO , supportUnitList[ i ] , true );
				}
			}
			else {
				unitList[ i ].SetData ( unitVO , false , false );

				supportUnitList[ i ].SetData ( unitVO == null || unitList[ i ].unitId == 0 ? null : supportUnitVO , false , true );
			}
		}
	}

	/// <summary>
	/// is current party?
	/// </summary>
	public void SetInActive () {
		_unitsParent.SetActive ( false );
		_outlineCanvasGroup.alpha = 0.5f;
	}

	/// <summary>
	/// now Edit
	/// </summary>
	public void AllClear () {
		unitList.ForEach ( a => a.SetData ( null , false , false ) );
		supportUnitList.ForEach ( a => a.SetData ( null , false , false ) );
	}

	/// <summary>
	/// now Edit
	/// toTop
	/// </summary>
	public int GetPriorityIndex () {
		// Returns -1 when every main slot is filled.
		return unitList.FindIndex ( a => a.unitId == 0 );
	}

	public void ChangeFilter () {
		foreach ( var unit in unitList ) unit.ChangeFilter ();
		foreach ( var unit in supportUnitList ) unit.ChangeFilter ();
	}

	#region PartyEdit SupportBattle

	/// <summary>
	/// Only one slot group is visible at a time.
	/// </summary>
	public void EditBattleUnits () {
		_partyBattleUnits.SetActive ( true );
		_partySupportUnits.SetActive ( false );
	}

	public void EditSupportUnits () {
		_partyBattleUnits.SetActive ( false );
		_partySupportUnits.SetActive ( true );
	}

	#endregion
}
}
