/*
 * A table view of tower list items; itemList gathers the child WorldTowerListItem components into
 * a new list on each read.
 */
using System.Collections.Generic;
using Jalriren.UI;
using Scenes.World;

public class WorldTowerListScrollView : TableViewController<WorldTowerListItemData>
{
	public List<WorldTowerListItem> itemList => new List<WorldTowerListItem>(GetComponentsInChildren<WorldTowerListItem>());
}
