/*
 * Table cell that draws one gacha item: an icon, name, rarity label, pickup badge and its own
 * rate. The rate is its weight over the step's total weight, with three decimals. Because cells
 * are reused, UpdateContent resets the shared parts before SetIcon turns on only what the current
 * item needs.
 */
using Jalriren.UI;
using Jalriren.VO;
using Scenes.Shared;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Gacha.Probability
{
	public class ProbabilityListItem : TableViewCell<ProbabilityListItemData>
	{
		protected ProbabilityListItemData _data;

		[SerializeField]
		private SimpleUnitIcon _unitIcon;

		[SerializeField]
		private ItemIconBase _weaponIcon;

		[SerializeField]
		private SkillIconCreator _skillIcon;

		[SerializeField]
		private GameObject _pickUpGO;

		[SerializeField]
		private Text _nameText;

		[SerializeField]
		private Text _probabilityText;

		[SerializeField]
		private Text _rarityText;

		[SerializeField]
		private Text _exchangeGiftNumText;

		[SerializeField]
		private GameObject _detailButtonGO;

		/// <summary>表示を更新する</summary>
		public override void UpdateContent(ProbabilityListItemData data)
		{
			_data = data;
			ItemMasterVO itemMaster = _data.gachaItemMasaterVO.itemMaster;
			_exchangeGiftNumText.text = "個数：" + data.gachaItemMasaterVO.quantity;
			// Hidden and the detail button shown by default; SetIcon switches them only for a unit
			// row in exchange-gift mode.
			_exchangeGiftNumText.gameObject.SetActive(false);
			_detailButtonGO.SetActive(true);
			// _data must already be set, because SetIcon reads the item from _data.
			SetIcon(data);
			int rarity = 0;
			if (itemMaster.kind == (int)ItemMasterVO.ITEM_KIND.SKILL_BOOK)
			{
				rarity = itemMaster.activeAbilityMaster.rarity;
			}
			else
			{
				rarity = data.gachaItemMasaterVO.rarity;
			}
			_rarityText.text = GachaItemMasterVO.GetRarityLabel((ItemMasterVO.ITEM_KIND)itemMaster.kind, rarity);
			// Example: weight 7 out of 2000 gives 0.0035, shown as "0.350%".
			_probabilityText.text = ((float)data.gachaItemMasaterVO.weight / (float)data.totalWeight).ToString("0.000%");
			_pickUpGO.SetActive(data.gachaItemMasaterVO.pickup);
		}

		/// <summary>キャラクター／武器アイコンの表示</summary>
		private void SetIcon(ProbabilityListItemData data)
		{
			// All icons start hidden, so a reused cell shows at most the one icon for this item's
			// kind. Kinds without a case show no icon and keep the previous name text.
			_unitIcon.gameObject.SetActive(false);
			_weaponIcon.gameObject.SetActive(false);
			_skillIcon.gameObject.SetActive(false);
			ItemMasterVO itemMaster = _data.gachaItemMasaterVO.itemMaster;
			switch ((ItemMasterVO.ITEM_KIND)itemMaster.kind)
			{
			case ItemMasterVO.ITEM_KIND.SOUL:
				// In exchange-gift mode a unit row shows the item itself through the weapon icon,
				// with the quantity text and no detail button.
				if (data.isDispExchangeGiftNum())
				{
					_exchangeGiftNumText.gameObject.SetActive(true);
					_detailButtonGO.SetActive(false);
					_weaponIcon.InitializeBase(itemMaster.code);
					_nameText.text = itemMaster.name;
					_weaponIcon.gameObject.SetActive(true);
				}
				else
				{
					_unitIcon.Set(itemMaster.kind_code.ToString());
					_nameText.text = MasterVO.Instance.UnitMasterDic[itemMaster.kind_code].name;
					_unitIcon.gameObject.SetActive(true);
				}
				break;
			case ItemMasterVO.ITEM_KIND.WEAPON:
				_weaponIcon.InitializeBase(itemMaster.code);
				// kind_code is parsed to int for the weapon and ability dictionaries, but used as
				// it stands for units.
				_nameText.text = MasterVO.Instance.WeaponMasterDic[int.Parse(itemMaster.kind_code)].name;
				_weaponIcon.gameObject.SetActive(true);
				break;
			case ItemMasterVO.ITEM_KIND.SKILL_BOOK:
				_skillIcon.SetBy(MasterVO.Instance.ActiveAbilityMasterDic[int.Parse(itemMaster.kind_code)]);
				_nameText.text = MasterVO.Instance.ActiveAbilityMasterDic[int.Parse(itemMaster.kind_code)].name;
				_skillIcon.gameObject.SetActive(true);
				break;
			}
		}

		/// <summary>詳細ボタン押下時</summary>
		public void OnClickDetailButton()
		{
			// Passes the row's item to the dialog's callback when one was set.
			if (_data.onClick != null)
			{
				_data.onClick(_data.gachaItemMasaterVO);
			}
		}
	}
}
