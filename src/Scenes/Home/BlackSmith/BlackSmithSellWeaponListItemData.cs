/*
 * Row data for the sell list; it adds nothing to the shared multi-select data.
 */
using Scenes.Shared;

namespace Scenes.Home.BlackSmith
{
	public class BlackSmithSellWeaponListItemData : MultiSelectWeaponListItemData
	{
	}
}
