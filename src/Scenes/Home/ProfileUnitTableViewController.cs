/*
 * Table view controller specialised for profile unit item data.
 */
using Jalriren.UI;
using UnityEngine;

namespace Scenes.Home {
	public class ProfileUnitTableViewController : TableViewController<ProfileUnitItemData> {}
}
