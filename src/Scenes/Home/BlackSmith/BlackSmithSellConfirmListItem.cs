/*
 * A cell for the sell confirmation grid that adds nothing to the shared weapon list item.
 */
using Scenes.Shared;
using Scenes.Shared.WeaponList;
using UnityEngine;

namespace Scenes.Home.BlackSmith
{
	public class BlackSmithSellConfirmListItem : WeaponListItem<WeaponListItemData>
	{
	}
}
