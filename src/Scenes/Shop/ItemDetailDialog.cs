/*
 * Read-only dialog that fills in an item's icon, name, count held and description from its master
 * entry, and closes on confirm.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.SceneController;
using Jalriren.VO;
using Scenes.Shared.Icon;

namespace Scenes.Shop
{
	public class ItemDetailDialog : DialogBase
	{
		[SerializeField]
		ItemIcon _itemIcon;
		[SerializeField]
		Text _itemNameText;
		[SerializeField]
		Text _haveNumText;
		[SerializeField]
		Text _flavorText;

		public void Initialize(string itemCode)
		{
			var itemMaster = MasterVO.Instance.ItemMasterDic[itemCode];
			_itemNameText.text = itemMaster.name;
            _haveNumText.text = itemMaster.have_num.ToString("N0");
			// Draws the icon at 128 with quantity 0, the same two false flags BuyItemDialog uses.
			_itemIcon.Initialize(itemCode, 128f, 0, false, false);
			_flavorText.text = itemMaster.description;
		}
		
		public void OnClickConfirmButton()
		{
			Close();
		}
	}
}
