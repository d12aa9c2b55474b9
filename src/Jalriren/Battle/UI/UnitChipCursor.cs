/*
 * A clickable marker for one battle unit. Initialize binds the unit and the callback, OnClick
 * hands the unit back if a callback is set, and Dispose destroys the object.
 */
using System;
using UnityEngine;
using Jalriren.Battle.Unit;

namespace Jalriren.Battle.UI
{
	public class UnitChipCursor : MonoBehaviour
	{
		private BattleUnitBase _unit;
		private Action<BattleUnitBase> _onClick;

		public void Initialize(BattleUnitBase unit, Action<BattleUnitBase> onClick)
		{
			_unit = unit;
			_onClick = onClick;
		}

		public void OnClick()
		{
			if (_onClick != null) _onClick(_unit);
		}

		public void SetObjectActive(bool active)
		{
			gameObject.SetActive(active);
		}

		public void Dispose()
		{
			Destroy(gameObject);
		}
	}
}
