/*
 * Owned-list row data adding a click handler and a flag for whether this row's weapon is the
 * current selection.
 */
using System;

using Jalriren.VO;
using Scenes.Shared.WeaponList;
using UnityEngine;

namespace Scenes.Home.BlackSmith
{
	public class BlackSmithWeaponListItemData : WeaponListItemData
	{
		public System.Action<WeaponVO> onClick;
		public bool		selected;
	}
}
