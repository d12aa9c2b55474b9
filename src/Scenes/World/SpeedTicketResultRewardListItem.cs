/*
 * Shows one reward item as an icon cell and opens that item's detail dialog when clicked.
 */
namespace Scenes.World {
	using Jalriren.Core;
	using Jalriren.SceneController;
	using Jalriren.UI;
	using Jalriren.VO;
	using Scenes.Shared.Icon;
	using UnityEngine;

	public class SpeedTicketResultRewardListItem : TableViewCell<BattleRewardItemVO> {
		[SerializeField] private GameObject _itemIconPrefab = default;
		[SerializeField] private Transform _itemIconParent = default;

		/// <summary>
		/// Creates the icon on first access, places it under _itemIconParent keeping its local
		/// layout, and centers it. Every later UpdateContent reuses the same icon.
		/// </summary>
		private ItemIcon itemIcon {
			get {
				if (x_itemIcon == null){
					x_itemIcon = Instantiate(_itemIconPrefab).GetComponent<ItemIcon>();
					x_itemIcon.transform.SetParent(_itemIconParent, false);
					x_itemIcon.GetRectTransform().anchoredPosition = Vector2.zero;
				}
				return x_itemIcon;
			}
		}
		private ItemIcon x_itemIcon = default;

		private BattleRewardItemVO _listItemData;




		private const float ITEM_ICON_SIZE = 87;

		public override void UpdateContent(BattleRewardItemVO data) {
			_listItemData = data;
			// The last two arguments tell the icon whether the item kind is 2 and whether it is 3.
			itemIcon.Initialize(_listItemData.item_code, ITEM_ICON_SIZE, _listItemData.num, _listItemData.kind == 2, _listItemData.kind == 3);
		}

		public void OnClick() {
			DialogManager.OpenItemDetailDialog(_listItemData.item_code);
		}
	}
}
