/*
 * Shows one reward item as a 64-sized item icon with an enlarged count text.
 */
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using Scenes.Shared.Icon;

namespace Scenes.Clan
{
	public class ClanRewardItemIcon : MonoBehaviour
	{
		private const float ITEM_ICON_SIZE = 64f;
		private ItemIcon x_itemIcon;

		private ItemIcon itemIcon
		{
			get
			{
				// Created on first use as a child of this object and reused by later SetData
				// calls.
				if(x_itemIcon == null)
				{
					x_itemIcon = Instantiate(App.prefabs.itemIcon).GetComponent<ItemIcon>();
					x_itemIcon.transform.SetParent(transform, false);
				}
				return x_itemIcon;
			}
		}

		public void SetData(string itemCode, int itemNum)
		{
			itemIcon.Initialize(itemCode, ITEM_ICON_SIZE, itemNum, false, false);
			itemIcon.SetNumTextScale(1.3f);
		}
	}
}
